/*
 * Boot step that caps the frame rate at 60 and turns off multi-touch in Awake, then loads Scene01.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Initializer : MonoBehaviour {

	
	void Awake () {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
	}
	
	void Start () {
        SceneManager.LoadScene("Scene01");
    }
}
