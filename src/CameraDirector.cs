/*
 * Moves a camera boom between fixed menu and game positions with a curve-driven coroutine, and at
 * start sizes the main and UI cameras from the screen's aspect ratio. MoveToGame and MoveToMenu
 * only pick the direction and duration, while AnimateCameraMove moves the boom frame by frame.
 * Shake reads mainDirector's swipe direction to compute a small boom offset.
 */
using System.Collections;
using UnityEngine;

public class CameraDirector : MonoBehaviour
{

    public MainDirector mainDirector;

    public GameObject cameraBoom;

    public AnimationCurve movementCurve;
    public AnimationCurve shakeAnimationCurve;

    public Vector3 menuPos;
    public Vector3 gamePos;
  

    public float movementTime;


    public Camera mainCamera;
    public Camera uiCamera;

	// Use this for initialization
	void Start () {
        

        float height = Screen.height;
        float width = Screen.width;

        

        // Height over width is the portrait aspect ratio. Above 1.8 the size becomes ratio × 2.7,
        // so 2340×1080 gives about 5.85. Below 1.4 it becomes ratio × 4, so 1024×768 gives about
        // 5.33. Between the two, the camera keeps its configured size.
        if (height/width > 1.8f)
        {
            mainCamera.orthographicSize = (height / width) * 2.7f;
        }
        else if (height / width < 1.4f)
        {
            mainCamera.orthographicSize = (height / width) * 4f;
        }

        // The UI camera copies the final size so UI and world keep the same scale.
        uiCamera.orthographicSize = mainCamera.orthographicSize;


    }
	
    public void MoveToGame(bool m_instantMovement)
    {
        if (m_instantMovement)
        {
            StartCoroutine(AnimateCameraMove(menuPos, gamePos, 0));
        }
        else
        {
            StartCoroutine(AnimateCameraMove(menuPos, gamePos, movementTime));
        }
    }

    public void MoveToMenu(bool m_instantMovement)
    {
        if (m_instantMovement)
        {
            StartCoroutine(AnimateCameraMove(gamePos, menuPos, 0));
        }
        else
        {
            StartCoroutine(AnimateCameraMove(gamePos, menuPos, movementTime));
        }
        
    }

    private IEnumerator AnimateCameraMove(Vector3 origin, Vector3 target, float duration)
    {
        float journey = 0f;

      
        // The loop exits only after journey passes duration: a 0.5 s move with 0.2 s frames
        // samples 0.4, 0.8, then a clamped 1.0.
        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;

            // With zero duration, any positive journey divides to infinity, which Clamp01 turns
            // into 1, so instant moves land on the curve's end in the first frame.
            float percent = Mathf.Clamp01(journey / duration);

            float curvePercent = movementCurve.Evaluate(percent);

            cameraBoom.transform.position = Vector3.LerpUnclamped(origin,target, curvePercent);
            yield return null;
        }
    }

    public void Shake()
    {
        var move = new Vector3(0,0,0);
        var power = 0.03f;

        if(mainDirector.direction == Direction.Up)
        {
            move = cameraBoom.transform.localPosition + new Vector3(0, -power, 0);
        }
        else if(mainDirector.direction == Direction.Right)
        {
            move = cameraBoom.transform.localPosition + new Vector3(-power, 0, 0);
        }
        else if (mainDirector.direction == Direction.Down)
        {
            move = cameraBoom.transform.localPosition + new Vector3(0, power, 0);
        }
        else if (mainDirector.direction == Direction.Left)
        {
            move = cameraBoom.transform.localPosition + new Vector3(power, 0, 0);
        }
    }

    private IEnumerator AnimateShakeMove(Vector3 origin, Vector3 target, float duration)
    {
        float journey = 0f;


        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;

            float percent = Mathf.Clamp01(journey / duration);

            float curvePercent = shakeAnimationCurve.Evaluate(percent);

            cameraBoom.transform.localPosition = Vector3.LerpUnclamped(origin, target, curvePercent);

            yield return null;
        }
    }
}
