/*
 * Colours a one-shot particle effect and moves it onto a followed object's position each frame. It
 * destroys itself once more than three seconds have passed since its first Update.
 */
using UnityEngine;

public class BlockEffects : MonoBehaviour {
    public ParticleSystem moveParticle;
    public GameObject objectToFollow;
    private float timer = 0;
    private float timeToDestroy = 3;

    public void InitializeMoveEffect(Color blockColor, GameObject m_objectToFollow) {
        objectToFollow = m_objectToFollow;
        moveParticle.startColor = blockColor;
        moveParticle.Play();
    }

    void Update() {
        timer += Time.deltaTime;
        // If the followed object is gone, the effect stays where it last was until its timer ends.
        if (objectToFollow != null) {
            gameObject.transform.position = objectToFollow.transform.position;
        }
        if (timer > timeToDestroy) {
            Destroy(gameObject);
        }
    }
}
