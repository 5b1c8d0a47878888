/*
 * Plays a one-shot color and scale pulse on a label. Start disables both tweens, and DoAnimation
 * sets their duration, enables them and restarts them from the beginning. Either tween may be left
 * unassigned.
 */
using UnityEngine;

public class UILabelFlashTextBehavior : MonoBehaviour
{
	#region enums

	#endregion

	#region Private or Public Inspector variables and constants

	[SerializeField]
	private TweenColor tweenColor;
	[SerializeField]
	private TweenScale tweenScale;
	[SerializeField]
	private float tweenDuration = 0.7f;

	#endregion

	#region Unity lifecycle

	public void Start()
	{
		if (tweenColor != null)
		{
			tweenColor.enabled = false;
		}

		if (tweenScale != null)
		{
			tweenScale.enabled = false;
		}
	}

	#endregion

	#region Public and Custom methods

	public void DoAnimation()
	{
		if (tweenColor != null)
		{
			tweenColor.duration = tweenDuration;
			tweenColor.enabled = true;
			tweenColor.ResetToBeginning();
		}

		if (tweenScale != null)
		{
			tweenScale.duration = tweenDuration;
			tweenScale.enabled = true;
			tweenScale.ResetToBeginning();
		}
	}

	#endregion
}
