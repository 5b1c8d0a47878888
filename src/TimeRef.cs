/*
 * Lazily loaded shared component that gives the current time as a recorded app start time plus
 * whole seconds since launch. Until a start time is set it falls back to DateTime.UtcNow, and it
 * raises an event the first time one is set.
 */
using System;
using UnityEngine;

public class TimeRef : MonoBehaviour
{
	private const string SharedRefPrefabName = "Time Ref";

	private static TimeRef sharedRef = default(TimeRef);

	private bool isAppStartTimeSet = false;
	private DateTime appStartTime = default(DateTime);
	
	public event Action<TimeRef> AppStartTimeWasSet = null;


	public static bool SharedRefCreated
	{
		get
		{
			return ( sharedRef != null );
		}
	}
	public static TimeRef SharedRef
	{
		get
		{
			if( !SharedRefCreated )
			{
				sharedRef = SingletonUtility.LoadSingleton<TimeRef>( SharedRefPrefabName );
			}
			return sharedRef;
		}
	}


	public bool IsAppStartTimeSet
	{
		get
		{
			return isAppStartTimeSet;
		}
		private set
		{
			bool wasSet = isAppStartTimeSet;
			isAppStartTimeSet = value;
			// Notifies only on the first false-to-true change; later AppStartTime assignments
			// update the value silently.
			if( !wasSet && isAppStartTimeSet )
			{
				EventUtilities.NotifyAction( AppStartTimeWasSet, this );
			}
		}
	}
	public DateTime AppStartTime
	{
		get
		{
			return appStartTime;
		}
		set
		{
			appStartTime = value;
			IsAppStartTimeSet = true;
		}
	}
	public DateTime Now
	{
		get
		{
			if( IsAppStartTimeSet )
			{
				// Fractions are dropped: 125.8 seconds since startup adds 125 seconds.
				TimeSpan secondsSinceLaunch = new TimeSpan( 0, 0, Mathf.FloorToInt( Time.realtimeSinceStartup ) );
				DateTime now = AppStartTime.Add( secondsSinceLaunch );
				return now;
			}
			return DateTime.UtcNow;
		}
	}
}
