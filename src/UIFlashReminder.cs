/*
 * Repeatedly flashes a sprite in bursts. StartBehaviour hides the sprite, picks a random burst
 * size and schedules the first ShowFlash after a random initial delay. ShowFlash reschedules
 * itself with Invoke. It either plays one more color tween or, once the burst is used up, picks a
 * new burst size and waits a random cooldown. StopBehaviour cancels the chain and hides the sprite
 * again.
 */
using UnityEngine;

public class UIFlashReminder : MonoBehaviour 
{
	[SerializeField]
	private TweenColor tweenColor;
	[SerializeField]
	private float initialDelayMin;
	[SerializeField]
	private float initialDelayMax;
	[SerializeField]
	private int flashCountMin;
	[SerializeField]
	private int flashCountMax;
	[SerializeField]
	private float nextFlashDelayMin;
	[SerializeField]
	private float nextFlashDelayMax;
	[SerializeField]
	private float cooldownDelayMin;
	[SerializeField]
	private float cooldownDelayMax;

	private int elapsedFlash;
	private int flashCount;

	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]
	private AudioSampleSet firstFlashAudioSample;


	public void StartBehaviour()
	{
		elapsedFlash = 0;
		tweenColor.ResetToBeginning();
		tweenColor.enabled = false;
		tweenColor.GetComponent<UISprite>().alpha = 0f;

		// Integer Random.Range excludes its maximum, so the +1 makes flashCountMax itself a
		// possible count.
		flashCount = UnityEngine.Random.Range(flashCountMin, flashCountMax + 1);

		var initialDelay = UnityEngine.Random.value * (initialDelayMax - initialDelayMin) + initialDelayMin;
		// Cancelling first keeps a repeated start from running two flash chains at once.
		CancelInvoke("ShowFlash");
		Invoke("ShowFlash", initialDelay);
	}

	public void ShowFlash()
	{
		if (elapsedFlash >= flashCount)
		{
			elapsedFlash = 0;
			flashCount = UnityEngine.Random.Range(flashCountMin, flashCountMax + 1);

			var cooldown = UnityEngine.Random.value * (cooldownDelayMax - cooldownDelayMin) + cooldownDelayMin;
			Invoke("ShowFlash", cooldown);
		}
		else
		{
			if (elapsedFlash == 0 && !firstFlashAudioSample.Equals(AudioSampleSet.None) && audioSource != null)
			{
				AudioController.MainController.PlayAudioSample(firstFlashAudioSample, audioSource);
			}

			elapsedFlash++;
			tweenColor.ResetToBeginning();
			tweenColor.PlayForward();

			var nextFlashDelay = UnityEngine.Random.value * (nextFlashDelayMax - nextFlashDelayMin) + nextFlashDelayMin;
			// The next flash waits for this tween to finish, plus a random gap.
			Invoke("ShowFlash", nextFlashDelay + tweenColor.duration);
		}
	}

	public void StopBehaviour()
	{
		CancelInvoke("ShowFlash");

		tweenColor.ResetToBeginning();
		tweenColor.enabled = false;
		tweenColor.GetComponent<UISprite>().alpha = 0f;

		elapsedFlash = 0;
		flashCount = 0;
	}
}
