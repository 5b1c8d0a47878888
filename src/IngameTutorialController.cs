/*
 * Shows queued in-game tutorial hints one at a time by fading a root widget in and out.
 * ShowTutorial displays the head of the queue and sets messagePending. DespawnMessage fades it out
 * after the fade-in duration plus 2 s. OnMessageTweenFinished then drops the head and clears the
 * flag so the next call can show the following message.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameTutorialController : MonoBehaviour
{
	[SerializeField]
	private UIWidget tutorialRoot;

	[SerializeField]
	private UILabel tutorialHint;
		
	private List<InGameMessageSet> tutorialMessageQueue;

	private List<InGameMessageSet> TutorialMessageQueue
	{
		get
		{
			if (tutorialMessageQueue == null)
			{
				tutorialMessageQueue = new List<InGameMessageSet>();
			}
			return tutorialMessageQueue;
		}
	}
	
	private bool messagePending;

	public void ResetTutorial()
	{
		CancelInvoke("DespawnMessage");
		CancelInvoke("OnMessageTweenFinished");
		messagePending = false;
		// Drops the queue, which the property recreates empty on next use. The tween is rewound to
		// its start but not played.
		tutorialMessageQueue = null;
		TweenAlpha quadrantTween = tutorialRoot.GetComponent<TweenAlpha>();
		quadrantTween.from = 0;
		quadrantTween.to = 1;
		quadrantTween.ResetToBeginning();
	}

	public void AddTutorialMessage(InGameMessageSet message)
	{
		// Duplicates are ignored, so a message already waiting is not queued twice.
		if (TutorialMessageQueue.Contains(message) == false)
		{
			TutorialMessageQueue.Add(message);
		}
	}

	public void ShowTutorial()
	{
		if (messagePending)
		{
			return;
		}

		if (TutorialMessageQueue.Count > 0)
		{
			messagePending = true;

			TweenAlpha quadrantTween = tutorialRoot.GetComponent<TweenAlpha>();

			LocalizationUtilities.LocalizeLabel(tutorialHint, TutorialMessageQueue[0].ToString());

			quadrantTween.from = 0;
			quadrantTween.to = 1;
			quadrantTween.ResetToBeginning();
			quadrantTween.PlayForward();

			CancelInvoke("DespawnMessage");
			// Example: a 0.5 s fade keeps the hint fully shown for 2 s, starts fading out at 2.5 s
			// and frees the queue at 3 s.
			Invoke("DespawnMessage", quadrantTween.duration + 2);
		}
	}

	private void DespawnMessage()
	{
		TweenAlpha quadrantTween = tutorialRoot.GetComponent<TweenAlpha>();
		quadrantTween.from = 1;
		quadrantTween.to = 0;
		quadrantTween.ResetToBeginning();
		quadrantTween.PlayForward();

		CancelInvoke("OnMessageTweenFinished");
		Invoke("OnMessageTweenFinished", quadrantTween.duration);
	}

	private void OnMessageTweenFinished()
	{
		if (TutorialMessageQueue.Count > 0)
		{
			TutorialMessageQueue.RemoveAt(0);
		}

		messagePending = false;
	}
}
