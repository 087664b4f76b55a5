/*
 * Opens a Facebook or Instagram page, choosing between a web link and an app link by platform. The
 * Windows editor gets the web link. On iPhone the installed flag is fixed at false, so the web
 * link opens there too. Every other platform asks PackageAppCheck whether the Android app package
 * is present and opens the app link if it is, otherwise the web link.
 */
using UnityEngine;

public class FacebookInstagram : MonoBehaviour {

	
	
	public void OpenFacebook()
    {
        string fbUrl = "https://www.facebook.com/1000000000000001";
        string fbNativeAppUrl = "fb://profile/1000000000000001";
        // The Facebook app link differs by platform: the profile form goes to iPhone and the page
        // form to all the rest.
        string fbNativeAppUrl2 = "fb://page/1000000000000001";

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Application.OpenURL(fbUrl);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OpenFacebookIOS(fbUrl, fbNativeAppUrl);
        }
        else
        {
            OpenFacebookAndroid(fbUrl, fbNativeAppUrl2);
        }
    }

    public void OpenInstagram()
    {
        string instaUrl = "https://www.instagram.com/samplestudio/";
        string instaNativeAppUrl = "instagram://user?username=SAMPLESTUDIO";
        // Both Instagram app links are identical, so iPhone and Android would open the same app
        // route.
        string instaNativeAppUrl2 = "instagram://user?username=SAMPLESTUDIO";
        

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Application.OpenURL(instaUrl);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OpenInstagramIOS(instaUrl, instaNativeAppUrl);
        }
        else
        {
            OpenInstagramAndroid(instaUrl, instaNativeAppUrl2);
        }
    }

    private void OpenFacebookIOS(string url, string fburl)
    {
        bool fbInstalled = false;
        if (fbInstalled)
        {
            Application.OpenURL(fburl);
        }
        else
        {
            Application.OpenURL(url);
        }
    }

    private void OpenFacebookAndroid(string url, string fburl)
    {
        // This branch serves every platform except the Windows editor and iPhone, including the
        // macOS editor.
        if(PackageAppCheck.CheckPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL(fburl); // this will open fb application
        }
        else
        {
            Application.OpenURL(url); // open with default browser
        }
    }


    private void OpenInstagramIOS(string url, string instaUrl)
    {
        bool instaInstalled = false;
        if (instaInstalled)
        {
            Application.OpenURL(instaUrl);
        }
        else
        {
            Application.OpenURL(url);
        }
    }

    private void OpenInstagramAndroid(string url, string instaUrl)
    {
        if (PackageAppCheck.CheckPackageAppIsPresent("com.instagram.android"))
        {
            Application.OpenURL(instaUrl); // this will open instagram application
        }
        else
        {
            Application.OpenURL(url); // open with default browser
        }
    }

}
