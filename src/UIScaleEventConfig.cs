/*
 * Inspector data for one scale pulse: the extra scale factor and its two transition times. The
 * times are packed as a Vector2, with x for moving toward the factor and y for returning to 1.
 */
using UnityEngine;

[System.Serializable]
public class UIScaleEventConfig
{
	[SerializeField]
	private UIScaleEventSet scaleEvent;
	[SerializeField]
	private float transitionTimeForward;
	[SerializeField]
	private float transitionTimeBackward;
	[SerializeField]
	private float scale;

	public UIScaleEventSet ScaleEvent
	{
		get{ return scaleEvent; }
	}

	public Vector2 TransitionTime 
	{
		get{ return new Vector2(transitionTimeForward, transitionTimeBackward); }
	}

	public float Scale
	{
		get{ return scale; }
	}
}
