/*
 * Turns pointer events into block swipes for mainDirector. A press, when the master switch and
 * AllowInput permit it, records the world start point and probes a small circle. A Block found
 * there becomes the last touched block; in test mode with no running coroutines, a Floor gets a
 * test block spawned on it. A drag past a threshold is classified into a direction, and release
 * clears the touch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputDirector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public MainDirector mainDirector;
    public Camera mainCamera;

    bool touchedBlock;
    bool swipeHappened;

    public Vector2 touchStartPosWorld;
    public Vector2 touchCurrentPosWorld;

    private bool masterAllowInput;

    void Start()
    {
        masterAllowInput = true;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (masterAllowInput)
        {
            if (!mainDirector.AllowInput())
            {
                print(mainDirector.GetRunningCoroutineNames());
                return;
            }

            touchStartPosWorld = mainCamera.ScreenToWorldPoint(eventData.position);

            var results = Physics2D.OverlapCircleAll(touchStartPosWorld, 0.05f);


            var block = results.FirstOrDefault(c => c.GetComponent<Block>());
            var floor = results.FirstOrDefault(c => c.GetComponent<Floor>());

            if (block)
            {
                mainDirector.SetLastTouchedBlock(block.gameObject);
                swipeHappened = false;
                touchedBlock = true;
            }
            else if (mainDirector.testMode && floor && mainDirector.GetRunningCoroutines(CoroutineName.All) == 0)
            {
                mainDirector.SpawnTestBlock(floor.gameObject.transform.position);
            }
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // At most one swipe per press: swipeHappened is set on the first drag past 0.2 world
        // units, even when the angle falls between bands, so a diagonal drag is consumed without
        // moving anything.
        if (touchedBlock && !swipeHappened)
        {
            touchCurrentPosWorld = mainCamera.ScreenToWorldPoint(eventData.position);

            if (Vector2.Distance(touchStartPosWorld, touchCurrentPosWorld) > 0.2f)
            {
                float angleBetween = AngleTo(touchStartPosWorld, touchCurrentPosWorld);

                if (CheckAngle(angleBetween))
                {
                    swipeHappened = true;
                    mainDirector.PrepareMovement();
                }
                else
                {
                    swipeHappened = true;
                }
            }
        }
    }

    bool CheckAngle(float angle)
    {
        // Each band spans about 60 degrees around an axis, and angles in the gaps, such as 45,
        // return false. A match also sets mainDirector.direction as a side effect.
        if ((angle >= 0 && angle <= 30) || (angle <= 360 && angle >= 331)) // UP
        {
            mainDirector.direction = Direction.Up;
            return true;
        }
        else if (angle >= 60 && angle <= 120) // LEFT
        {
            mainDirector.direction = Direction.Left;
            return true;
        }
        else if (angle >= 150 && angle <= 210) // DOWN
        {
            mainDirector.direction = Direction.Down;
            return true;
        }
        else if (angle >= 240 && angle <= 300) // RIGHT
        {
            mainDirector.direction = Direction.Right;
            return true;
        }

        return false;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        touchedBlock = false;
    }
    float AngleTo(Vector2 from, Vector2 to)
    {
        Vector2 difference = from - to;
        // difference is start minus current, so adding 90 puts up at 0, left at 90, down at 180
        // and right at 270. For example, an upward swipe gives difference (0, −1), atan2 −90,
        // result 0.
        float result = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg + 90;
        if (result < 0)
        {
            result = result + 360;
        }

        return result;

    }

    public void EnableInput()
    {
        masterAllowInput = true;
    }

    public void DisableInput()
    {
        masterAllowInput = false;
    }
}
