/*
 * Once Initialize is called, plays its particle system and destroys its GameObject after a fixed
 * 1.1 seconds, whether or not particles remain.
 */
using System.Collections;
using UnityEngine;


public class ExplosionParticle : MonoBehaviour {

    public ParticleSystem particleSystem1;
    public void Initialize()
    {
        StartCoroutine(ParticleRoutine());
    }

    IEnumerator ParticleRoutine()
    {
        particleSystem1.Play();
        yield return new WaitForSeconds(1.1f);

        Destroy(gameObject);
    }
}
