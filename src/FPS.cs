/*
 * Shows an on-screen frame-rate label refreshed by a looping coroutine, or "Pause" whenever the
 * time scale is not 1.
 */
using System.Collections;
using UnityEngine;

public class FPS : MonoBehaviour {

    private float count;

    private string label = string.Empty;


    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            if (Time.timeScale == 1)
            {
                yield return new WaitForSeconds(0.1f);
                // Uses only the latest frame's delta, not an average: a delta of 0.0167 s reads as
                // 60.
                count = (1 / Time.deltaTime);
                label = "FPS :" + (Mathf.Round(count));
            }
            else
            {
                label = "Pause";
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    void OnGUI()
    {

        GUI.Label(new Rect(80, 40, 100, 25), label);
    }
}
