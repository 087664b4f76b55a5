/*
 * Runs the settings panel. Before the panel appears, button visibility is refreshed from the
 * social sign-in state and from stored PlayerPrefs keys, and the data-collection checkmarks are
 * matched to the saved choice. Hiding plays the hide clip, turns the panel off after 0.4 seconds,
 * then tells the UIDirector the main menu is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

	public UIDirector uiDirector;
	public GameObject settingsParent;
	public Animation settingsAnimation;
	public AnimationClip showSettings, hideSettings;

	public GameObject restorePurchasesButton, googlePlayServicesButton, googlePlayServicesLogOutButton, noAdsButton;
	public GameObject GDPRCheckmarkYes, GDPRCheckmarkNo;

	private bool isAnimating;

	public void CheckButtonsToDisableAndEnable()
	{
		// This is only for iOS
		restorePurchasesButton.SetActive(false);

		if (!Social.localUser.authenticated)
		{
			googlePlayServicesButton.SetActive(true);
			googlePlayServicesLogOutButton.SetActive(false);
		}else
		{
			googlePlayServicesButton.SetActive(false);
			googlePlayServicesLogOutButton.SetActive(true);
		}

		// This only hides the button; nothing in this class shows it again.
		if (PlayerPrefs.HasKey("NoAds"))
		{
			noAdsButton.SetActive(false);
		}

		// With no stored choice, neither checkmark changes. Otherwise the stored value is written
		// back and its checkmark is shown.
		if (PlayerPrefs.HasKey("DataCollectionAllowed"))
		{
			if (PlayerPrefsX.GetBool("DataCollectionAllowed"))
			{
				GDPRAdsYes();
			}else if(!PlayerPrefsX.GetBool("DataCollectionAllowed"))
				GDPRAdsNo();
		}
	}

	public void ShowSettingsMenu()
	{
		CheckButtonsToDisableAndEnable();

		settingsParent.SetActive(true);
		settingsAnimation.clip = showSettings;
		settingsAnimation.Play();
	}

	public void HideSettingsMenu()
	{
		// Set before the coroutine starts, so HideSettingsButton ignores presses until
		// HideSettings clears it; this method does not check the flag itself.
		isAnimating = true;
		settingsAnimation.clip = hideSettings;
		settingsAnimation.Play();
		StartCoroutine(HideSettings());
	}

	public void HideSettingsButton()
	{
		if (!isAnimating)
		{
			HideSettingsMenu();
		}
	}

	IEnumerator HideSettings()
	{
		yield return new WaitForSeconds(0.40f);
		settingsParent.SetActive(false);
		isAnimating = false;
		uiDirector.menuSituation = UIDirector.MenuSituations.MainMenu;
	}

	public void FacebookButton()
	{
		Application.OpenURL("https://www.facebook.com/ObvolioGames/");
	}

	/// <summary>
	/// Swaps the sign-in buttons the same way CheckButtonsToDisableAndEnable does for a signed-in
	/// user.
	/// </summary>
	public void HideGooglePlayServicesButton()
	{
		googlePlayServicesButton.SetActive(false);
        googlePlayServicesLogOutButton.SetActive(true);
	}

	public void NoAdsPurchased()
	{
		noAdsButton.SetActive(false);
	}

    public void GDPRAdsYes()
    {
		PlayerPrefsX.SetBool("DataCollectionAllowed", true);
		GDPRCheckmarkYes.SetActive(true);
        GDPRCheckmarkNo.SetActive(false);
    }

	public void GDPRAdsNo()
    {
		PlayerPrefsX.SetBool("DataCollectionAllowed", false);
		GDPRCheckmarkYes.SetActive(false);
        GDPRCheckmarkNo.SetActive(true);
    }

}
