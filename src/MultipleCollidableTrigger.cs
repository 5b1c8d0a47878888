/*
 * Merges several CollidableTriggers into one TriggerDidFire event while enabled and ignores
 * repeated fires by the same collider. It subscribes to each trigger's DidFireWithInstigator on
 * enable and unsubscribes on disable, clearing the remembered collider both times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultipleCollidableTrigger : MonoBehaviour
{
    [SerializeField]
    private List<CollidableTrigger> collidableTriggers;
	
	public event Action<MultipleCollidableTrigger> TriggerDidFire;

    private Collider lastCollisionCollider;
	
	public void OnEnable()
	{
        lastCollisionCollider = null;
		BeginListeningToTriggerEvents();
	}

	public void OnDisable()
	{
		EndListeningToTriggerEvents();     
        lastCollisionCollider = null;
	}
	
	public void NotifyFireInstigation()
	{
		EventUtilities.NotifyAction(TriggerDidFire, this);
	}
	
	public void BeginListeningToTriggerEvents()
	{
		foreach (CollidableTrigger collidableTrigger in collidableTriggers)
		{
            collidableTrigger.DidFireWithInstigator += FiredWithInstigator;
        }
	}

	private void FiredWithInstigator(GameTrigger gameTrigger, object instigator)
	{
        if (instigator == null)
        {
            return;
        }

        // An instigator that is not a Collider becomes null. It fires only when no collider is
        // remembered yet, and is ignored once one is.
        Collider collider = instigator as Collider;

        if (lastCollisionCollider != null)
        {
            // Repeats are judged against the last collider only, so colliders A, A, B, A fire
            // three times.
            if (collider == null || lastCollisionCollider.Equals(collider))
            {
                return;
            }
        }

        lastCollisionCollider = collider;
        NotifyFireInstigation();
	}

	public void EndListeningToTriggerEvents()
	{
		foreach (CollidableTrigger collidableTrigger in collidableTriggers)
		{
			collidableTrigger.DidFireWithInstigator -= FiredWithInstigator;
		}
	}
}
