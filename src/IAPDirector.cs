/*
 * When the no-ads purchase completes, disables the current ads and saves a "NoAds" flag in
 * PlayerPrefs.
 */
using UnityEngine;

public class IAPDirector : MonoBehaviour {


    public AdsDirector adsDirector;
	
    public void NoAdsPurchaseCompleted()
    {
        print("successfully purchased no ads");
        adsDirector.DisableCurrentAds();

        PlayerPrefs.SetString("NoAds", "purchased");
    }
}
