using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts ads with the stored consent and shows the skippable video at game over or reset and the
/// rewarded video for a theme unlock.
/// </summary>
public class AdsDirector : MonoBehaviour {

    public MainDirector mainDirector;
    public ThemesDirector themesDirector;

    public string gameId = "YOUR_GAME_ID";

    private const string skippableVideoPlacementId = "video";
    private const string rewardedVideoPlacementId = "rewardedVideo";

    private bool adsDisabled;

    private void Start()
    {
        // Without a stored consent choice, ads wait until the GDPR popup is accepted.
        if (PlayerPrefs.HasKey("DataCollectionAllowed"))
        {
            InitializeAds();
        }
    }

    /// <summary>
    /// The consent is passed on before initializing, so the ads start with the stored choice.
    /// </summary>
    public void InitializeAds()
    {
        MetaData gdprMetaData = new MetaData("gdpr");
        gdprMetaData.Set("consent", PlayerPrefsX.GetBool("DataCollectionAllowed") ? "true" : "false");
        Advertisement.SetMetaData(gdprMetaData);

        Advertisement.Initialize(gameId);
    }

    /// <summary>
    /// The game goes on whatever the result; with ads disabled it goes on at once.
    /// </summary>
    public void ShowSkippableVideoAtGameOverOrReset()
    {
        if (adsDisabled)
        {
            mainDirector.SkippableAdShowedOrSkippedOrErrored();
            return;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleSkippableVideoResult;
        Advertisement.Show(skippableVideoPlacementId, options);
    }

    /// <summary>
    /// The theme unlocks only when the video was watched to the end.
    /// </summary>
    public void ShowRewardedVideoAtThemeUnlock()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleRewardedVideoResult;
        Advertisement.Show(rewardedVideoPlacementId, options);
    }

    public void DisableCurrentAds()
    {
        adsDisabled = true;
    }

    private void HandleSkippableVideoResult(ShowResult result)
    {
        mainDirector.SkippableAdShowedOrSkippedOrErrored();
    }

    private void HandleRewardedVideoResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            themesDirector.RewardedAdSuccessful();
        }
    }
}
