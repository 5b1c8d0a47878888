/*
 * An on/off toggle button whose state is saved in PlayerPrefs under disabledKey, stored inverted:
 * 0 means on and 1 means off. On enable it reads the saved state and refreshes the sprite color
 * and the localized label. Each accepted click flips the state, plays an optional sound, saves the
 * new state and raises ButtonToggled. EnableButton only blocks clicks and leaves the shown state
 * unchanged.
 */
using UnityEngine;

public class UICustomButtonToggle : MonoBehaviour 
{
	[SerializeField]
	private UISprite toggleSprite;
	[SerializeField]
	private Color colorOn;
	[SerializeField]
	private Color colorOff;
	[SerializeField]
	private UILabel toggleLabel;
	[SerializeField]
	private string localizationKeyOn;
	[SerializeField]
	private string localizationKeyOff;
	private bool toggleValue;
	[SerializeField] 
	private AudioSampleSet audioSample;
	[SerializeField]
	private AudioSource uiAudioSource;
	[SerializeField]
	private string disabledKey;
	[SerializeField]
	private bool startingActive;
	private bool buttonDisabled;

	public event System.Action<bool> ButtonToggled;
	
	public void OnEnable()
	{		
		// The default applies when the key is absent; for example, with startingActive true the
		// default is 0, which reads as active.
		bool activeState = PlayerPrefs.GetInt(disabledKey, startingActive ? 0 : 1) == 0;
		SetupToggle(activeState);

	}

	public void SetupToggle(bool on)
	{
		toggleValue = on;
		SetupUIFromToggle(toggleValue);
	}

	private void SetupUIFromToggle(bool on)
	{
		if (toggleSprite != null)
		{
			toggleSprite.color = on ? colorOn : colorOff;
		}
		
		if (toggleLabel != null)
		{
			toggleLabel.text = LocalizationUtilities.GetLocalizedString(on ? localizationKeyOn : localizationKeyOff);
		}
	}

	public void EnableButton(bool enable)
	{
		buttonDisabled = !enable;
	}
	public void OnButtonToggleClicked()
	{
		if (buttonDisabled)
		{
			return;
		}

		toggleValue = !toggleValue;
		SetupUIFromToggle(toggleValue);

		if (uiAudioSource != null && !audioSample.Equals(AudioSampleSet.None))
		{
			AudioController.MainController.PlayAudioSample(audioSample, uiAudioSource);
		}

		PlayerPrefs.SetInt(disabledKey, toggleValue ? 0 : 1);

		EventUtilities.NotifyAction(ButtonToggled, toggleValue);
	}
}
