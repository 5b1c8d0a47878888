/*
 * A serializable pairing of a WeatherIconSet value with a weatherIcon string.
 */
using UnityEngine;

[System.Serializable]
public class WeatherIconUISet
{

	public WeatherIconSet weatherIconSet;
	
	public string weatherIcon;
}
