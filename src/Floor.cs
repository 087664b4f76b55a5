using UnityEngine;

public class Floor : MonoBehaviour {

    public SpriteRenderer sprite1;


    // Use this for initialization
    void Start () {
        // Adds a random 0 to 0.03 to alpha so neighbouring floor tiles differ slightly.
        sprite1.color = new Color(sprite1.color.r, sprite1.color.g, sprite1.color.b, sprite1.color.a + UnityEngine.Random.Range(0f,0.03f));
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
