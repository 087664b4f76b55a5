/*
 * Drives the game's screen flow by switching among the menu, in-game and game-over canvases,
 * playing their show and hide clips and moving the camera through CameraDirector. Transitions run
 * as coroutines with fixed WaitForSeconds delays; most of them register with MainDirector through
 * AddCoroutine and release the handle with RemoveCoroutine at their end. Input is gated twice:
 * DisableCanvasInput turns off the GraphicRaycaster and sets buttonsDisabled, and a transition
 * turns both back on once its animations finish. menuSituation records which screen is active, and
 * Update uses it to send the Escape key to the matching open or close action.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDirector : MonoBehaviour
{
    public MainDirector mainDirector;
    public SocialDirector socialDirector;
    public CameraDirector cameraDirector;
    public BlocksDirector blocksDirector;
    public BoardDirector boardDirector;
    public NotificationDirector notificationDirector;
    public CongratulationEffect congratulationEffect;

    public GameObject mainCanvasMenu;
    public GameObject mainCanvasGame;
    public GameObject mainCanvasGameOver;
    public GraphicRaycaster graphicRaycaster;

    public SettingsMenu settingsMenu;
    public PauseMenu pauseMenu;

    //black dimmer
    public AnimationClip dimInClip, dimOutClip;
    /// <summary>
    /// dimAnimation plays the dim clips during transitions; blackDimAnimation is played only in
    /// StartUI.
    /// </summary>
    public Animation dimAnimation, blackDimAnimation;

    //canvas Menu
    public AnimationClip showCanvasMenuClip, hideCanvasMenuClip;
    public Animation canvasMenuAnimation;

    //canvas Game
    public AnimationClip showCanvasGameClip, hideCanvasGameClip;
    public Animation canvasGameAnimation;

    //canvas GameOver screen.
    public AnimationClip showGameOverCanvasClip;
    public AnimationClip hideGameOverCanvasGameClip;
    public Animation canvasGameOverAnimation;

    //texts.
    public TMP_Text highScoreText, currentScoreText, crownsText, crownsTextInGame, gameOverScoreText;
    public Animation scoreAddAnimation, crownsAddAnimation;

    public TMP_Text gameOverComplimentText;
    /// <summary>
    /// ShowGameOverUIRoutine indexes this array from 0 to 13, so it needs at least 14 entries.
    /// </summary>
    public string[] gameOverTexts;

    public AudioSource buttonAudioSource;

    public GameObject leaderboardSymbolAndroid;
    public GameObject leaderboardSymboliOS;

    /// <summary>
    /// Set by each transition and button handler; Update reads it to decide what Escape does.
    /// </summary>
    public MenuSituations menuSituation;

    public QuitPrompt quitPrompt;
    public GDPRData gdprData;

    public Animation whiteFlashAnimation;

    public RawImage rawScreenShotImage;

    /// <summary>
    /// Second input gate next to the raycaster; Escape is ignored while it is true.
    /// </summary>
    private bool buttonsDisabled;

    public CanvasScaler canvasScaler;
    public GameObject pauseButton;

    void Start()
    {
        // Height over width above 1.8 counts as a tall phone. A 1080x2340 screen gives about 2.17,
        // so all three canvases are inset 60 units from the bottom and 70 from the top.
        if((float)Screen.height/Screen.width > 1.8f)
        {
            print("Screen is long phone");

            mainCanvasMenu.GetComponent<RectTransform>().offsetMin = new Vector2(0, 60);
            mainCanvasMenu.GetComponent<RectTransform>().offsetMax = new Vector2(0, -70);

            mainCanvasGame.GetComponent<RectTransform>().offsetMin = new Vector2(0, 60);
            mainCanvasGame.GetComponent<RectTransform>().offsetMax = new Vector2(0, -70);

            mainCanvasGameOver.GetComponent<RectTransform>().offsetMin = new Vector2(0, 60);
            mainCanvasGameOver.GetComponent<RectTransform>().offsetMax = new Vector2(0, -70);
        }
        else if((float)Screen.height/Screen.width < 1.4f)
        {
            mainCanvasMenu.GetComponent<RectTransform>().offsetMin = new Vector2(0, 60);
            mainCanvasMenu.GetComponent<RectTransform>().offsetMax = new Vector2(0, -70);

            mainCanvasGame.GetComponent<RectTransform>().offsetMin = new Vector2(0, 60);
            mainCanvasGame.GetComponent<RectTransform>().offsetMax = new Vector2(0, -70);

            mainCanvasGameOver.GetComponent<RectTransform>().offsetMin = new Vector2(0, 60);
            mainCanvasGameOver.GetComponent<RectTransform>().offsetMax = new Vector2(0, -70);

            print("Screen is tabled");
            canvasScaler.matchWidthOrHeight = 0.0f;
        }

        transform.position = new Vector3(0, 0, 0);

        leaderboardSymbolAndroid.SetActive(true);
        leaderboardSymboliOS.SetActive(false);

        menuSituation = MenuSituations.MainMenu;

        EnableButtons();
    }

    void Update()
    {
        //back button.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape acts only when both input gates are open, so it does nothing during a
            // transition. The GDPRPopup and None states match no branch, so Escape is ignored
            // there too.
            if(graphicRaycaster.enabled && !GetButtonsDisabled())
            {
                if(menuSituation == MenuSituations.MainMenu)
                {
                    quitPrompt.ShowQuitPrompt();
                }
                else if(menuSituation == MenuSituations.QuitPrompt)
                {
                    quitPrompt.HideQuitPromptFromButton();
                }
                else if(menuSituation == MenuSituations.SettingsMenu)
                {
                    settingsMenu.HideSettingsMenu();
                }
                else if(menuSituation == MenuSituations.InGame)
                {
                    pauseMenu.ShowPauseMenuButton();
                }
                else if(menuSituation == MenuSituations.PauseMenu)
                {
                    pauseMenu.HidePauseButton();
                }
                else if(menuSituation == MenuSituations.GameOver)
                {
                    ButtonReturnToHomeFromGameOver();
                }
            }
        }
    }

    public void EnableCanvasInput()
    {
        graphicRaycaster.enabled = true;
        EnableButtons();
    }
    public void DisableCanvasInput()
    {
        graphicRaycaster.enabled = false;
        DisableButtons();
    }

    /// <summary>
    /// Opening sequence: input stays off while the camera moves to the menu. DimIn(false) skips its
    /// own dim clip because blackDimAnimation already plays one, and DimIn turns input back on.
    /// </summary>
    public void StartUI()
    {
        DisableCanvasInput();

        blackDimAnimation.clip = dimOutClip;
        blackDimAnimation.Play();

        StartCoroutine(DimIn(false));

        cameraDirector.MoveToMenu(true);
    }

    /// <summary>
    /// Skips every transition: no delays, no canvas clips, no input gating, and nothing is
    /// registered with MainDirector.
    /// </summary>
    public void StartGameInstantly()
    {
        cameraDirector.MoveToGame(true);
        mainDirector.StartGame();
        HideMenuUI();
        ShowGameUI();

        boardDirector.ShowBoard();
    }

    public void StartGameFromButton()
    {
        DisableCanvasInput();

        cameraDirector.MoveToGame(false);
        StartCoroutine(StartGameFromButtonRoutine());
    }

    void HideMenuUI()
    {
        mainCanvasMenu.SetActive(false);
    }

    void ShowGameUI()
    {
        mainCanvasGame.SetActive(true); 
    }

    /// <summary>
    /// Input stays off until ReturnToMainMenuFromPauseMenu finishes about 0.7 seconds later.
    /// </summary>
    public void ButtonReturnToHomeFromPauseMenu()
    {
        DisableCanvasInput();
        cameraDirector.MoveToMenu(false);

        StartCoroutine(ReturnToMainMenuFromPauseMenu());
    }

    IEnumerator ReturnToMainMenuFromPauseMenu()
    {
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.DimIn);

        blocksDirector.HideAllBlocks();
        boardDirector.HideBoard();

        canvasGameAnimation.clip = hideCanvasGameClip;
        canvasGameAnimation.Play();

        // The game canvas is deactivated only after its hide clip has had time to play.
        yield return new WaitForSeconds(0.2f);

        mainCanvasGame.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        mainCanvasMenu.SetActive(true);

        canvasMenuAnimation.clip = showCanvasMenuClip;
        canvasMenuAnimation.Play();

        yield return new WaitForSeconds(0.3f);

        menuSituation = MenuSituations.MainMenu;
        EnableCanvasInput();

        mainDirector.RemoveCoroutine(coroutine);
    }

    /// <summary>
    /// Registers under DimOut while it runs. menuSituation is None throughout, so Escape has no
    /// target until the routine ends.
    /// </summary>
    IEnumerator StartGameFromButtonRoutine()
    {
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.DimOut);

        menuSituation = MenuSituations.None;

        mainDirector.OnStartGamePressed();

        boardDirector.ShowBoard();
        blocksDirector.ShowAllBlocks();

        canvasMenuAnimation.clip = hideCanvasMenuClip;
        canvasMenuAnimation.Play();

        // The two waits add up to 0.4 seconds of menu hide animation before the game starts.
        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(0.3f);

        mainDirector.StartGame();

        HideMenuUI();

        yield return new WaitForSeconds(0.2f);

        // Players who have finished the tutorial get input and the InGame state at once.
        if(PlayerPrefs.HasKey("HasFinishedTutorial"))
        {
            ShowGameUI();

            canvasGameAnimation.clip = showCanvasGameClip;
            canvasGameAnimation.Play();

            EnableCanvasInput();
            menuSituation = MenuSituations.InGame;
        }
        else
        {
            // Without the tutorial key, the pause button is hidden and input stays disabled.
            // TutorialFinished later shows the button, turns input on and sets InGame.
            ShowGameUI();

            canvasGameAnimation.clip = showCanvasGameClip;
            canvasGameAnimation.Play();

            HidePauseButton();
        }
        mainDirector.RemoveCoroutine(coroutine);
        // Runs after the coroutine handle is released, in both tutorial branches.
        blocksDirector.EnqueueCheckConnections();
    }

    void HidePauseButton()
    {
        pauseButton.SetActive(false);
    }

    void ShowPauseButton()
    {
        pauseButton.SetActive(true);
    }

    /// <summary>
    /// Shows the main menu after a short delay. returningHome picks whether dimAnimation plays the
    /// dim-in clip, which StartUI does not need.
    /// </summary>
    IEnumerator DimIn(bool returningHome)
    {
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.DimIn);

        if(returningHome)
        {
            dimAnimation.clip = dimInClip;
            dimAnimation.Play();
        }

        yield return new WaitForSeconds(0.3f);

        mainCanvasMenu.SetActive(true);
        canvasMenuAnimation.clip = showCanvasMenuClip;
        canvasMenuAnimation.Play();

        yield return new WaitForSeconds(0.5f);

        //Check if GDPR consent should pop up!
        if(!PlayerPrefs.HasKey("DataCollectionAllowed"))
        {
            menuSituation = MenuSituations.GDPRPopup;
            gdprData.InitializeGDPRPopup();
        }

        EnableCanvasInput();

        mainDirector.RemoveCoroutine(coroutine);
    }

    public void ExitGDPRPopup()
    {
        menuSituation = MenuSituations.MainMenu;
    }

    /// <summary>
    /// Same timing pattern as StartGameFromButtonRoutine, but it also dims the screen and shows the
    /// game canvas after a further 0.7 seconds.
    /// </summary>
    IEnumerator DimOut()
    {
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.DimOut);

        dimAnimation.clip = dimOutClip;
        dimAnimation.Play();

        canvasMenuAnimation.clip = hideCanvasMenuClip;
        canvasMenuAnimation.Play();

        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(0.2f);

        mainDirector.StartGame();

        HideMenuUI();

        yield return new WaitForSeconds(0.7f);

        ShowGameUI();

        canvasGameAnimation.clip = showCanvasGameClip;
        canvasGameAnimation.Play();

        mainDirector.RemoveCoroutine(coroutine);
    }

    public void SetHighScore(int m_highScore)
    {
        highScoreText.text = m_highScore.ToString();
    }

    /// <summary>
    /// Writes the total to both the menu label and the in-game label; isSilent skips only the pop
    /// animation.
    /// </summary>
    public void SetCrowns(int m_crowns, bool isSilent)
    {
        crownsText.text = m_crowns.ToString();
        crownsTextInGame.text = m_crowns.ToString();

        if(!isSilent)
        {
            //Play crown animation.
            crownsAddAnimation.Play();
        }
    }

    public void SetCurrentScore(int m_currentScore)
    {
        currentScoreText.text = m_currentScore.ToString();
        scoreAddAnimation.Play();
    }

    /// <summary>
    /// Updates the label without playing scoreAddAnimation.
    /// </summary>
    public void SetCurrentScoreSilent(int m_currentScore)
    {
        currentScoreText.text = m_currentScore.ToString();
    }

    public void ButtonLeaderBoard()
    {
        socialDirector.ShowLeaderboardUI();
    }

    public void SignInButton()
    {
        socialDirector.SignInGooglePlay();
    }

    public void SignOutButton()
    {
        socialDirector.SignOutGooglePlay();
    }

    public void ButtonSettings()
    {
        menuSituation = MenuSituations.SettingsMenu;
        settingsMenu.ShowSettingsMenu();
    }

    public void ButtonPlay()
    {
        StartGameFromButton();
    }

    void ShowGameOverUI(int m_currentScore)
    {
    }

    /// <summary>
    /// Input stays off until ShowGameOverUIRoutine turns it back on at its end, about 2.3 seconds
    /// later.
    /// </summary>
    public void GameOver(int m_currentScore)
    {
        DisableCanvasInput();
        menuSituation = MenuSituations.GameOver;
        StartCoroutine(ShowGameOverUIRoutine(m_currentScore));
    }

    /// <summary>
    /// This routine is not registered with MainDirector. It picks a compliment by score band, hides
    /// the game canvas, then shows the game-over canvas.
    /// </summary>
    IEnumerator ShowGameOverUIRoutine(int m_currentScore)
    {
        // Default text, which stays in place for negative scores.
        gameOverComplimentText.text = gameOverTexts[0];
        
        // Bands are [0,5), [5,100), [100,500), [500,1000), then steps of 1000 up to 10000, and any
        // score of 10000 or more uses entry 13. A score of 750 falls in [500,1000) and shows entry
        // 3; a score of 4200 shows entry 7.
        if(m_currentScore < 5)
        {
            gameOverComplimentText.text = gameOverTexts[0];
        }
        else if(m_currentScore >= 5 && m_currentScore < 100)
        {
            gameOverComplimentText.text = gameOverTexts[1];
        }
        else if(m_currentScore >= 100 && m_currentScore < 500)
        {
            gameOverComplimentText.text = gameOverTexts[2];
        }
        else if(m_currentScore >= 500 && m_currentScore < 1000)
        {
            gameOverComplimentText.text = gameOverTexts[3];
        }
        else if(m_currentScore >= 1000 && m_currentScore < 2000)
        {
            gameOverComplimentText.text = gameOverTexts[4];
        }
        else if(m_currentScore >= 2000 && m_currentScore < 3000)
        {
            gameOverComplimentText.text = gameOverTexts[5];
        }
        else if(m_currentScore >= 3000 && m_currentScore < 4000)
        {
            gameOverComplimentText.text = gameOverTexts[6];
        }
        else if(m_currentScore >= 4000 && m_currentScore < 5000)
        {
            gameOverComplimentText.text = gameOverTexts[7];
        }
        else if(m_currentScore >= 5000 && m_currentScore < 6000)
        {
            gameOverComplimentText.text = gameOverTexts[8];
        }
        else if(m_currentScore >= 6000 && m_currentScore < 7000)
        {
            gameOverComplimentText.text = gameOverTexts[9];
        }
        else if(m_currentScore >= 7000 && m_currentScore < 8000)
        {
            gameOverComplimentText.text = gameOverTexts[10];
        }
        else if(m_currentScore >= 8000 && m_currentScore < 9000)
        {
            gameOverComplimentText.text = gameOverTexts[11];
        }
        else if(m_currentScore >= 9000 && m_currentScore < 10000)
        {
            gameOverComplimentText.text = gameOverTexts[12];
        }
        else if(m_currentScore >= 10000)
        {
            gameOverComplimentText.text = gameOverTexts[13];
        }

        
        notificationDirector.ShowGameOverNotification();

        yield return new WaitForSeconds(0.3f);

        canvasGameAnimation.clip = hideCanvasGameClip;
        canvasGameAnimation.Play();

        yield return new WaitForSeconds(1.0f);

        // Scores of 11 or more start the congratulation effect, just before the game-over canvas
        // appears.
        if(m_currentScore > 10)
        {
            congratulationEffect.InitializeCongratulationEffects();
        }

        mainCanvasGameOver.SetActive(true);
        canvasGameOverAnimation.clip = showGameOverCanvasClip;
        canvasGameOverAnimation.Play();

        gameOverScoreText.text = m_currentScore.ToString();

        yield return new WaitForSeconds(1.0f);

        EnableCanvasInput();
        EnableButtons();
    }

    /// <summary>
    /// Leaves game over for the menu. The board is reset only after the game-over canvas is
    /// deactivated, and DimIn(true) then dims, shows the menu and turns input back on.
    /// </summary>
    IEnumerator HideGameOverRoutine()
    {
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.DimOut);

        boardDirector.HideBoard();

        canvasGameOverAnimation.clip = hideGameOverCanvasGameClip;
        canvasGameOverAnimation.Play();

        cameraDirector.MoveToMenu(false);

        yield return new WaitForSeconds(0.3f);

        mainCanvasGameOver.SetActive(false);

        mainDirector.ResetBoard();

        StartCoroutine(DimIn(true));

        mainDirector.RemoveCoroutine(coroutine);
    }

    public void PlayButtonAudio()
    {
        buttonAudioSource.Play();
    }

    /// <summary>
    /// Restarts straight from game over without input gating or delays. The game canvas is shown
    /// again and the state returns to InGame.
    /// </summary>
    public void ButtonResetGameFromGameOver()
    {
        mainCanvasGameOver.SetActive(false);
        mainDirector.ResetGame();
        menuSituation = MenuSituations.InGame;

        canvasGameAnimation.clip = showCanvasGameClip;
        canvasGameAnimation.Play();

        mainCanvasGame.SetActive(true);
    }

    /// <summary>
    /// The game is reset without starting, and menuSituation is set to MainMenu at once, while
    /// HideGameOverRoutine is still animating.
    /// </summary>
    public void ButtonReturnToHomeFromGameOver()
    {
        DisableCanvasInput();
        mainDirector.ResetGameWithNoStart();
        menuSituation = MenuSituations.MainMenu;
        StartCoroutine(HideGameOverRoutine());
    }

    /// <summary>
    /// Ends the tutorial-only state left by StartGameFromButtonRoutine by showing the pause button,
    /// turning input on and setting InGame.
    /// </summary>
    public void TutorialFinished()
    {
        ShowGameUI();

        canvasGameAnimation.clip = showCanvasGameClip;
        canvasGameAnimation.Play();

        ShowPauseButton();

        EnableCanvasInput();
        menuSituation = MenuSituations.InGame;
    }

    public void WhiteFlash()
    {
        whiteFlashAnimation.Play();
    }

    /// <summary>
    /// Replaces the game-over image with a PNG or JPG read from disk; nothing changes if the file
    /// does not exist.
    /// </summary>
    public void LoadGameOverScreenshot(string m_filePath)
    {
        if(File.Exists(m_filePath))
        {
            var bytes = File.ReadAllBytes(m_filePath);
            // The 2x2 size is only a starting size; LoadImage resizes the texture to fit the
            // decoded image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);

            // Textures are not freed by garbage collection, so the previous one is destroyed
            // before it is replaced.
            Destroy(rawScreenShotImage.texture);
            rawScreenShotImage.texture = texture;
        }
    }

    public void DisableButtons()
    {
        buttonsDisabled = true;
    }

    public void EnableButtons()
    {
        buttonsDisabled = false;
    }

    public bool GetButtonsDisabled()
    {
        return buttonsDisabled;
    }

    public void HidePauseMenuInstantly()
    {
        pauseMenu.HidePauseMenuInstantly();
    }

    /// <summary>
    /// Screen states used by Update to route Escape; GDPRPopup and None have no Escape action.
    /// </summary>
    public enum MenuSituations
    {
        None,
        GDPRPopup,
        MainMenu,
        SettingsMenu,
        InGame,
        PauseMenu,
        QuitPrompt,
        GameOver
    }
}
