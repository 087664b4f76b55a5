/*
 * Captures the screen to a PNG in the temporary cache and shares it through NativeShare, with a
 * store link for the running platform. Screenshot must come before Share, because only the capture
 * routine sets filePath, and Share does nothing while that file is missing. After each capture,
 * the UI director loads the image and the main director is told the capture is done.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class SocialShare : MonoBehaviour
{
    public MainDirector mainDirector;

    public UIDirector uiDirector;

    private string filePath;

    private string androidUrl = "https://play.google.com/store/apps/details?id=com.obvolio.sliderpuzzle";

    private string iosUrl = "https://itunes.apple.com/us/app/mergs/id1387102000?ls=1&mt=8";

    private void Start()
    {
        print(Application.temporaryCachePath);
    }

    public void Screenshot()
    {
        StartCoroutine(TakeScreenshotRoutine());
    }
    
    public void Share()
    {
        StartCoroutine(ShareRoutine());
    }

    IEnumerator TakeScreenshotRoutine()
    {
        // The routine waits 0.4 s, then until the end of the frame, so that ReadPixels reads a
        // fully rendered frame.
        yield return new WaitForSeconds(0.4f);

        yield return new WaitForEndOfFrame();

        // A full-screen RGB24 texture without mipmaps is used; Apply commits the pixels read
        // before encoding.
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();

        // The file name is fixed, so each capture overwrites the previous one.
        this.filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(this.filePath, screenshot.EncodeToPNG());

        // To avoid memory leaks
        Destroy(screenshot);

        this.uiDirector.LoadGameOverScreenshot(this.filePath);
        
        mainDirector.GameOverScreenShotDone();
    }

    IEnumerator ShareRoutine()
    {
        yield return new WaitForEndOfFrame();

        if (File.Exists(filePath))
        {
            // iPhone builds get the iOS link, and every other platform gets the Android link.
            string url = Application.platform == RuntimePlatform.IPhonePlayer ? iosUrl : androidUrl;

            new NativeShare().AddFile(filePath).SetSubject("Mergs!").SetText("Can you beat my score in Mergs? " + url).Share();
        }
    }

}
