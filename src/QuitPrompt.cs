/*
 * Shows and hides a quit confirmation panel by playing show or hide clips on one Animation. It
 * also tells the UIDirector whether the prompt or the main menu is active. Hiding runs as a
 * coroutine that turns the panel off after 0.4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuitPrompt : MonoBehaviour
{

    public UIDirector uiDirector;
    public GameObject quitPromptParent;
    public Animation quitPromptAnimation;
    public AnimationClip showQuitPromptAnimationClip, hideQuitPromptAnimationClip;

    /// <summary>
    /// Blocks a second hide coroutine. It stays set until the delayed deactivation finishes.
    /// </summary>
    private bool isAnimating;

    public void ShowQuitPrompt()
    {
        quitPromptParent.SetActive(true);
        quitPromptAnimation.clip = showQuitPromptAnimationClip;
        quitPromptAnimation.Play();

        uiDirector.menuSituation = UIDirector.MenuSituations.QuitPrompt;
    }

    public void QuitYesButton()
    {
        Application.Quit();
    }

    public void HideQuitPromptFromButton()
    {
        if (!isAnimating)
        {
            StartCoroutine(HideQuitPromptRoutine());
        }
    }

    IEnumerator HideQuitPromptRoutine()
    {
        isAnimating = true;
        quitPromptAnimation.clip = hideQuitPromptAnimationClip;
        quitPromptAnimation.Play();
        yield return new WaitForSeconds(0.40f);
        quitPromptParent.SetActive(false);
        isAnimating = false;
        uiDirector.menuSituation = UIDirector.MenuSituations.MainMenu;
    }
}
