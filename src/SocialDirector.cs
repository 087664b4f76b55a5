/*
 * Sets up Google Play Games as the active social platform and signs the player in automatically
 * unless a stored choice says not to. That choice is a string in PlayerPrefs under
 * "AuthenticationChoise". Start reads it, and the sign-in and sign-out paths write it, so a failed
 * sign-in or a sign-out stops later automatic attempts until SignInGooglePlay succeeds. Score
 * reporting and the leaderboard UI return early when no one is signed in. Sign-in and sign-out
 * also refresh the buttons on the settings menu.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialDirector : MonoBehaviour
{
    public SettingsMenu settingsMenu;

    public string[] achievementStringIOS;

    public string[] achievementStringAndroid;

    private void Start()
    {
        // A default client configuration is built, initialized and activated before any Social
        // call, so that the Social.localUser and Social.Report* calls below go through Play Games.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        if (!Social.localUser.authenticated)
        {
            // Only a stored "false" skips the automatic attempt; a missing key or "true" both lead
            // to Authenticate.
            if (PlayerPrefs.HasKey("AuthenticationChoise"))
            {
                if (PlayerPrefs.GetString("AuthenticationChoise") == "false")
                    return;
            }

            // The callback runs later, once the platform answers, and records the outcome so the
            // next launch's Start can decide whether to try again.
            Social.localUser.Authenticate(success => {
                if (success)
                {
                    Debug.Log("Authentication successful");
                    PlayerPrefs.SetString("AuthenticationChoise", "true");
                }
                else
                {
                    Debug.Log("Authentication failed");
                    PlayerPrefs.SetString("AuthenticationChoise", "false");
                }
            });
        }
    }
    
    public void ReportHighscore(long score)
    {
        // When the player is not signed in, the score is dropped silently and no callback runs.
        if (!Social.localUser.authenticated)
        {
            return;
        }
        
        string leaderboardId = "YOUR_LEADERBOARD_ID";

        Social.ReportScore(score, leaderboardId, success =>
        {
            if (success)
            {
                Debug.Log("Reported leaderboard: " + leaderboardId);
            }
            else
            {
                Debug.Log("Failed to report leaderboard: " + leaderboardId);
            }
        });
    }
    
    public void ReportAchievement(int index)
    {
        // The index selects from the Android id array; 100 means full progress. There is no
        // sign-in check here, and the outcome is only printed.
        string achievementString = achievementStringAndroid[index];

        Social.ReportProgress(achievementString, 100.0f, (bool success) => {
            // handle success or failure
            if (success)
            {
                print("successfully reported achievement");
            }
            else
            {
                print("failed to reported achievement");
            }
        });
    }
    
    public void ShowLeaderboardUI()
    {
    	// The Play Games leaderboard UI opens only for a signed-in player.
    	if (!Social.localUser.authenticated)
	    {
			return;
		}
        
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    public void SignInGooglePlay()
    {
        if (Social.localUser.authenticated)
        {
            return;
        }

        Social.localUser.Authenticate(success => {
            if (success)
            {
                Debug.Log("Authentication successful");
                // The stored choice is overwritten only when the key already exists. After a
                // first-ever success with no key, it stays absent, which Start treats like "true".
                if (PlayerPrefs.HasKey("AuthenticationChoise"))
                {
                    PlayerPrefs.SetString("AuthenticationChoise", "true");
                }

                // Once signed in, the settings menu hides its sign-in button and re-evaluates
                // which buttons are enabled.
                settingsMenu.HideGooglePlayServicesButton();
                
                settingsMenu.CheckButtonsToDisableAndEnable();
            }
            else
            {
                Debug.Log("Authentication failed");
                PlayerPrefs.SetString("AuthenticationChoise", "false");
            }
        });
    }

    public void SignOutGooglePlay()
    {
        PlayGamesPlatform.Instance.SignOut();
        // Storing "false" keeps Start from signing the player back in on the next launch.
        PlayerPrefs.SetString("AuthenticationChoise", "false");

        settingsMenu.CheckButtonsToDisableAndEnable();
    }
    
    public void ShareScoreToSocialButton()
    {
    }
    
}
