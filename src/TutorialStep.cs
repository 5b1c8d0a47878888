/*
 * Serializable data for one step of the tutorial hint panel: the localization key for the balloon
 * text, the objects to activate, the tilt-axis mask for the demo quad and an animator trigger
 * name. The hint controller skips the text and the trigger when they are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
internal class TutorialStep
{
	[SerializeField]
	private string balloonTextKey;

	[SerializeField]
	private List<GameObject> stepObjects;

    [SerializeField]
    private Vector3 activeAxis;

    [SerializeField]
    private string clipFlagName;
	
	public string BalloonTextKey
	{
		get
		{
			return balloonTextKey;
		}
	}
	
	public List<GameObject> StepObjects
	{
		get
		{
			return stepObjects;
		}
        set 
        {
            stepObjects = value;
        }
	}

    public Vector3 ActiveAxis 
    {
        get
        {
            return activeAxis;
        }
    }

    public string ClipFlagName
    {
        get
        {
            return clipFlagName;
        }
    }
}
