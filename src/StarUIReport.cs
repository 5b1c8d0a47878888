/*
 * Plays a star reward effect. After a delay the widget becomes visible, and a fast fade-in and a
 * scale-up from almost nothing to double size start together with a jingle. A fade-out then begins
 * near the end of the scale tween. Resetting or disabling the component cancels any pending
 * scheduled step, so a reused star starts clean.
 */
using UnityEngine;

public class StarUIReport : MonoBehaviour 
{
	[SerializeField]
	private TweenScale fxTweenScale;
	[SerializeField]
	private TweenAlpha fxTweenAlpha;
	[SerializeField]
	private UIWidget widget;

	[SerializeField]
	private AudioSource fxAudioSource;


	public void OnEnable()
	{
	}

    public void OnDisable()
    {
        CancelInvoke("StartAppearingTweenAnimation");
        CancelInvoke("StartDisappearingTweenAnimation");
    }

	public void ResetBehaviour()
	{
		CancelInvoke("StartAppearingTweenAnimation");
		CancelInvoke("StartDisappearingTweenAnimation");

		widget.alpha = 0;
	}

	public void StartReportBehaviour(float delay)
	{
		Invoke("StartAppearingTweenAnimation", delay);
	}

	public void StartAppearingTweenAnimation()
	{
		widget.alpha = 1f;

		fxTweenAlpha.duration = 0.1f;
		fxTweenAlpha.from = 0;
		fxTweenAlpha.to = 1;
		fxTweenAlpha.ResetToBeginning();

		fxTweenScale.duration = 0.5f;
		fxTweenScale.from = new Vector3(0.01f, 0.01f, 1);
		fxTweenScale.to = new Vector3(2f, 2f, 1);
		fxTweenScale.ResetToBeginning();
		// The fade-out is scheduled at 90% of the scale tween, 0.5 * 0.9 = 0.45 s after appearing,
		// so it overlaps the last part of the growth.
		Invoke("StartDisappearingTweenAnimation", fxTweenScale.duration * 0.9f);

		fxTweenAlpha.PlayForward();
		fxTweenScale.PlayForward();
		AudioController.MainController.PlayAudioSample(AudioSampleSet.StarJingle, fxAudioSource, false);
	}

	public void StartDisappearingTweenAnimation()
	{
		fxTweenAlpha.duration = 0.1f;
		fxTweenAlpha.from = 1;
		fxTweenAlpha.to = 0;
		fxTweenAlpha.ResetToBeginning();

		fxTweenAlpha.PlayForward();
	}

	public void SetupFinalAlphaImmediatly()
	{
		widget.alpha = 1f;

		fxTweenScale.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
	}
}
