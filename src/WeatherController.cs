/*
 * Drives the per-mission weather for a flight: wind and turbulence written into the required
 * AircraftWindZone, a random vertical push on the airplane, rain and lighting particles, the
 * skydome and the shadow projector. SetupWeatherCondition must run first, because it rolls the
 * ranges, the wind direction, the rain amount and whether lighting is on. StartWeatherBehaviour
 * then starts two Invoke loops: turbulence bursts that alternate with pauses, and lighting ticks
 * every 1 to 2 seconds. StopWeatherBehaviour cancels both loops. UpdateWeather advances its tweens
 * by Time.deltaTime on each call, so it belongs once per frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AircraftWindZone))]
public class WeatherController : MonoBehaviour {
    #region Wind Cycle
    /// <summary>
    /// Mission peak wind. The gust tween swings between windGustMinFactor times this value and this
    /// value.
    /// </summary>
    private float windMagnitudeMax;
    private float windMagnitude;
    /// <summary>
    /// The random force is scaled by ReferenceMass / airplane.InitialMass, so a plane of mass 20000
    /// gets twice the push of one at 40000.
    /// </summary>
    private const float ReferenceMass = 40000.0f;
    [SerializeField] private float windGustMinFactor = 0.5f;
    /// <summary>
    /// Multiplies the combined wind length into gust2Speed, which also feeds WeatherShake.
    /// </summary>
    [SerializeField] private float shakeFactor = 3.0f;
    /// <summary>
    /// The full low-high-low period of the wind tween, in seconds.
    /// </summary>
    [SerializeField] private float windGustTime = 4.0f;
    /// <summary>
    /// Mission turbulence peak. A value of zero also turns gust1's rate of 10 per second off, and
    /// gust2's rate is 5% of this value.
    /// </summary>
    private float turbulenceMagnitudeMax;
    private float turbulenceMagnitude;
    /// <summary>
    /// Altitude band rolled per mission: weather has no effect below the bottom and full effect
    /// above the top.
    /// </summary>
    private float badWeatherZoneRangeBottom;
    private float badWeatherZoneRangeTop;
    /// <summary>
    /// Pause between turbulence bursts, rolled again on every StopTurbulence.
    /// </summary>
    private float turbulenceDelay;
    private float turbulenceDurationRangeMin;
    private float turbulenceDurationRangeMax;
    [SerializeField] private float weatherShakeMax = 15.0f;
    private float turbulenceDelayRangeMin;
    private float turbulenceDelayRangeMax;
    private float turbulenceDuration;
    /// <summary>
    /// Advanced only by reading TurbulenceMagnitudeTween, and reset at each start and stop.
    /// </summary>
    private float turbulenceElapsedTime;
    private bool turbulenceEnabled;
    private float badWeatherFactor;
    /// <summary>
    /// Both components lie in [-1, 1] and y is 0. The vectors are not normalized, so their length,
    /// between 0 and about 1.41, also scales the force.
    /// </summary>
    private Vector3 windDirection = Vector3.zero;
    private Vector3 turbulenceDirection = Vector3.zero;
    private float windTweenElapsedTime;
    /// <summary>
    /// Passed to Mathf.Cos, so it is in radians.
    /// </summary>
    [SerializeField] private float minDifficultyMultiplierAngle;
    /// <summary>
    /// The multiplier on bias speed when the weather runs straight along the nose or tail.
    /// </summary>
    [SerializeField] private float difficultyMultiplier;
    /// <summary>
    /// The chance that each UpdateWeather call applies the random push while it is active.
    /// </summary>
    [SerializeField] private float turbulenceRandomForceChance;
    [SerializeField] private float turbulenceRandomForceScale;

    public AircraftWindZone WindZone {
        get { return GetComponent<AircraftWindZone>(); }
    }

    public float WindMagnitudeMax {
        get { return windMagnitudeMax; }
    }

    public float WindMagnitude {
        get { return windMagnitude; }
        // Overwritten on each UpdateWeather call made in the air.
        set { windMagnitude = value; }
    }

    /// <summary>
    /// Each read advances the clock by Time.deltaTime, so read it once per frame. The factor rises
    /// from 0 to 1 over half the period and then falls back. With period 4, max 10 and minFactor
    /// 0.5: t=1 gives 7.5, t=2 gives 10, t=3 gives 7.5.
    /// </summary>
    private float WindMagnitudeTween {
        get {
            float final = windMagnitudeMax;
            float begin = final * windGustMinFactor;
            // At the end of the period the clock wraps to 0, dropping that frame's delta.
            windTweenElapsedTime = windTweenElapsedTime >= windGustTime ? 0.0f : windTweenElapsedTime + Time.deltaTime;
            float factor = windTweenElapsedTime / (windGustTime * 0.5f);
            if (factor > 1.0f) factor = 1.0f - (factor - 1.0f);
            float result = Mathf.Lerp(begin, final, factor);
            return result;
        }
    }

    public float TurbulenceMagnitudeMax {
        get { return turbulenceMagnitudeMax; }
    }

    public float TurbulenceMagnitude {
        get { return turbulenceMagnitude; }
        set { turbulenceMagnitude = value; }
    }

    /// <summary>
    /// Returns 0 outside a burst. Otherwise it ramps up over the first quarter of the burst, holds,
    /// and ramps down over the last quarter. With duration 8: t=1 gives 0.5 × max, t=4 gives max,
    /// t=7 gives 0.5 × max.
    /// </summary>
    private float TurbulenceMagnitudeTween {
        get {
            if (!turbulenceEnabled) return 0.0f;

            float timeToGo = turbulenceDuration * 0.25f;
            float restTime = turbulenceDuration - timeToGo;

            float factor = 1.0f;

            if (turbulenceElapsedTime > 0.0f && turbulenceElapsedTime < timeToGo) {
                factor = turbulenceElapsedTime / timeToGo;
            }

            if (turbulenceElapsedTime > restTime && turbulenceElapsedTime < turbulenceDuration) {
                factor = (turbulenceElapsedTime - restTime) / timeToGo;
                factor = 1.0f - factor;
            }

            factor = Mathf.Clamp01(factor);

            float result = Mathf.Lerp(0.0f, 1.0f, factor);
            // Reading the property is what moves the burst clock forward.
            turbulenceElapsedTime += Time.deltaTime;
            return result * turbulenceMagnitudeMax;
        }
    }

    private float Gust1TimesPerSecond {
        get { return Mathf.Approximately(turbulenceMagnitudeMax, 0.0f) ? 0.0f : 10.0f; }
    }

    /// <summary>
    /// A turbulence max of 20 gives 1 gust per second.
    /// </summary>
    private float Gust2TimesPerSecond {
        get { return turbulenceMagnitudeMax * 0.05f; }
    }

    public float BadWeatherZoneRangeBottom {
        get { return badWeatherZoneRangeBottom; }
        set { badWeatherZoneRangeBottom = value; }
    }

    public float BadWeatherZoneRangeTop {
        get { return badWeatherZoneRangeTop; }
        set { badWeatherZoneRangeTop = value; }
    }

    public float TurbulenceDelay {
        get { return turbulenceDelay; }
        set { turbulenceDelay = value; }
    }

    public float TurbulenceDuration {
        get { return turbulenceDuration; }
        set { turbulenceDuration = value; }
    }

    public bool TurbulenceEnabled {
        get { return turbulenceEnabled; }
    }

    public float BadWeatherFactor {
        get { return badWeatherFactor; }
    }

    public float MinDifficultyMultiplierAngle {
        get { return minDifficultyMultiplierAngle; }
    }

    public float DifficultyMultiplier {
        get { return difficultyMultiplier; }
    }

    public float TurbulenceRandomForceChance {
        get { return turbulenceRandomForceChance; }
    }

    public float TurbulenceRandomForceScale {
        get { return turbulenceRandomForceScale; }
    }
    #endregion

    #region Weather Effects
    [SerializeField] private ParticleController rainParticleController;
    [SerializeField] private ParticleController lightingParticleController;
    [SerializeField] private Projector shadowProjector; 
    [SerializeField] private List<SkyConfigs> skyConfigs;
    [SerializeField] private List<ShadowConfigs> shadowConfigs;

    public ParticleController RainParticleController {
        get { return rainParticleController; }
    }

    public ParticleController LightingParticleController {
        get { return lightingParticleController; }
    }

    /// <summary>
    /// These proxies read and write Unity's global RenderSettings, so they affect the whole scene.
    /// </summary>
    public float FogDensity {
        get { return RenderSettings.fogDensity; }
        set { RenderSettings.fogDensity = value; }
    }

    public float FogStartDistance {
        get { return RenderSettings.fogStartDistance; }
        set { RenderSettings.fogStartDistance = value; }
    }

    public float FogEndDistance {
        get { return RenderSettings.fogEndDistance; }
        set { RenderSettings.fogEndDistance = value; }
    }

    /// <summary>
    /// The bias speed last written by UpdateWeather, with the difficulty multiplier included.
    /// </summary>
    public float WindActualIntensity {
        get { return WindZone.biasSpeed; }
    }

    /// <summary>
    /// With a combined length of 6 and shakeFactor 3, this is 18 × 0.4 = 7.2.
    /// </summary>
    public float WeatherShake {
        get { return WindZone.gust2Speed * shakeMagnitudeFactor; }
    }

    public float WeatherShakeMax {
        get { return weatherShakeMax; }
    }
    #endregion

    /// <summary>
    /// Ranges from 0 to 1 and is set by UpdateWeather. The landed branch leaves it as it was, but
    /// gust2Speed is 0 there, so the shake is 0.
    /// </summary>
    private float shakeMagnitudeFactor;

    [SerializeField] private AudioSource windAudioSource;

    public AudioSource WindAudioSource {
        get { return windAudioSource; }
    }

    private SkydomeController skydomeController;

    public SkydomeController SkydomeController {
        get { return skydomeController; }
        set { skydomeController = value; }
    }

    [SerializeField] private UIFlashReminder lightingUIEffect;
    /// <summary>
    /// A one-shot flag: PlayLightingEffect sets it and UpdateLighting clears it, so there is at
    /// most one flash per tick.
    /// </summary>
    private bool canUpdateLighting;

    public UIFlashReminder LightingUIEffect {
        get { return lightingUIEffect; }
    }

    /// <summary>
    /// The weather icons for which StartWeatherBehaviour runs the lighting loop.
    /// </summary>
    [SerializeField] private List<WeatherIconSet> weathersWithLighting;
    private bool isLightingEnabled;

    /// <summary>
    /// The up or down push is active only for the first half of each burst.
    /// </summary>
    private bool randomTurbulenceForceEnabled;
    private float randomTurbulenceForceDirection;
    private float randomTurbulenceForceFactor;

    /// <summary>
    /// Rolls the mission's random values and builds the sky. Call it before StartWeatherBehaviour,
    /// which depends on isLightingEnabled and the ranges set here.
    /// </summary>
    public void SetupWeatherCondition(MissionConfigs mission, AirstripController airstrip) {
        WeatherConfigs weatherConfigs = mission.Weather;
        turbulenceDelayRangeMin = weatherConfigs.TurbulenceDelayRangeMin;
        turbulenceDelayRangeMax = weatherConfigs.TurbulenceDelayRangeMax;
        turbulenceDurationRangeMin = weatherConfigs.TurbulenceDurationRangeMin;
        turbulenceDurationRangeMax = weatherConfigs.TurbulenceDurationRangeMax;

        windMagnitudeMax = mission.WindMagnitudeMax;
        turbulenceMagnitudeMax = mission.TurbulenceMagnitudeMax;
        // Each roll is uniform between min and max: min 100, max 300 and a Random.value of 0.25
        // give 150.
        badWeatherZoneRangeBottom = ((Random.value) * (weatherConfigs.WindZoneBottomRangeMax - weatherConfigs.WindZoneBottomRangeMin)) + weatherConfigs.WindZoneBottomRangeMin;
        badWeatherZoneRangeTop = ((Random.value) * (weatherConfigs.WindZoneTopRangeMax - weatherConfigs.WindZoneTopRangeMin)) + weatherConfigs.WindZoneTopRangeMin;
        turbulenceDelay = ((Random.value) * (turbulenceDelayRangeMax - turbulenceDelayRangeMin)) + turbulenceDelayRangeMin;
        turbulenceDuration = ((Random.value) * (turbulenceDurationRangeMax - turbulenceDurationRangeMin)) + turbulenceDurationRangeMin;
        turbulenceEnabled = false;
        turbulenceElapsedTime = 0.0f;

        float particles = ((Random.value) * (weatherConfigs.RainIntensityRangeMax - weatherConfigs.RainIntensityRangeMin)) + weatherConfigs.RainIntensityRangeMin;
        // Rain intensity becomes a whole-number particle cap.
        rainParticleController.SetupMaxParticles(Mathf.RoundToInt(particles));

        SetupWindDirection();
        // A sky set with no matching entry skips both the skydome and the shadow setup.
        SetupSkyAndLight(airstrip, mission);

        // Enum.Parse throws if the name is not a WeatherIconSet member, after all the values above
        // have been applied.
        WeatherIconSet weatherIcon = (WeatherIconSet)System.Enum.Parse(typeof(WeatherIconSet), weatherConfigs.WeatherIconSetName);
        isLightingEnabled = weathersWithLighting.Contains(weatherIcon);
    }

    /// <summary>
    /// Resets the wind, shake and lighting state and starts a turbulence burst at once rather than
    /// after a delay.
    /// </summary>
    public void StartWeatherBehaviour() {
        // Cancelling first stops a restart from running two overlapping loops.
        CancelInvoke("StopTurbulence");
        CancelInvoke("StartTurbulence");
        CancelInvoke("PlayLightingEffect");

        turbulenceEnabled = false;
        turbulenceElapsedTime = 0.0f;

        WindZone.biasSpeed = 0.0f;

        canUpdateLighting = false;
        shakeMagnitudeFactor = 0.0f;
        lightingUIEffect.StopBehaviour();

        lightingParticleController.StopEffect();

        StartTurbulence();

        if (isLightingEnabled) {
            StartPlayingLightingEffect();
            lightingUIEffect.StartBehaviour();
        }
    }

    /// <summary>
    /// Ends the current burst and the lighting, and leaves the wind zone values as they were.
    /// </summary>
    public void StopWeatherBehaviour() {
        StopTurbulence();

        canUpdateLighting = false;
        lightingUIEffect.StopBehaviour();

        lightingParticleController.StopEffect();

        // These cancels must come after StopTurbulence, because it schedules a new StartTurbulence
        // that would restart the cycle.
        CancelInvoke("StopTurbulence");
        CancelInvoke("StartTurbulence");
        CancelInvoke("PlayLightingEffect");
    }

    private void SetupWindDirection() {
        windDirection = new Vector3(((Random.value) * 2.0f) - 1.0f, 0.0f, ((Random.value) * 2.0f) - 1.0f);
        turbulenceDirection = new Vector3(((Random.value) * 2.0f) - 1.0f, 0.0f, ((Random.value) * 2.0f) - 1.0f);
    }

    /// <summary>
    /// Rolls a new duration and a new turbulence direction, then schedules the end of the burst.
    /// StopTurbulence schedules the next start, which closes the loop.
    /// </summary>
    public void StartTurbulence() {
        turbulenceElapsedTime = 0.0f;
        turbulenceEnabled = true;
        turbulenceDuration = ((Random.value) * (turbulenceDurationRangeMax - turbulenceDurationRangeMin)) + turbulenceDurationRangeMin;

        turbulenceDirection = new Vector3(((Random.value) * 2.0f) - 1.0f, 0.0f, ((Random.value) * 2.0f) - 1.0f);

        randomTurbulenceForceEnabled = true;
        // A coin flip picks up or down, with a strength factor between 0.25 and 0.5.
        randomTurbulenceForceDirection = Random.value < 0.5f ? 1.0f : -1.0f;
        randomTurbulenceForceFactor = Random.Range(0.25f, 0.5f);

        Invoke("StopRandomTurbulenceForce", turbulenceDuration * 0.5f);

        // Keeps a single pending stop when a burst starts while another is still running.
        CancelInvoke("StopTurbulence");
        Invoke("StopTurbulence", turbulenceDuration);
    }

    private void StopRandomTurbulenceForce() {
        randomTurbulenceForceEnabled = false;
    }

    private void ApplyRandomForceOnAirplane(AirplaneController airplane) {
        // Skips when Random.value ≥ the chance, so a chance of 0.1 fires on about 10% of calls.
        if (!randomTurbulenceForceEnabled || Random.value >= TurbulenceRandomForceChance) return;

        // With magnitude 10, scale 1, direction +1, factor 0.5 and mass 80000, the push is 10 ×
        // 0.5 × 0.5 = 2.5 upward.
        Vector3 vecToAdd = new Vector3(
            0.0f,
            TurbulenceMagnitude * TurbulenceRandomForceScale * randomTurbulenceForceDirection * randomTurbulenceForceFactor * ReferenceMass / airplane.InitialMass,
            0.0f
        );
        // ForceMode.Acceleration ignores rigidbody mass, so the mass scaling is done by hand
        // above.
        airplane.AircraftBody.AddForce(vecToAdd, ForceMode.Acceleration);
    }

    /// <summary>
    /// Rolls a new pause and schedules the next burst.
    /// </summary>
    public void StopTurbulence() {
        turbulenceEnabled = false;
        turbulenceElapsedTime = 0.0f;
        turbulenceDelay = ((Random.value) * (turbulenceDelayRangeMax - turbulenceDelayRangeMin)) + turbulenceDelayRangeMin;
        CancelInvoke("StartTurbulence");
        Invoke("StartTurbulence", turbulenceDelay);
    }

    public void UpdateWeather(AirplaneController airplane, float airplaneHeight, bool isLanded) {
        // On the ground the wind zone is zeroed and the tweens are not read, so their clocks
        // pause.
        if (isLanded) {
            WindZone.biasSpeed = 0.0f;
            WindZone.gust1Speed = 0.0f;
            WindZone.gust1TimesPerSecond = Gust1TimesPerSecond;
            WindZone.gust2Speed = 0.0f;
            WindZone.gust2TimesPerSecond = 0.0f;
            return;
        }

        // With a band from 100 to 300, a height of 200 gives 0.5, heights below 100 give 0, and
        // heights above 300 give 1.
        badWeatherFactor = (airplaneHeight - badWeatherZoneRangeBottom) / (badWeatherZoneRangeTop - badWeatherZoneRangeBottom);
        badWeatherFactor = Mathf.Clamp01(badWeatherFactor);

        windMagnitude = WindMagnitudeTween * badWeatherFactor;
        turbulenceMagnitude = TurbulenceMagnitudeTween * badWeatherFactor;

        Vector3 windVector = windDirection * windMagnitude;
        Vector3 turbulenceVector = turbulenceDirection * turbulenceMagnitude;
        Vector3 finalVector = windVector + turbulenceVector;
        Vector3 normalizedVector = finalVector.normalized;

        // Keeps the previous rotation when the combined vector is zero, since there is no
        // direction to face.
        if (!Mathf.Approximately(normalizedVector.magnitude, 0.0f)) {
            WindZone.gameObject.transform.rotation = Quaternion.LookRotation(normalizedVector);
        }

        float finalWindDifficultyMultiplier = GetWindDifficultyMultiplier(airplane, normalizedVector);

        // Bias speed is the combined length times a multiplier of at least 1 when the weather runs
        // along the nose.
        WindZone.biasSpeed = finalVector.magnitude * finalWindDifficultyMultiplier;
        WindZone.gust1Speed = 1.0f * badWeatherFactor;
        WindZone.gust1TimesPerSecond = Gust1TimesPerSecond;

        const float GustMagnitudeMax = 15.0f;

        // Maps the combined length onto 0 to 1, capped at 15: a length of 6 gives 0.4.
        shakeMagnitudeFactor = Mathf.Clamp(finalVector.magnitude, 0.0f, GustMagnitudeMax) / GustMagnitudeMax;

        WindZone.gust2Speed = finalVector.magnitude * shakeFactor;
        WindZone.gust2TimesPerSecond = Gust2TimesPerSecond;

        ApplyRandomForceOnAirplane(airplane);
    }

    /// <summary>
    /// Returns 1 while the nose is at least MinDifficultyMultiplierAngle off the weather line,
    /// rising to DifficultyMultiplier as they align.
    /// </summary>
    private float GetWindDifficultyMultiplier(AirplaneController airplane, Vector3 weatherDirection) {
        // The absolute value treats headwind and tailwind alike. A zero weather vector gives 0 and
        // so a multiplier of 1.
        float dot = Mathf.Abs(Vector3.Dot(airplane.transform.forward, weatherDirection));

        // An angle of 0 gives cos 1, so the multiplier stays 1.
        float angleRef90 = Mathf.Cos(MinDifficultyMultiplierAngle);
        if (dot <= angleRef90) return 1.0f;

        // With an angle of 1.047 (cos 0.5), a dot of 0.75 gives a factor of 0.5, so a multiplier
        // of 2 becomes 1.5.
        float difficultyFactor = (dot - angleRef90) / (1.0f - angleRef90);
        float newDifficultyMultiplier = Mathf.Lerp(1.0f, DifficultyMultiplier, difficultyFactor);

        return newDifficultyMultiplier;
    }

    public void UpdateShadow(AirplaneController airplane) {
        Vector3 position = airplane.CameraParentInternal.position;
        // Pitch is fixed at 30 degrees, and yaw and roll follow the airplane.
        Quaternion rotation = Quaternion.Euler(new Vector3(
            30.0f,
            airplane.transform.rotation.eulerAngles.y,
            airplane.transform.rotation.eulerAngles.z
        ));
        // Moves the projector's parent, so the projector needs a parent transform.
        shadowProjector.gameObject.transform.parent.position = position;
        shadowProjector.gameObject.transform.parent.rotation = rotation;
    }

    private void SetupSkyAndLight(AirstripController airstrip, MissionConfigs mission) {
        SkySet skySet = mission.Weather.SkySet;

        GameObject skydomeControllerResource = GetSkydomeControllerFromSet(skySet);
        if (skydomeControllerResource == null) return;

        GameObject skydomeControllerObject = Object.Instantiate(skydomeControllerResource, Vector3.zero, Quaternion.identity);
        // Copying the prefab name drops the "(Clone)" suffix that Unity appends.
        skydomeControllerObject.name = skydomeControllerResource.name;
        skydomeController = skydomeControllerObject.GetComponent<SkydomeController>();
        skydomeController.SetupSkydomeFromSettings();

        // shadowConfigs needs an entry for the mission's license set. When there are duplicates,
        // the first entry wins.
        ShadowConfigs shadowConfigs = GetShadowConfigsFromSet(mission.LicenseSet);
        shadowProjector.material = shadowConfigs.shadowMaterial;
        shadowProjector.orthographicSize = shadowConfigs.shadowProjectorSize;
    }

    /// <summary>
    /// The speed factor reaches 1 at 260. At a speed of 130 (factor 0.5) the offset angle is -22.5,
    /// the emitter tilt is 30 degrees and the particle start speed is -250.
    /// </summary>
    public void UpdateRain(Transform cameraTransform, float airplaneSpeed) {
        float factor = Mathf.Clamp01(airplaneSpeed / 260.0f);
        float rotationAngle = Mathf.Lerp(-45.0f, 0.0f, factor);
        Quaternion cameraTransformRotated = Quaternion.Euler(cameraTransform.right * rotationAngle);

        Vector3 direction = cameraTransformRotated * cameraTransform.forward;
        // Places the rain emitter 67 units out along the rotated camera direction.
        Vector3 position = cameraTransform.position + direction * 67.0f;
        rainParticleController.transform.position = position;

        float angle = Mathf.Lerp(0.0f, 60.0f, factor);
        Quaternion rotation = Quaternion.Euler(angle, 0.0f, 0.0f);
        rainParticleController.transform.localRotation = rotation;

        float speed = Mathf.Lerp(-100.0f, -400.0f, factor);
        rainParticleController.SetupStartSpeed(speed);
    }

    /// <summary>
    /// Does nothing until the next lighting tick has set the flag.
    /// </summary>
    public void UpdateLighting(Transform cameraTransform) {
        if (!canUpdateLighting) return;

        const float XNear = 4000.0f;
        const float XFar = 4000.0f;
        // A camera-space point with x from -4000 to 4000, y from 1500 to 3000 and z from 7000 to
        // 9000, converted to world space.
        Vector3 leftPosition = new Vector3((Random.value * (XNear + XFar)) - XNear, (Random.value * 1500.0f) + 1500.0f, (Random.value * 2000.0f) + 7000.0f);
        Vector3 newPosition = cameraTransform.TransformPoint(leftPosition);

        lightingParticleController.transform.position = newPosition;
        lightingParticleController.transform.localScale = new Vector3(100.0f, 100.0f, 100.0f);

        // Stopping first restarts the effect even when it is still playing.
        lightingParticleController.StopEffect();
        lightingParticleController.StartEffect();

        canUpdateLighting = false;
    }

    /// <summary>
    /// Schedules the next tick 1 to 2 seconds from now.
    /// </summary>
    private void StartPlayingLightingEffect() {
        float delay = Random.value * 1.0f + 1.0f;
        CancelInvoke("PlayLightingEffect");
        Invoke("PlayLightingEffect", delay);
    }

    /// <summary>
    /// Each tick sets the flag and schedules the next one, until StartWeatherBehaviour or
    /// StopWeatherBehaviour cancels it. Missed ticks do not add up to more than one flash.
    /// </summary>
    public void PlayLightingEffect() {
        if (!canUpdateLighting) {
            canUpdateLighting = true;
        }
        StartPlayingLightingEffect();
    }

    /// <summary>
    /// Returns the first matching prefab, or null when no entry matches.
    /// </summary>
    private GameObject GetSkydomeControllerFromSet(SkySet skySet) {
        foreach (SkyConfigs config in skyConfigs) {
            if (config.skySet.Equals(skySet)) return config.skydomePrefab;
        }
        return null;
    }

    private ShadowConfigs GetShadowConfigsFromSet(LicenseSet licenseSet) {
        foreach (ShadowConfigs config in shadowConfigs) {
            if (config.licenseSet.Equals(licenseSet)) return config;
        }
        return null;
    }
}
