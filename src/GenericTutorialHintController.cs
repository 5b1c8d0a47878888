/*
 * Steps a tutorial hint panel through a serialized list of steps, one step per press of the
 * forward button. Each press plays a click sound and reports through ForwardButtonPressed whether
 * every step has already been shown. When they have, it hides the panel. Otherwise it localizes
 * the step's balloon text, sets up the tilt demo quad and activates the step's objects. On the
 * last step the continue button's text switches to the play key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericTutorialHintController : MonoBehaviour
{
	[SerializeField]
	private UIWidget uiRoot;

	[SerializeField]
	private List<TutorialStep> tutorialSteps;

	[SerializeField]
	private UILabel balloonText;

	[SerializeField]
	private UILabel buttonContinueText;

    [SerializeField]
    private TutorialQuadController quadController;

	[SerializeField]
	private string playLocalizationKey;

	/// <summary>
	/// Index of the next step to show; reset to 0 on enable and advanced only by UpdateStep.
	/// </summary>
	private int stepCount;
	
	public UILabel BalloonText
	{
		get
		{
			return balloonText;
		}
	}

	[SerializeField]
	private AudioSource uiAudioSource;

    [SerializeField]
    private bool isTutorialCongratsPopUp;
	
	public event Action<GenericTutorialHintController, bool> ForwardButtonPressed;

	public void OnEnable()
	{
		stepCount = 0;
        if (quadController != null) 
        {
            quadController.ResetUI();
        }
        // With one step or none, the first press already shows the last step, so the button shows
        // the play text from the start.
        if (stepCount >= tutorialSteps.Count - 1) 
        {
            LocalizationUtilities.LocalizeLabel(buttonContinueText, playLocalizationKey);
        }

    }
	
	private void UpdateStep()
	{
		if (tutorialSteps != null && tutorialSteps.Count > 0)
		{
			if (stepCount < tutorialSteps.Count)
			{
				TutorialStep tutorialStep = tutorialSteps[stepCount];
                if (string.IsNullOrEmpty(tutorialStep.BalloonTextKey) == false)
                {
                    LocalizationUtilities.LocalizeLabel(balloonText, tutorialStep.BalloonTextKey);
                }
				if (stepCount >= tutorialSteps.Count -1) 
                {
                    LocalizationUtilities.LocalizeLabel(buttonContinueText, playLocalizationKey);
                }

                if (quadController != null)
                {
                    quadController.ResetUI();
                    // The quad is reset before each step, and then the step's axis mask limits
                    // which tilt axes it follows.
                    quadController.SetAxisRotation(tutorialStep.ActiveAxis);
                    if (!string.IsNullOrEmpty(tutorialStep.ClipFlagName))
                    {
                        quadController.TutorialAnimator.SetTrigger(tutorialStep.ClipFlagName);
                    }
                }

                // Objects are only ever activated here, so objects from earlier steps stay active.
                foreach (GameObject stepObject in tutorialStep.StepObjects)
                {
                    stepObject.SetActive(true);
                }               

				stepCount++;
			}
		}		
	}
	
	public void OnButtonForwardPressed()
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, uiAudioSource, false);
		
		// This is evaluated before UpdateStep. With 3 steps, presses one to three show steps 0 to
		// 2, and the fourth press reports true and hides the panel.
		bool stepsOver = stepCount >= tutorialSteps.Count;

		uiRoot.gameObject.SetActive(stepsOver == false);

		EventUtilities.NotifyAction(ForwardButtonPressed, this, stepsOver);
		
		UpdateStep();

        if (isTutorialCongratsPopUp && stepsOver)
        {
            NotifyAnalyticsTutorial();
        }
	}

    private void NotifyAnalyticsTutorial() 
    {
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, AnalyticsMinorTutorialEventSet.Congrats, 0);
    }
}
