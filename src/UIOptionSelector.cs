/*
 * Cycles through a list of measurement units on each button press and shows the selected unit's
 * localized name in a label. Setting SelectedOptionIndex wraps the index and refreshes the label.
 * Each press raises NextOptionSelected and, when a minor event is configured, reports an
 * options-measurement analytics event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIOptionSelector : MonoBehaviour 
{
	[SerializeField]
	private UILabel measurementUnitText;
	[SerializeField]
	private List<MeasurementUnits> options; 
	[SerializeField]
	private MeasurementUnits defaultValue; 
	private int selectedOptionIndex; 

	[SerializeField]
	private AnalyticsMinorOptionsMeasurementEventSet analyticsMinorOptionsMeasurementEventSet;
	[SerializeField]
	private MeasurementCategorySet measurementCategorySet;

	public event Action<UIOptionSelector> NextOptionSelected;
	public UILabel MeasurementUnitText
	{
		get { return measurementUnitText; }
	}
	public List<MeasurementUnits> Options
	{
		get { return options; }
	}
	public MeasurementUnits DefaultValue
	{
		get { return defaultValue; }
	}
	public int SelectedOptionIndex
	{
		get	{ return selectedOptionIndex; }

		set {
				// The modulo wraps past the end: with 3 options, index 3 becomes 0. The clamp
				// turns a negative remainder into 0.
				selectedOptionIndex = Mathf.Clamp(value % Options.Count , 0, Options.Count);
				UpdateMeasurementUnitText();
			}
	}
	public MeasurementCategorySet MeasurementCategorySet
	{
		get { return measurementCategorySet; }
	}
	
	private void UpdateMeasurementUnitText()
	{
		var key = GetKeyFromMeasurementUnit(Options[SelectedOptionIndex]);
		LocalizationUtilities.LocalizeLabel(measurementUnitText, key);
	}

	public void OptionButtonWasPressed()
	{
		this.SelectedOptionIndex ++;
			
		EventUtilities.NotifyAction(NextOptionSelected, this);

		if (!analyticsMinorOptionsMeasurementEventSet.Equals(AnalyticsMinorOptionsMeasurementEventSet.None))
		{
			AnalyticsController.MainController.NotifyAnalyticEvent
				(AnalyticsMainEventSet.Options_Measurement, analyticsMinorOptionsMeasurementEventSet, 0f);
		}
	}

	private string GetKeyFromMeasurementUnit(MeasurementUnits unit)
	{
		// A linear search; the first config whose unit matches supplies the localization key.
		foreach (MeasurementUnitsConfig config in GameConstants.MainConstants.MeasurementUnits)
		{
			if (config.MeasurementUnit.Equals(unit))
			{
				return config.LocalizationKey;
			}
		}

		// With no matching config, LocalizeLabel receives a null key.
		return null;
	}

	public void SetSelectedUnit(MeasurementUnits target)
	{
		var targetIndex = Options.IndexOf(target);
		// A unit that is not in the options list is ignored, and the current selection stays.
		if (targetIndex < 0)
		{
			return;
		}
		SelectedOptionIndex = targetIndex;
	}
}
