/*
 * Drives UI motion from input. UpdateUIPanning moves a panel by device tilt plus a random weather
 * shake. UpdateScaleEffect scales a set of transforms by velocity and an optional temporary extra
 * factor. The scaling uses Time.deltaTime and SmoothDamp, so it expects one call per frame.
 * StartScaleEffectBehaviour starts a pulse: the extra factor eases toward the configured scale,
 * then eases back to 1 on its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITransformationController : MonoBehaviour 
{
	#region Public- and Private Inspector variables
	[SerializeField]
	private UIPanel panelPanning;
	[SerializeField]
	private Vector2 panningRangeHorizontal;
	[SerializeField]
	private Vector2 panningRangeVertical;
	[SerializeField]
	private float panningMultiplier;
	[SerializeField]
	private Vector2 shakeMaxOffset;
	[SerializeField]
	private List<Transform> scaleEffectObjects;
	private Vector2 scaleEffectMaxVelocityOffset;
	private Vector2 scaleEffectMinVelocityOffset;
	[SerializeField]
	private float scaleEffectUnderLowLimit;
	[SerializeField]
	private float scaleEffectOverHighLimit;
	#endregion

	#region Properties

	private float currentScale = 1.0f;
	private float desiredScale = 1.0f;
	private float scaleExtraFactor = 1.0f;
	private float currentScaleExtraFactor = 1.0f;
	private bool extraEffectIsFading = false;

	private float transitionTime;
	private float scaleVelocity;
	private Vector2 targetTransitionTime = Vector2.zero;
	#endregion

	#region property accessors
	public Vector2 ScaleEffectMaxVelocityOffset
	{
		get { return scaleEffectMaxVelocityOffset; }
		set { scaleEffectMaxVelocityOffset = value; }
	}

	public Vector2 ScaleEffectMinVelocityOffset
	{
		get { return scaleEffectMinVelocityOffset; }
		set { scaleEffectMinVelocityOffset = value; }
	}

	private float CurrentScale
	{
		get { return currentScale; }
		set { currentScale = value; }
	}

	private float DesiredScale
	{
		get { return desiredScale; }
		set { desiredScale = value; }
	}

	private float ScaleExtraFactor
	{
		get { return scaleExtraFactor; }
		set
		{
			scaleExtraFactor = value;
			// Assigning a factor restarts the pulse: the fade-back flag clears and the elapsed
			// transition time resets to zero.
			extraEffectIsFading = false;
			transitionTime = 0f;
		}
	}

	private Vector2 TargetTransitionTime
	{
		get { return targetTransitionTime; }
		set { targetTransitionTime = value; }
	}
	#endregion

	public void SetupAirplaneSpeedOffsets(AirplaneController airplane)
	{
		ScaleEffectMinVelocityOffset = airplane.CockpitScaleMinSpeedOffset;
		ScaleEffectMaxVelocityOffset = airplane.CockpitScaleMaxSpeedOffset;
	}

	
	public void UpdateUIPanning(Vector3 axisAcceleration, float neutralPitchAngle, float weatherShake, float maxWeatherShake)
	{
		var maxShakeOffsetX = shakeMaxOffset.x;
		var maxShakeOffsetY = shakeMaxOffset.y;

		// The shake grows linearly with the weather value up to the maximum. For example, half the
		// maximum weather gives half the offset; above the maximum the full offset applies.
		if (weatherShake <= maxWeatherShake)
		{
			maxShakeOffsetX = shakeMaxOffset.x * (weatherShake / maxWeatherShake);
			maxShakeOffsetY = shakeMaxOffset.y * (weatherShake / maxWeatherShake);
		}

		// A uniform random offset in [-max, max].
		var shakeOffsetX = (UnityEngine.Random.value * (maxShakeOffsetX - -maxShakeOffsetX)) + -maxShakeOffsetX;
		var shakeOffsetY = (UnityEngine.Random.value * (maxShakeOffsetY - -maxShakeOffsetY)) + -maxShakeOffsetY;

		var pitchAngle = GameUtilities.GetAxisYFactor(Mathf.Clamp(axisAcceleration.y, -0.8f, 0.8f), axisAcceleration.z, neutralPitchAngle);
		var rollAngle = Mathf.Clamp(axisAcceleration.x, -0.8f, 0.8f);
		// Roll and the horizontal shake are negated, so the panel moves against the tilt. The
		// result is clamped to the horizontal range.
		var panningOffsetX = Mathf.Clamp(-shakeOffsetX + (-rollAngle) * panningMultiplier, panningRangeHorizontal.x, panningRangeHorizontal.y);
		var panningOffsetY = Mathf.Clamp(shakeOffsetY + Mathf.Lerp(-0.8f, 0.8f, pitchAngle) * panningMultiplier, panningRangeVertical.x, panningRangeVertical.y);

		var z = panelPanning.transform.localPosition.z;
		panelPanning.transform.localPosition = new Vector3(panningOffsetX, panningOffsetY, z);
	}

	public void StartScaleEffectBehaviour(UIScaleEventConfig config)
	{
		if (config == null)
		{
			return;
		}
		TargetTransitionTime = config.TransitionTime;
		ScaleExtraFactor = config.Scale;
	}

	private float GetScaleValue(float velocity, Vector2 range, float minScale, float maxScale)
	{
		var clampedVelocity = Mathf.Clamp(velocity, range.x, range.y);
		// A linear map of the clamped velocity. For example, range (100, 200) with scale 1 to 1.5
		// at velocity 150 gives 1.25.
		return Mathf.Lerp(minScale, maxScale, (clampedVelocity - range.x) / (range.y - range.x));
	}

	private float GetScaleValueMax(float velocity)
	{
		return GetScaleValue (velocity, ScaleEffectMaxVelocityOffset, 1f, scaleEffectOverHighLimit);
	}

	private float GetScaleValueMin (float velocity)
	{
		return GetScaleValue(velocity, scaleEffectMinVelocityOffset, scaleEffectUnderLowLimit, 1f);
	}
		
	public void UpdateScaleEffect(bool isEffectVisible, float velocity)
	{		
		UpdateScaleExtra(isEffectVisible);

		// The product stays at 1 between the two velocity ranges. It shrinks toward
		// scaleEffectUnderLowLimit at low speed and grows toward scaleEffectOverHighLimit at high
		// speed.
		DesiredScale = GetScaleValueMin(velocity) * GetScaleValueMax(velocity) * currentScaleExtraFactor;
		currentScale = Mathf.SmoothDamp(currentScale, DesiredScale, ref scaleVelocity, 0.1f);

		UpdateCurrentScale(isEffectVisible);
	}

	public void UpdateScaleExtra(bool isEffectVisible)
	{
		// Once the extra factor is reached and no fade-back is running, the target switches to 1.
		// The field is written directly so the setter does not clear the flag or the timer.
		if (Mathf.Approximately(currentScaleExtraFactor, ScaleExtraFactor) && !extraEffectIsFading)
		{
			extraEffectIsFading = !extraEffectIsFading;
			scaleExtraFactor = 1.0f;
		}

		// The time in x applies while moving toward a factor other than 1; the time in y applies
		// while returning to 1.
		var transitionTimeTarget = Mathf.Approximately(ScaleExtraFactor, 1f) ? TargetTransitionTime.y : TargetTransitionTime.x;
		// A transition time of zero or less switches the extra effect off at once.
		if (transitionTimeTarget <= 0)
		{
			currentScaleExtraFactor = 1.0f;
			return;
		}

		// Each call lerps from the current value with a growing fraction, so the target is reached
		// once transitionTime equals the target time.
		currentScaleExtraFactor = Mathf.Lerp(currentScaleExtraFactor, ScaleExtraFactor, transitionTime / transitionTimeTarget);
		transitionTime += Time.deltaTime;
	}

	private void UpdateCurrentScale(bool isEffectVisible)
	{
		// While the effect is hidden, the objects stay at unit scale, but the smoothed scale keeps
		// tracking so it does not jump when shown.
		var appliedScale = isEffectVisible ? currentScale : 1f;
		foreach (Transform scaleEffectObject in scaleEffectObjects) 
		{
			scaleEffectObject.localScale = new Vector3(appliedScale, appliedScale, 1f);
		}
	}
}
