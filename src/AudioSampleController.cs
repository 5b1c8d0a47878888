/*
 * Pairs an AudioSampleSet tag with one clip and plays that clip on a caller-supplied AudioSource,
 * either once or looping, after stopping whatever the source was playing.
 */
using UnityEngine;

public class AudioSampleController : MonoBehaviour
{
	public AudioSampleSet AudioSample
	{
		get
		{
			return this.audioSample;
		}
	}

	public float AudioClipDuration
	{
		get
		{
			if (this.audioClip == null)
			{
				return 0f;
			}
			return this.audioClip.length;
		}
	}

	public void PlaySample(AudioSource audioSource, bool loop)
	{
		if (audioSource == null)
		{
			return;
		}
		if (audioSource.isPlaying)
		{
			audioSource.Stop();
		}
		if (!loop)
		{
			// PlayOneShot leaves the source's clip and loop settings unchanged.
			audioSource.PlayOneShot(this.audioClip);
		}
		else
		{
			audioSource.loop = loop;
			audioSource.clip = this.audioClip;
			audioSource.Play();
		}
	}

	[SerializeField]
	private AudioSampleSet audioSample;

	[SerializeField]
	private AudioClip audioClip;
}
