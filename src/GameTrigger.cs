/*
 * Fire raises DidFire. FireWithInstigator raises DidFireWithInstigator and then DidFire, so
 * DidFire listeners hear both kinds of fire.
 */
using System;
using UnityEngine;

public class GameTrigger : MonoBehaviour
{
	public event Action<GameTrigger> DidFire;
	
	public event Action<GameTrigger, object> DidFireWithInstigator;
	
	public void Fire()
	{
		EventUtilities.NotifyAction(DidFire, this);
	}

	public void FireWithInstigator(object instigator)
	{
		EventUtilities.NotifyAction(DidFireWithInstigator, this, instigator);
        Fire();
	}
}
