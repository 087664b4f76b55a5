/*
 * Destroys its own GameObject one second after Start begins the countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleShow : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(DestroySequence());
	}

    private IEnumerator<WaitForSeconds> DestroySequence()
    {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }

}
