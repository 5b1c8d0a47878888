using System;
using UnityEngine;

/// <summary>
/// The wind that WeatherController sets up. It blows along this object's forward with a steady
/// bias speed plus two gusts, each rising and falling the given number of times per second. Speeds
/// are in m/s, as in Unity's WindZone. Each physics step the wind carries the flying airplane along
/// with the air, whatever its engine and wings do.
/// </summary>
public class AircraftWindZone : MonoBehaviour
{
	public float biasSpeed;
	public float gust1Speed;
	public float gust1TimesPerSecond;
	public float gust2Speed;
	public float gust2TimesPerSecond;

	// The share of the wind speed at which the airplane drifts with the air.
	[SerializeField]
	private float windDriftFactor = 0.5f;

	private AirplaneController airplane;

	public void FixedUpdate()
	{
		// The aircraft scene loads after the gameplay scene that holds the wind.
		if (airplane == null)
			airplane = FindObjectOfType<AirplaneController>();

		if (airplane == null || !airplane.Started || airplane.IsGrounded)
			return;

		float cycle = 2f * (float)Math.PI * Time.time;
		float windSpeed = biasSpeed
			+ gust1Speed * Mathf.Sin(cycle * gust1TimesPerSecond)
			+ gust2Speed * Mathf.Sin(cycle * gust2TimesPerSecond);

		airplane.transform.position += transform.forward * (windSpeed * windDriftFactor * Time.fixedDeltaTime);
	}
}
