/*
 * Runs the weather for one gameplay session. Start begins the weather behaviour and the looping
 * wind sound. Each FixedUpdate passes the airplane's height above the airstrip, its grounded
 * state, the camera and its speed to the weather controller, and maps wind intensity to the wind
 * sound's pitch and volume. LateUpdate moves the shadow after the frame's Update calls. In the end
 * phase the wind sound and the lighting effect are stopped on every tick, and ending gameplay
 * stops the weather behaviour.
 */
using UnityEngine;

public class WeatherCoordinator : GameplayComponent
{
	/// <summary>
	/// Set when the wind loop was stopped because the bad weather factor reached zero, so the loop
	/// is restarted only once when it rises again.
	/// </summary>
	private bool isWindLoopStopped;
	
	public override void OnGameplayStarted()
	{
		base.OnGameplayStarted();
		
		Controller.WeatherController.StartWeatherBehaviour();
		AudioController.MainController.PlayAudioSample(AudioSampleSet.WindLoop, Controller.WeatherController.WindAudioSource, true);
	}
	
	public void FixedUpdate()
	{
		if (!this.IsGameplayStarted || this.IsGameplayPaused)
			return;
		
		if (this.IsEndGamePhase)
		{
			AudioController.MainController.StopAudioSource(Controller.WeatherController.WindAudioSource);
			Controller.WeatherController.LightingUIEffect.StopBehaviour();
			
			return;
		}
		
		this.UpdateWeather();
	}
	
	public void LateUpdate()
	{
		if (!this.IsGameplayStarted || this.IsGameplayPaused || this.IsEndGamePhase)
			return;
		
		Controller.WeatherController.UpdateShadow(Controller.AirplaneController);
	}
	
	public override void OnGameplayEnded()
	{
		base.OnGameplayEnded();
		
		Controller.WeatherController.StopWeatherBehaviour();
	}
	
	private void UpdateWeather()
	{
		var airplanePosition = Controller.AirplaneController.CameraParentInternal.position;
		// The point is taken in the airstrip's local space, so this height is measured from the
		// strip's origin along its own up axis.
		float airplaneHeightFromLandingBay  = Controller.AirstripController.transform.InverseTransformPoint(airplanePosition).y;
		

		bool airplaneIsGrounded = Controller.AirplaneController.IsGrounded;
		Controller.WeatherController.UpdateWeather(Controller.AirplaneController, airplaneHeightFromLandingBay, airplaneIsGrounded);
		
		Controller.InGameUIController.UpdateCockpitLight(Controller.AirplaneController.AircraftCenter,
			Controller.WeatherController.SkydomeController.DirectionalLightPrimary);
		
		Transform camera = Controller.InGameCameraController.ControlledCamera.transform;
		Controller.WeatherController.UpdateRain(camera, Controller.AirplaneController.SpeedInKmH);
		
		Controller.WeatherController.UpdateLighting(camera);
		
		// Intensity times 3.6 is mapped so that 25 gives 0 and 75 gives 1: an intensity of 12.5
		// gives 45 and then 0.4, and values outside that span are clamped.
		float windAudioEvolution = (Controller.WeatherController.WindActualIntensity * 3.6f - 25) / (75 - 25);
		windAudioEvolution = Mathf.Clamp01(windAudioEvolution);
		
		// Lerp from 0 to 1 returns its factor unchanged, so the pitch equals windAudioEvolution.
		var pitch = Mathf.Lerp(0f, 1f, windAudioEvolution);
		AudioController.MainController.SetAudioSourcePitch(Controller.WeatherController.WindAudioSource, pitch);
		
		// Volume is only on or off: full whenever the wind is above the lower bound, silent
		// otherwise.
		float volume = windAudioEvolution > 0 ? 1 : 0;
		AudioController.MainController.SetAudioSourceVolume(Controller.WeatherController.WindAudioSource, volume);
		
		// A zero factor stops the loop on every tick, and the flag makes the first tick with bad
		// weather again restart it.
		if (Controller.WeatherController.BadWeatherFactor <= 0)
		{
			AudioController.MainController.StopAudioSource(Controller.WeatherController.WindAudioSource);
			this.isWindLoopStopped = true;
		}
		else if (this.isWindLoopStopped)
		{
			AudioController.MainController.PlayAudioSample(AudioSampleSet.WindLoop, Controller.WeatherController.WindAudioSource, true);
			this.isWindLoopStopped = false;
		}
	}
}
