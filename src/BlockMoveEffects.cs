/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class BlockMoveEffects : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
