using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays a press animation and sound on pointer down and fires customEvents on release, but only if
/// the press began while the buttons were enabled.
/// </summary>
public class ButtonGeneric : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

    //generic button class that simplifies a lot of other scripts

    public UIDirector uiDirector;

    public UnityEngine.GameObject topParent;
    public UnityEngine.GameObject symbolContent;



    private Animation buttonAnimation;
    public AnimationClip buttonDownClip;

    public EventTrigger.TriggerEvent customEvents;

    bool hasPressed;

    private void Start() {

        buttonAnimation = gameObject.GetComponent<Animation>();

    }


    //animates button a bit and plays the button audio
    public virtual void OnPointerDown(PointerEventData eventData) {




        if (!uiDirector.GetButtonsDisabled()) {


            buttonAnimation.clip = buttonDownClip;
            buttonAnimation.Play();


            hasPressed = true;


            uiDirector.PlayButtonAudio();

        }


    }


    /// <summary>
    /// Dragging off the button cancels the press and restores the symbol's scale and position, so a
    /// later release does nothing.
    /// </summary>
    public virtual void OnPointerExit(PointerEventData eventData) {


        buttonAnimation.Stop();

        symbolContent.transform.localScale = new Vector3(1, 1, 1);

        //if it has a top parent ( for the settings menu symbol for example ), then it also resets its anchoredPosition
        if (topParent != null)
        {
            topParent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        }
       


        hasPressed = false;

    }



    //broadcasts the command only if the click was registered while inside the button area  
    public virtual void OnPointerUp(PointerEventData eventData) {

        // Without this flag a release after pressing elsewhere, or while buttons were disabled,
        // would still fire the event.
        if (hasPressed) {

            buttonAnimation.Stop();

            symbolContent.transform.localScale = new Vector3(1, 1, 1);

            //if it has a top parent ( for the settings menu symbol for example ), then it also resets its anchoredPosition
            if (topParent != null)
            {
                topParent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            }

            // Listeners get a new PointerEventData, not the original event data.
            PointerEventData pointer = new PointerEventData(EventSystem.current);


            customEvents.Invoke(pointer);

            hasPressed = false;

        }


    }

}
