/*
 * Plays a timed passenger-count report: the icon fades in, follows a curve path, then fades out,
 * while a count label rises, grows and fades partway along the path. Each step schedules the next
 * with Invoke from StartReportBehaviour, so the pending calls are cancelled by name in OnDisable
 * and ResetBehaviour to stop a run. When the count animation starts, the number in countLabel is
 * parsed and sent through PassengersAmountDidReport. The curve path calls CurveStepOver as it
 * advances, which plays the slide sound.
 */
using System;
using UnityEngine;

public class PassengerUIReport : MonoBehaviour 
{
    #region Delegate methods

    public event Action<PassengerUIReport, int> PassengersAmountDidReport;

    #endregion

	[SerializeField]
    private CurvePathController curvePathController;

	[SerializeField]
	private UISprite iconSprite;

	[SerializeField]
	private UILabel countLabel;

	[SerializeField]
	private Vector3 startIconPosition;

	[SerializeField]
	private Vector3 startLabelPosition;

	/// <summary>
	/// When set, each enable starts the report after 0.1 seconds.
	/// </summary>
	[SerializeField]
	private bool playOnAwake;

	[SerializeField]
	private AudioSource fxAudioSource;

	public UILabel CountLabel
	{
		get
		{
			return this.countLabel;
		}
	}

	public void OnEnable()
	{
		if(this.playOnAwake)
		{
			this.StartReportBehaviour(0.1f);
		}
	}

    public void OnDisable()
    {
		this.CancelInvoke("StartAppearingTweenAnimation");
		this.CancelInvoke("StartMovingAnimation");
		this.CancelInvoke("StartDisappearingTweenAnimation");
		this.CancelInvoke("StartCountAnimation");
    }

	/// <summary>
	/// The label is restored in world position and the icon in local position, both fully
	/// transparent, so a new run starts hidden.
	/// </summary>
	public void ResetBehaviour()
	{
		this.CancelInvoke("StartAppearingTweenAnimation");
		this.CancelInvoke("StartMovingAnimation");
		this.CancelInvoke("StartDisappearingTweenAnimation");
		this.CancelInvoke("StartCountAnimation");

		this.countLabel.text = string.Empty;
		this.countLabel.transform.position = this.startLabelPosition;
		this.countLabel.alpha = 0f;

		this.iconSprite.transform.localPosition = this.startIconPosition;
		this.iconSprite.alpha = 0f;

		this.curvePathController.Reset();
	}

	/// <summary>
	/// The whole sequence timing follows from this one delay: appear, then move after 0.1 seconds,
	/// then count and fade out relative to the curve's duration.
	/// </summary>
	public void StartReportBehaviour(float delay)
	{
		this.Invoke("StartAppearingTweenAnimation", delay);
	}

	public void StartAppearingTweenAnimation()
	{
		TweenAlpha iconAlphaTweener = this.iconSprite.GetComponent<TweenAlpha>();
		iconAlphaTweener.duration = 0.1f;
		iconAlphaTweener.from = 0f;
		iconAlphaTweener.to = 1f;
		iconAlphaTweener.ResetToBeginning();
		// The move is scheduled for when the fade-in ends, 0.1 seconds after this call.
		this.Invoke("StartMovingAnimation", iconAlphaTweener.duration);
		iconAlphaTweener.PlayForward();
	}

	public void StartMovingAnimation()
	{
		// Forced to full alpha in case the fade-in tween has not quite reached 1.
		this.iconSprite.alpha = 1f;
		this.curvePathController.Play();
		float curvePathDuration = this.curvePathController.Duration;
		this.Invoke("StartDisappearingTweenAnimation", curvePathDuration);
		// The count starts at 44 to 45 percent of the path; for a 2-second curve that is about
		// 0.88 to 0.9 seconds in, while the fade-out comes at 2 seconds.
		this.Invoke("StartCountAnimation", curvePathDuration * UnityEngine.Random.Range(0.44f, 0.45f));
	}

	public void StartCountAnimation()
	{
        this.countLabel.alpha = 1f;
		TweenPosition countTweener = this.countLabel.GetComponent<TweenPosition>();
		TweenAlpha countAlphaTweener = this.countLabel.GetComponent<TweenAlpha>();
		TweenScale countScaleTweener = this.countLabel.GetComponent<TweenScale>();

		countTweener.duration = 0.8f;
		// The label starts at the icon's position shifted right by half the icon's width, then
		// rises 180 units over 0.8 seconds.
		Vector3 countFrom = new Vector3(
			this.iconSprite.transform.position.x + this.iconSprite.localSize.x * 0.5f,
			this.iconSprite.transform.position.y,
			this.iconSprite.transform.position.z);
		countTweener.from = countFrom;
		Vector3 countTo = new Vector3(countFrom.x, countFrom.y + 180f, countFrom.z);
		countTweener.to = countTo;
		countTweener.ResetToBeginning();

		countScaleTweener.duration = countTweener.duration;
		Vector3 scaleFrom = new Vector3(0.7f, 0.7f, 1f);
		countScaleTweener.from = scaleFrom;
		Vector3 scaleTo = new Vector3(1.8f, 1.8f, 1.8f);
		countScaleTweener.to = scaleTo;
		countScaleTweener.ResetToBeginning();

		countAlphaTweener.duration = 0.2f;
		// The fade starts at 0.64 seconds and lasts 0.2, so the label is gone at 0.84 seconds,
		// just after it stops moving and growing.
		countAlphaTweener.delay = countTweener.duration * 0.8f;
		countAlphaTweener.from = 1f;
		countAlphaTweener.to = 0f;
		countAlphaTweener.ResetToBeginning();

		countTweener.PlayForward();
		countAlphaTweener.PlayForward();
		countScaleTweener.PlayForward();

		this.NotifyAmountReportedEvent();
	}

	public void StartDisappearingTweenAnimation()
	{
		TweenAlpha iconAlphaTweener = this.iconSprite.GetComponent<TweenAlpha>();
		iconAlphaTweener.duration = 0.1f;
		iconAlphaTweener.from = 1f;
		iconAlphaTweener.to = 0f;
		iconAlphaTweener.ResetToBeginning();
		iconAlphaTweener.PlayForward();
	}

	private void NotifyAmountReportedEvent()
	{
		// countLabel must hold an integer by now; Convert.ToInt32 throws FormatException on empty
		// or non-numeric text.
		EventUtilities.NotifyAction(this.PassengersAmountDidReport, this, Convert.ToInt32(this.countLabel.text));
	}

    /// <summary>
    /// The step arrives boxed, so the cast requires an int; the slide sound plays only at step 1
    /// and only when an audio source is assigned.
    /// </summary>
    public void CurveStepOver(object step)
    {
        int stepIndex = (int)step;
        if (stepIndex == 1)
        {
            if (this.fxAudioSource != null)
            {
                AudioController.MainController.PlayAudioSample(AudioSampleSet.PassengerSlide, this.fxAudioSource);                                
            }
        }
    }
}
