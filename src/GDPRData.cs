/*
 * Drives a data-collection consent popup through one Animation whose clip is swapped at each step:
 * it shows the popup, reveals the privacy-policy box on the first Yes or No, and hides on Accept.
 * Yes and No toggle their check marks and flags. Accept stores the choice, starts ads, tells
 * uiDirector the popup is closed and reports the stored value to Unity Analytics.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GDPRData : MonoBehaviour
{

    public UIDirector uiDirector;
    public AdsDirector adsDirector;

    public GameObject yesCheck;
    public GameObject noCheck;

    private bool hasSetSomething;

    public Animation GDPRAnimation;

    public AnimationClip showGDPRClip;

    public AnimationClip showPrivacyPolicyClip;

    public AnimationClip hideGDPRclip;

    public void InitializeGDPRPopup()
    {
        GDPRAnimation.clip = showGDPRClip;
        GDPRAnimation.Play();
    }

    bool yes;
    bool no;


    public void ButtonSetYes()
    {
        yesCheck.SetActive(true);
        noCheck.SetActive(false);
        yes = true;
        no = false;

        // hasSetSomething makes the privacy-policy box appear only on the first choice; switching
        // answers later replays nothing.
        if (!hasSetSomething)
        {
            ShowPrivacyPolicyBox();
        }

        hasSetSomething = true;
    }

    public void ButtonSetNo()
    {
        yesCheck.SetActive(false);
        noCheck.SetActive(true);

        yes = false;
        no = true;
        if (!hasSetSomething)
        {
            ShowPrivacyPolicyBox();
        }

        hasSetSomething = true;
    }

    public void ButtonPrivacyPolicy()
    {
        Application.OpenURL("https://www.iubenda.com/privacy-policy/00000000");
    }

    public void ButtonAccept()
    {
        // The preference defaults to true, so accepting without picking Yes or No stores true.
        PlayerPrefsX.SetBool("DataCollectionAllowed", true);
        

        if (yes)
        {
            PlayerPrefsX.SetBool("DataCollectionAllowed", true);
        }
        else if (no)
        {
            PlayerPrefsX.SetBool("DataCollectionAllowed", false);
        }


        adsDirector.InitializeAds();



        GDPRAnimation.clip = hideGDPRclip;
        GDPRAnimation.Play();

        uiDirector.ExitGDPRPopup();

        Analytics.CustomEvent("DataCollection", new System.Collections.Generic.Dictionary<string, object>
        {
            { "YesOrNo", PlayerPrefsX.GetBool("DataCollectionAllowed") }
        }
);

    }

    private void ShowPrivacyPolicyBox()
    {
        GDPRAnimation.clip = showPrivacyPolicyClip;
        GDPRAnimation.Play();
    }
}
