/*
 * Plays a one-shot effect burst: the first particle system takes the block's color, both systems
 * play, the sound plays only for merges, and the object destroys itself two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MergeEffects : MonoBehaviour {

    public ParticleSystem mergeEffectsParticleSystem1;
    public ParticleSystem mergeEffectsParticleSystem2;
    public AudioSource mergeEffectsAudioSource;

    public void InitializeMergeEffects (Color m_blockColor, bool m_isMerge)
    {
        mergeEffectsParticleSystem1.startColor = m_blockColor;
        mergeEffectsParticleSystem1.Play();
        mergeEffectsParticleSystem2.Play();

        if (m_isMerge)
        {
            mergeEffectsAudioSource.Play();
        }
        StartCoroutine(DestroyRoutine());
    }

    private IEnumerator<WaitForSeconds> DestroyRoutine()
    {
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }

}
