/*
 * Plays samples on AudioSources that the callers pass in, each sample backed by a clip made on
 * first use and then cached. Volume fades run as coroutines on this object, at most one per
 * source, and are kept in a dictionary so that a new play, fade or stop cancels the old fade
 * first. ToggleAudio sets the enabled flag and Volume together. While sound is off, a play call
 * still sets the clip and loop but leaves the source stopped. Fades use unscaled time, so they
 * keep running while the game's time scale is 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's audio samples on the AudioSources the callers give it, with fades, and mutes
/// the game when sound is switched off.
/// </summary>
public class AudioController : MonoBehaviour
{
	private static AudioController mainController = null;

	/// <summary>
	/// One clip per sample, made the first time GetAudioClip asks for it and reused after that.
	/// </summary>
	private Dictionary<AudioSampleSet, AudioClip> audioClips = new Dictionary<AudioSampleSet, AudioClip>();
	/// <summary>
	/// The fade running on each source; StartFade stops the old entry before it stores a new one.
	/// </summary>
	private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();
	private bool audioEnabled = true;
	private float volume = 1f;

	#region Properties

	public static AudioController MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<AudioController>("Prefabs/", "AudioController");
			}

			return mainController;
		}
	}

	public static bool IsMainControllerCreated
	{
		get { return mainController != null; }
	}

	/// <summary>
	/// The game's overall volume; 0 while sound is off.
	/// </summary>
	public float Volume
	{
		get { return volume; }
		set { volume = value; }
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// While sound is off no new sample starts.
	/// </summary>
	public void ToggleAudio(bool on)
	{
		audioEnabled = on;
		// Volume follows the switch: 1 when on, 0 when off.
		volume = on ? 1f : 0f;
	}

	public void PlayAudioSample(AudioSampleSet audioSample, AudioSource audioSource)
	{
		PlayAudioSample(audioSample, audioSource, false);
	}

	public void PlayAudioSample(AudioSampleSet audioSample, AudioSource audioSource, bool loop)
	{
		// Stopping the source's fade first keeps an earlier fade-out from dimming or stopping the
		// new sample.
		StopFade(audioSource);
		audioSource.clip = GetAudioClip(audioSample);
		audioSource.loop = loop;
		if (audioEnabled)
		{
			audioSource.Play();
		}
	}

	public void PlayAudioSampleWithFade(AudioSampleSet audioSample, AudioSource audioSource)
	{
		PlayAudioSample(audioSample, audioSource, true);
		// The sample loops and fades from 0 to 1 over one second.
		StartFade(audioSource, 0f, 1f, 1f, false);
	}

	/// <summary>
	/// Fades the playing source out and stops it while the new sample fades in on the other source.
	/// </summary>
	public void PlayAudioSampleWithCrossFade(AudioSampleSet audioSampleOut, AudioSampleSet audioSampleIn,
	                                         AudioSource audioSourceIn, AudioSource audioSourceOut,
	                                         float fadeOutDuration, float fadeInDuration, bool loop)
	{
		// The out source fades from its current volume to 0 and then stops, while the in source
		// starts at 0 and rises to 1. If both arguments are the same source, the play call's
		// StopFade cancels the fade-out that was just started.
		StartFade(audioSourceOut, audioSourceOut.volume, 0f, fadeOutDuration, true);
		PlayAudioSample(audioSampleIn, audioSourceIn, loop);
		StartFade(audioSourceIn, 0f, 1f, fadeInDuration, false);
	}

	public float GetAudioSampleDuration(AudioSampleSet audioSample)
	{
		return GetAudioClip(audioSample).length;
	}

	public bool IsPlayingAudioSource(AudioSource audioSource)
	{
		return audioSource.isPlaying;
	}

	public void StopAudioSource(AudioSource audioSource)
	{
		// The fade is stopped too, so a running fade can't change the volume after the stop.
		StopFade(audioSource);
		audioSource.Stop();
	}

	public void PauseAudioSource(AudioSource audioSource)
	{
		audioSource.Pause();
	}

	public void ResumeAudioSource(AudioSource audioSource)
	{
		audioSource.UnPause();
	}

	public void SetAudioSourceVolume(AudioSource audioSource, float value)
	{
		audioSource.volume = value;
	}

	public void SetAudioSourcePitch(AudioSource audioSource, float value)
	{
		audioSource.pitch = value;
	}

	public void SetAudioSourceTime(AudioSource audioSource, float value)
	{
		audioSource.time = value;
	}

	#endregion

	#region Private Methods

	private AudioClip GetAudioClip(AudioSampleSet audioSample)
	{
		AudioClip audioClip;
		if (!audioClips.TryGetValue(audioSample, out audioClip))
		{
			// No sound files ship with the game: each sample is a blank clip, 0 seconds long.
			audioClip = new AudioClip();
			audioClip.name = audioSample.ToString();
			audioClips[audioSample] = audioClip;
		}

		return audioClip;
	}

	private void StartFade(AudioSource audioSource, float from, float to, float duration, bool stopAtEnd)
	{
		StopFade(audioSource);
		// The returned Coroutine is stored under the source, so StopFade can find and end it
		// later.
		fades[audioSource] = StartCoroutine(Fade(audioSource, from, to, duration, stopAtEnd));
	}

	private void StopFade(AudioSource audioSource)
	{
		Coroutine fade;
		if (fades.TryGetValue(audioSource, out fade))
		{
			StopCoroutine(fade);
			fades.Remove(audioSource);
		}
	}

	private IEnumerator Fade(AudioSource audioSource, float from, float to, float duration, bool stopAtEnd)
	{
		// With from 0, to 1 and duration 2, volume is 0.5 one second in. A duration of 0 skips the
		// loop and sets the end volume at once.
		float startTime = Time.unscaledTime;
		while (Time.unscaledTime - startTime < duration)
		{
			audioSource.volume = Mathf.Lerp(from, to, (Time.unscaledTime - startTime) / duration);
			yield return null;
		}
		// The loop's last frame falls short of the target, so the end value is set here exactly.
		audioSource.volume = to;
		if (stopAtEnd)
		{
			audioSource.Stop();
		}
	}

	#endregion
}
