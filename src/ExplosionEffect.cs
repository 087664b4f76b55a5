/*
 * On start, plays an animation, a particle system and a sound together, then destroys its own
 * GameObject once all three have stopped.
 */
using System.Collections;
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{

    public Animation explosionAnimation;

    public ParticleSystem particleSystem1;

    public AudioSource explosionAudio;

    public void Start()
    {
        StartCoroutine(ParticleRoutine());
    }


    IEnumerator ParticleRoutine()
    {
        explosionAnimation.Play();

        particleSystem1.Play();
        explosionAudio.Play();

        // Waiting for the longest of the three keeps the Destroy from cutting any of them off.
        while (explosionAnimation.isPlaying || particleSystem1.isPlaying || explosionAudio.isPlaying)
        {
            yield return null;
        }

        Destroy(gameObject);
    }






}
