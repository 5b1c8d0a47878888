using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Mission grid UI contoller.
/// </summary>
public class MissionGridUIController : MonoBehaviour {

	/// <summary>
	/// The mission slots list.
	/// </summary>
	[SerializeField]
	private List<MissionSlotUIController> missionSlots;

	/// <summary>
	/// The weather icon UI sets.
	/// </summary>
	[SerializeField]
	private List<WeatherIconUISet> weatherIconUISets;

	/// <summary>
	/// The max activable slots.
	/// </summary>
	private int maxActivableSlots = 4;

	/// <summary>
	/// Gets the list of mission slots.
	/// </summary>
	/// <value>The mission slots list.</value>
	public List<MissionSlotUIController> MissionSlots {
		get { return missionSlots; }
	}

	/// <summary>
	/// Gets the max activable slots.
	/// </summary>
	/// <value>The max activable slots.</value>
	public int MaxActivableSlots {
		get { return maxActivableSlots; }
	}

	/// <summary>
	/// Gets the name of the weather icon from set.
	/// </summary>
	/// <returns>The weather icon from set name.</returns>
	/// <param name="iconSetName">Icon set name.</param>
	public string GetWeatherIconFromSetName(string iconSetName) {

		// Matches on the enum's name; the first match wins and no match returns null.
		foreach (WeatherIconUISet weatherIconUISet in weatherIconUISets) {
			if (weatherIconUISet.weatherIconSet.ToString().Equals(iconSetName)) {
				return weatherIconUISet.weatherIcon;
			}
		}
		return null;
	}
}
