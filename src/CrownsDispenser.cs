/*
 * Spawns crowns and flies each one, in its own coroutine, from m_pos to the crown text's position
 * with a random sideways wobble. Each arrival calls mainDirector.AddCrown, destroys the crown and
 * plays a sound whose pitch rises one step per crown; the pitch is reset to 1 when a batch starts.
 */
using System.Collections;
using UnityEngine;

public class CrownsDispenser : MonoBehaviour {

    public Camera uicamera;

    public MainDirector mainDirector;
    public GameObject crown;
    public GameObject crownsTextParent;

    public AnimationCurve crownMovementAnimationCurve;
    public AnimationCurve[] movementXOffsetCurve;

    public AudioSource audioSource;
  

    public void InitializeCrownsDispenser(Vector3 m_pos, int crownsAmount)
    {
        Vector3 origin = crownsTextParent.transform.position;
        Vector3 target = m_pos;

        float dist = Vector3.Distance(origin, target);

        // The first flight lasts 0.15 × distance seconds and each later one 0.1 s longer, so a
        // distance of 4 gives 0.6, 0.7, 0.8 s and the crowns arrive one after another.
        float initialOffset = 0.15f * dist;

        audioSource.pitch = 1;

        for (int i = 0; i < crownsAmount; i++)
        {
            var clone = Instantiate(crown, this.gameObject.transform.position, this.gameObject.transform.rotation);
            StartCoroutine(AnimateMove(clone, target, origin, initialOffset));
            initialOffset = initialOffset + 0.1f;
            
        }
    }

    private IEnumerator AnimateMove(GameObject movableObject, Vector3 origin, Vector3 target, float duration)
    {

        // movementXOffsetCurve must hold at least one curve. The chosen curve drives both the
        // sideways offset and a tilt of five degrees per curve unit.
        var randomCurve = movementXOffsetCurve[Random.Range(0, movementXOffsetCurve.Length)];


        float journey = 0f;

        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;

            float percent = journey / duration;

            float curvePercent = crownMovementAnimationCurve.Evaluate(percent);

            Vector3 offset = movableObject.transform.right * randomCurve.Evaluate(percent);

          

            movableObject.transform.position = Vector3.LerpUnclamped(origin, target + offset, curvePercent);
            movableObject.transform.eulerAngles = new Vector3(0, 0, randomCurve.Evaluate(percent) * 5);

            yield return null;
        }

        mainDirector.AddCrown();
        Destroy(movableObject);

        // A fresh AudioSource per crown lets the sounds overlap. It lives on the dispenser, so
        // this coroutine keeps running after the crown is destroyed.
        var audiosourceClone = gameObject.AddComponent<AudioSource>();

        audiosourceClone.outputAudioMixerGroup = audioSource.outputAudioMixerGroup;
        audiosourceClone.pitch = audioSource.pitch;

        audiosourceClone.clip = audioSource.clip;
        audiosourceClone.Play();

        audioSource.pitch = audioSource.pitch + 0.05f;

        while (audiosourceClone.isPlaying)
        {
            yield return null;
        }

        Destroy(audiosourceClone);
    }

   
}
