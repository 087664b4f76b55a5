/*
 * Scripted tutorial in five steps, each a coroutine that shows and hides instruction sets (set0 to
 * set6) with shared show and hide animations. NextStep advances a step counter and starts the
 * matching routine. Steps 1, 2 and 4 end with input enabled and then return, so the next step
 * starts only on a later NextStep call. Step 3 calls NextStep itself. Each step disables input
 * first, and step 5 ends by re-enabling input and telling mainDirector that the tutorial is
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public MainDirector mainDirector;
    
    public InputDirector inputDirector;

    public GameObject set0;

    public GameObject set1;

    public GameObject set2;

    public GameObject set3;

    public GameObject set4;

    public GameObject set5;
    
    public GameObject set6;

    public Animation tutorialAnimation;

    public AnimationClip tutorialShowArrownsAndTextAnimationClip;
    public AnimationClip tutorialHideArrownsAndTextAnimationClip;

    public AudioSource audioSourceTutorial;
    
    private int step;

    public void InitializeTutorial()
    {
        NextStep();
    }

    public void NextStep()
    {
        // The counter starts at 0, so the first call runs step 1. Calls past step 5 still
        // increment it but start nothing.
        step++;

        if (step == 1)
        {
            StartCoroutine(Step1Routine());
        }
        else if (step == 2)
        {
            StartCoroutine(Step2Routine());
        }
        else if (step == 3)
        {
            StartCoroutine(Step3Routine());
        }
        else if (step == 4)
        {
            StartCoroutine(Step4Routine());
        }
        else if (step == 5)
        {
            StartCoroutine(Step5Routine());
        }
    }

    /// <summary>
    /// set0 shows for 1.5 s and stays active 0.5 s after its hide clip starts. set1 then appears,
    /// and input is enabled for the player to act.
    /// </summary>
    IEnumerator Step1Routine()
    {
        inputDirector.DisableInput();
        
        yield return new WaitForSeconds(0.5f);

        set0.SetActive(true);

        ShowArrowsAndText();
        
        yield return new WaitForSeconds(1.5f);

        HideArrowsAndText();

        yield return new WaitForSeconds(0.5f);

        set0.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        set1.SetActive(true);
        
        ShowArrowsAndText();

        inputDirector.EnableInput();
    }


    IEnumerator Step2Routine()
    {
        inputDirector.DisableInput();

        HideArrowsAndText();

        yield return new WaitForSeconds(0.8f);

        set1.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        set2.SetActive(true);
        
        ShowArrowsAndText();

        inputDirector.EnableInput();
    }

    /// <summary>
    /// This step waits for no player action. After set3 has shown, it calls NextStep, and input
    /// stays disabled until step 4 re-enables it.
    /// </summary>
    IEnumerator Step3Routine()
    {
        inputDirector.DisableInput();

        HideArrowsAndText();
        
        yield return new WaitForSeconds(0.8f);

        set2.SetActive(false);

        yield return new WaitForSeconds(0.8f);

        set3.SetActive(true);

        ShowArrowsAndText();

        yield return new WaitForSeconds(1.7f);

        HideArrowsAndText();

        yield return new WaitForSeconds(0.4f);

        set3.SetActive(false);

        NextStep();
    }

    IEnumerator Step4Routine()
    {
        inputDirector.DisableInput();

        // Asks mainDirector to start its second tutorial routine, then waits 1.8 s before showing
        // set4.
        mainDirector.StartTutorialRoutine2();

        yield return new WaitForSeconds(1.8f);

        set4.SetActive(true);

        ShowArrowsAndText();

        inputDirector.EnableInput();
    }

    /// <summary>
    /// Runs without input for 1 + 2 + 1.5 + 0.8 + 0.1 + 1.5 + 1.2 + 0.6 = 8.7 s, showing set5 and
    /// set6 in turn, before it re-enables input and ends the tutorial.
    /// </summary>
    IEnumerator Step5Routine()
    {
        inputDirector.DisableInput();

        HideArrowsAndText();

        yield return new WaitForSeconds(1);

        set4.SetActive(false);

        yield return new WaitForSeconds(2);

        set5.SetActive(true);

        ShowArrowsAndText();

        yield return new WaitForSeconds(1.5f);

        HideArrowsAndText();

        yield return new WaitForSeconds(0.8f);

        set5.SetActive(false);
        
        yield return new WaitForSeconds(0.1f);
        
        set6.SetActive(true);
        
        ShowArrowsAndText();

        yield return new WaitForSeconds(1.5f);
        
        HideArrowsAndText();

        yield return new WaitForSeconds(1.2f);

        set6.SetActive(false);

        yield return new WaitForSeconds(0.6f);

        inputDirector.EnableInput();

        DisableTutorial();
    }

    public void DisableTutorial()
    {
        mainDirector.TutorialFinished();
    }

    void ShowArrowsAndText()
    {
        // Showing plays the tutorial sound, while hiding is silent. Each method assigns its clip
        // before calling Play, so that Play with no argument runs that clip.
        audioSourceTutorial.Play();

        tutorialAnimation.clip = tutorialShowArrownsAndTextAnimationClip;
        tutorialAnimation.Play();
    }

    void HideArrowsAndText()
    {
        tutorialAnimation.clip = tutorialHideArrownsAndTextAnimationClip;
        tutorialAnimation.Play();
    }
}
