/*
 * Turns Unity trigger-collider callbacks into GameTrigger fires. Enter, stay and exit each have
 * their own switch, and there is an optional tag filter. Each enabled callback passes the other
 * collider to FireIfNeeded, which fires with that collider as the instigator.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CollidableTrigger : GameTrigger
{
	[SerializeField]
	private bool fireOnEnter;

	[SerializeField]
	private bool fireOnStay;

	[SerializeField]
	private bool fireOnExit;

	[SerializeField]
	private string collidableGameObjectTag = string.Empty;
	
	public bool FireOnEnter
	{
		get
		{
			return fireOnEnter; 
		}
		
		set
		{
			fireOnEnter = value;
		}
	}

	public bool FireOnStay
	{
		get
		{
			return fireOnStay; 
		}
		
		set
		{
			fireOnStay = value;
		}
	}

	public bool FireOnExit
	{
		get
		{
			return fireOnExit; 
		}
		
		set
		{
			fireOnExit = value;
		}
	}
	
	public string CollidableGameObjectTag
	{
		get
		{
			return collidableGameObjectTag; 
		}
		
		set
		{
			collidableGameObjectTag = value;
		}
	}

	public void OnTriggerEnter(Collider otherCollider)
	{
		if (fireOnEnter == false)
		{
			return ;
		}
		
		FireIfNeeded(otherCollider);
	}

	private void FireIfNeeded(Collider collider)
	{
        // An empty tag accepts every collider; otherwise the collider's tag must match exactly,
        // including case.
        if (collidableGameObjectTag.Equals(string.Empty) == false)
        {
            if (collidableGameObjectTag.Equals(collider.tag) == false)
            {
                return;
            }
        }
		
		FireWithInstigator(collider);
	}

	/// <summary>
	/// Unity calls this on every physics step while the overlap lasts, so enabling stay can fire
	/// many times for one contact.
	/// </summary>
	public void OnTriggerStay(Collider otherCollider)
	{
		if (fireOnStay == false)
		{
			return ;
		}
		
		FireIfNeeded(otherCollider);
	}

	public void OnTriggerExit(Collider otherCollider)
	{
		if (fireOnExit == false)
		{
			return ;
		}
		
		FireIfNeeded(otherCollider);
	}
}
