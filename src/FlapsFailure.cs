using UnityEngine;

/// <summary>
/// Flaps that jam instead of lowering. Once ApplyEffect has run, the airplane flies MassMultiplier
/// times heavier, so it sinks and stalls sooner.
/// </summary>
public class FlapsFailure : MonoBehaviour
{
	public float MassMultiplier
	{
		get
		{
			return this.massMultiplier;
		}
		set
		{
			this.massMultiplier = value;
		}
	}

	public bool EffectApplied
	{
		get
		{
			return this.effectApplied;
		}
	}

	public void ApplyEffect()
	{
		this.effectApplied = true;
	}

	public void ResetBehaviour()
	{
		this.effectApplied = false;
	}

	[SerializeField]
	private float massMultiplier = 1.2f;

	private bool effectApplied;
}
