/*
 * Shows a spawn marker by restarting its particle system from time zero, and hides it by stopping
 * the particles; it starts hidden.
 */
using UnityEngine;

public class SpawnIndicator : MonoBehaviour
{
    public GameObject parent;

    public Animation spawnIndicatorAnimation;

    public ParticleSystem particle;

    private void Start()
    {
        HideSpawnIndicator();
    }

    public void ShowSpawnIndicator()
    {
        particle.time = 0f;

        particle.Play();
    }

    public void HideSpawnIndicator()
    {
        particle.Stop();
    }
}
