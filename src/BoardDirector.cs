/*
 * Keeps references to the board, its shadow and its floor objects and hands them out through
 * getters; Start calls HideBoardInstantly once.
 */
using System.Collections;
using UnityEngine;

public class BoardDirector : MonoBehaviour {
    public GameObject[] floors;
    public GameObject boardParent;
    public GameObject board;
    public GameObject boardShadow;
    public AnimationCurve animateCurve;

    // Start is called before the first frame update
    void Start() {
        HideBoardInstantly();
    }

    public void ShowBoard() {
        foreach (GameObject floor in floors) {
        }
    }

    public void HideBoardInstantly() {
        foreach (GameObject floor in floors) {
        }
    }

    public void HideBoard() {
        foreach (GameObject floor in floors) {
        }
    }


    /// <summary>
    /// Returns the array itself, so changes made by callers show up here.
    /// </summary>
    public GameObject[] GetFloors() {
        return floors;
    }

    public GameObject GetBoard() {
        return board;
    }

    public GameObject GetBoardShadow() {
        return boardShadow;
    }


    /// <summary>
    /// Waits a random 0–0.2 s, then scales x and y from origin to target along animateCurve,
    /// holding z at 1.
    /// </summary>
    IEnumerator AnimateScale(GameObject item, float origin, float target, float duration) {

        yield return new WaitForSeconds(Random.Range(0, .2f));


        float journey = 0f;

        while (journey <= duration) {
            journey += Time.deltaTime;

            float percent = Mathf.Clamp01(journey / duration);
            float curvePercent = animateCurve.Evaluate(percent);


            item.transform.localScale = Vector3.LerpUnclamped(new Vector3(origin, origin, 1f), new Vector3(target, target, 1f), curvePercent);

            yield return null;
        }

    }

}
