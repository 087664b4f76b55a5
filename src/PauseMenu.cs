/*
 * Shows and hides the pause overlay with animation clips and keeps uiDirector.menuSituation in
 * step. Hiding sets isAnimating, plays the hide clip and deactivates the overlay after 0.4
 * seconds; a home request then hands off to the return-to-home step.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PauseMenu : MonoBehaviour {

    public MainDirector mainDirector;
    public UIDirector uiDirector;

    public GameObject pauseParent;
    public Animation pauseAnimation;
    public AnimationClip showPause;
    public AnimationClip hidePause;

    private bool isAnimating = false;

    public void ShowPauseMenuButton()
    {
        pauseAnimation.clip = showPause;
        pauseAnimation.Play();

        pauseParent.SetActive(true);

        uiDirector.menuSituation = UIDirector.MenuSituations.PauseMenu;
    }

    public void HidePauseMenu(bool goHome)
    {
        // isAnimating stops HidePauseButton from starting a second hide while one is running.
        isAnimating = true;
        pauseAnimation.clip = hidePause;
        pauseAnimation.Play();

        uiDirector.menuSituation = UIDirector.MenuSituations.None;

        StartCoroutine(HidePause(goHome));
    }

    public void HidePauseButton()
    {
        if (!isAnimating)
        {
            HidePauseMenu(false);
        }
    }

    private IEnumerator<WaitForSeconds> HidePause(bool home)
    {
        yield return new WaitForSeconds(0.4f);

        pauseParent.SetActive(false);
        isAnimating = false;

        uiDirector.menuSituation = UIDirector.MenuSituations.InGame;

        // Going home overrides the InGame state set just above before handing off to uiDirector.
        if (home)
        {
            uiDirector.menuSituation = UIDirector.MenuSituations.None;
            uiDirector.ButtonReturnToHomeFromPauseMenu();
        }
    }

    public void ButtonHome()
    {
        HidePauseMenu(true);
    }

    public void ButtonReset()
    {
        // The reset runs at once, while the hide animation is still playing.
        HidePauseMenu(false);

        mainDirector.ResetGameFromPauseMenu();
    }

    public void HidePauseMenuInstantly()
    {
        // Skips the animation and leaves isAnimating and menuSituation untouched.
        pauseParent.SetActive(false);
    }
}
