using UnityEngine;

public class CongratulationEffect : MonoBehaviour {

    public ParticleSystem[] particleSystems;
    public AudioSource audioSource;

    /// <summary>
    /// Plays every particle system and the sound once.
    /// </summary>
    public void InitializeCongratulationEffects()
    {
        foreach (ParticleSystem particle in particleSystems)
        {
            particle.Play();
        }

        audioSource.Play();
    }
}
