/*
 * Binds one UI slider to a numeric setting. The slider's 0..1 position maps linearly onto
 * minSliderValue..maxSliderValue, and displayed values are snapped to multiples of
 * incrementOffset. Every change is shown in CurrentValueLabel and announced through
 * SliderValueDidChange. SetupSlider fills the labels and disables the slider when its range is
 * empty.
 */
using System;
using UnityEngine;

public class DebugUISliderController : MonoBehaviour
{
	#region Properties.
	public event Action<DebugUISliderController> SliderValueDidChange;

	public string Title
	{
		get { return this.title; }
		set { this.title = value; }
	}

	public float MinSliderValue
	{
		get { return this.minSliderValue; }
		set { this.minSliderValue = value; }
	}

	public float MaxSliderValue
	{
		get { return this.maxSliderValue; }
		set { this.maxSliderValue = value; }
	}

	public float MaxValue
	{
		get { return this.maxValue; }
		set { this.maxValue = value; }
	}

	public float MinValue
	{
		get { return this.minValue; }
		set { this.minValue = value; }
	}

	public float CurrentValue
	{
		get { return this.currentValue; }
	}

	#endregion

	#region Fields.
	// SerializedFields
	[SerializeField] private UISlider Slider;
	[SerializeField] private UILabel MaxValueLabel;
	[SerializeField] private UILabel MinValueLabel;
	[SerializeField] private UILabel NameLabel;
	[SerializeField] private string title;
	[SerializeField] private float minSliderValue;
	[SerializeField] private float maxSliderValue;

	[SerializeField] private UILabel CurrentValueLabel;
	[SerializeField] private float maxValue;
	[SerializeField] private float minValue;
	[SerializeField] private float currentValue;
	[SerializeField] private bool unlimitedSteps;
	[SerializeField] private float incrementOffset = 0.01f;
	#endregion

	#region Public methods.
	public void SetupSlider()
	{
		this.MaxValueLabel.text = this.maxSliderValue.ToString();
		this.MinValueLabel.text = this.minSliderValue.ToString();
		this.NameLabel.text = this.title + " [" + this.minValue + " - " + this.maxValue + "]";

		this.SetSliderValue(this.currentValue);

		this.Slider.enabled = !Mathf.Approximately(this.maxSliderValue, this.minSliderValue);
		this.Slider.thumb.gameObject.SetActive(!Mathf.Approximately(this.maxSliderValue, this.minSliderValue));
	}

	public void ValueChanged()
	{
		// Worked example: range 0..10, slider at 0.374 and offset 0.01 give 3.74. RoundToInt(374)
		// is 374, so 3.74 is stored and the label shows "3.74" using F2.
		var sliderValue = this.minSliderValue + this.Slider.value * (this.maxSliderValue - this.minSliderValue);

		var roundedValue = Mathf.RoundToInt(sliderValue * (1/incrementOffset));
		var decimalValue = roundedValue * incrementOffset;

		this.currentValue = decimalValue;

		var format = GetNumericFormatFromOffset();

		this.CurrentValueLabel.text = string.Format(format, decimalValue);
		EventUtilities.NotifyAction(this.SliderValueDidChange, this);
	}

	public void SetSliderValue(float value)
	{
		// With fixed steps, an integer range of 0..10 gives 11 positions. When unlimitedSteps is
		// set, 0 is written instead.
		this.Slider.numberOfSteps = this.unlimitedSteps ? 0 : Mathf.RoundToInt(this.maxSliderValue) - Mathf.RoundToInt(this.minSliderValue)+1;
		// Input outside the range is clamped, so 12 on a 0..10 range becomes 10 and puts the
		// slider at 1. An empty range pins the slider at 0. Unlike ValueChanged, currentValue is
		// stored unsnapped; only the label shows the snapped value.
		this.currentValue = Mathf.Clamp(value, this.minSliderValue, this.maxSliderValue);
		this.Slider.value = Mathf.Approximately(this.maxSliderValue, this.minSliderValue) ? 0f : (this.currentValue - this.minSliderValue) / (this.maxSliderValue - this.minSliderValue);

		var roundedValue = Mathf.RoundToInt(this.currentValue * (1/incrementOffset));
		var decimalValue = roundedValue * incrementOffset;

		var format = GetNumericFormatFromOffset();

		this.CurrentValueLabel.text = string.Format(format, decimalValue);
		EventUtilities.NotifyAction(this.SliderValueDidChange, this);
	}

	private string GetNumericFormatFromOffset()
	{
		var format = "{0:F";

		// Offsets of 1, 0.1, 0.01 and 0.001 give 0 to 3 decimals. Any other offset, such as 0.5,
		// gives four decimals.
		if(Mathf.Approximately(incrementOffset, 1.0f))
		{
			format += "0}";
		}
		else if(Mathf.Approximately(incrementOffset, 0.1f))
		{
			format += "1}";
		}
		else if(Mathf.Approximately(incrementOffset, 0.01f))
		{
			format += "2}";
		}
		else if(Mathf.Approximately(incrementOffset, 0.001f))
		{
			format += "3}";
		}
		else 
		{
			format += "4}";
		}

		return format;
	}

	public void OnIncreaseSliderValueButtonClicked()
	{
		// Moves by one incrementOffset through SetSliderValue, so the value stops at the ends of
		// the range.
		this.SetSliderValue(this.currentValue + this.incrementOffset);
	}

	public void OnDecreaseSliderValueButtonClicked()
	{
		this.SetSliderValue(this.currentValue - this.incrementOffset);
	}
	#endregion
}
