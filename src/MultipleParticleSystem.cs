using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several particle systems shown as one effect, such as the smoke and fire of a damaged engine.
/// They play while this object is active.
/// </summary>
public class MultipleParticleSystem : MonoBehaviour
{
	[SerializeField]
	private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

	public void OnEnable()
	{
		foreach (ParticleSystem particles in particleSystems)
		{
			particles.Play();
		}
	}

	public void OnDisable()
	{
		foreach (ParticleSystem particles in particleSystems)
		{
			particles.Stop();
		}
	}
}
