/*
 * Wraps one serialized particle system so that other code can play, stop and tune it, and it
 * starts playing on enable when playOnAwake is set.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {
    [SerializeField] private ParticleSystem particleEffect;
    [SerializeField] private bool playOnAwake;

    public ParticleSystem ParticleEffect {
        get { return particleEffect; }
    }

    /// <summary>
    /// Runs on every enable, not only the first one.
    /// </summary>
    public void OnEnable() {
        if (playOnAwake) StartEffect();
    }

    public void StartEffect() {
        particleEffect.Play();
    }

    public void StopEffect() {
        particleEffect.Stop();
    }

    public void SetupMaxParticles(int maxParticles) {
        particleEffect.maxParticles = maxParticles;
    }

    public void SetupStartSpeed(float startSpeed) {
        particleEffect.startSpeed = startSpeed;
    }
}
