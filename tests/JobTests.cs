// One test per job of JOBS.md, played the way a player plays it: the host's commands on Scene01.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Boards are written as five groups of five cells, top row first: a digit is a block's health and
/// a dot is an empty cell. Cell names run a to e from the left and 1 to 5 from the bottom, so the
/// first group is row 5. Several tests read g.Prefs after quitting and start a second Game from it,
/// to check what a fresh start restores.
/// </summary>
public class JobTests
{
    /// <summary>A full board with no three of one health touching.</summary>
    public const string Full = "13524 24135 35241 41352 52413";

    /// <summary>
    /// Returns the first live object of that type in the scene; the tests use it to reach popups
    /// and effects that g.S and g.UI don't hold.
    /// </summary>
    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>Plays a saved full board to the game-over screen; tells whether the congratulation played.</summary>
    public static Game GameOver(int score, out bool congratulated, Action setup = null)
    {
        // The saved score is written before the caller's own setup runs, so a caller can still
        // overwrite it. The full board comes in as the saved board, so pressing Play resumes a
        // board with no empty cell.
        var g = new Game(Full, setup: () =>
        {
            PlayerPrefs.SetInt("currentscore", score);
            setup?.Invoke();
        });
        g.Do("press Play");
        // The result of WaitUntil is asserted with PrintScreen as the message, so a game over that
        // never comes fails with a printout of the screen.
        Assert.True(g.WaitUntil(() => g.S.gameOverCanvas.activeSelf), g.P.PrintScreen());
        // The congratulation is sampled as soon as the game-over canvas is active; its first
        // particle system playing is what counts as congratulated.
        congratulated = Find<CongratulationEffect>().particleSystems[0].isPlaying;
        // The three game-over buttons are waited for on their own, after the canvas is already
        // active.
        Assert.True(g.WaitUntil(() => g.Buttons == "Reset Home Share"), g.P.PrintScreen());
        return g;
    }

    /// <summary>
    /// Each row is a screen size, then the safe-area inset, the scaler matching and the camera size
    /// the start should choose. The 1080×1920 screen gets no inset, while the 1080×2280 and
    /// 1536×2048 screens get 60 at the bottom and 70 at the top. Only the last row sets
    /// matchWidthOrHeight to 0.
    /// </summary>
    [Theory]
    [InlineData(1080, 1920, false, false, 5f)]
    [InlineData(1080, 2280, true, false, 5.7f)]
    [InlineData(1536, 2048, true, true, 5.3333f)]
    public void J01_StartOpensTheMenuWithTheSavedValues(int width, int height, bool inset, bool matchWidth, float cameraSize)
    {
        // The setup stores the prefs the start reads, so the menu must show the saved score, best,
        // crowns and Royal theme.
        using var g = new Game(width: width, height: height, wait: 1, setup: () =>
        {
            PlayerPrefs.SetInt("currentscore", 12);
            PlayerPrefs.SetInt("highscore", 50);
            PlayerPrefs.SetInt("crowns", 4);
            PlayerPrefs.SetString("currenttheme", "Royal");
            PlayerPrefs.SetString("unlockedthemes", JsonHelper.ToJson(new[] { "Classic", "Royal" }));
        });
        Assert.Equal("MenuCanvas", g.Layers);
        Assert.True(g.P.InputOn);
        Assert.Equal(new[] { "12", "50", "4" }, new[] { g.Score, g.UI.highScoreText.text, g.UI.crownsText.text });
        var theme = g.S.themesDirector.GetCurrentTheme();
        Assert.True(theme.Id == "Royal" && theme.unlocked);
        foreach (var canvas in new[] { g.S.menuCanvas, g.S.gameCanvas, g.S.gameOverCanvas })
        {
            var rect = canvas.GetComponent<RectTransform>();
            Assert.Equal(inset ? new Vector2(0, 60) : Vector2.zero, rect.offsetMin);
            Assert.Equal(inset ? new Vector2(0, -70) : Vector2.zero, rect.offsetMax);
        }
        Assert.Equal(matchWidth, g.UI.canvasScaler.matchWidthOrHeight == 0);
        // The third argument is the number of decimal places compared, so 5.3333 matches any size
        // that rounds to 5.333.
        Assert.Equal(cameraSize, g.S.mainCamera.orthographicSize, 3);
    }

    [Fact]
    public void J02_ConsentPopupStoresTheChoiceAndStartsTheAds()
    {
        string prefs;
        // A start with no stored consent opens the GDPR popup and does not start the ads until a
        // choice is accepted.
        using (var g = new Game(consent: false))
        {
            Assert.Equal("GDPRPopup", g.Situation);
            Assert.Equal("Yes No Privacy Accept", g.Buttons);
            Assert.DoesNotContain("[ads] Initialize", g.Log);
            g.Do("press No", "press Privacy");
            var popup = Find<GDPRData>();
            Assert.True(popup.noCheck.activeSelf && !popup.yesCheck.activeSelf);
            Assert.Same(popup.showPrivacyPolicyClip, popup.GDPRAnimation.clip);
            Assert.Contains("[url] https://www.iubenda.com/privacy-policy/", g.Log);
            // Accept stores No as 0 and only then starts the ads. The single log string shows that
            // the consent metadata is set before Initialize.
            g.Do("press Accept", "quit");
            Assert.True(PlayerPrefs.HasKey("DataCollectionAllowed"));
            Assert.Equal(0, PlayerPrefs.GetInt("DataCollectionAllowed"));
            Assert.Contains("[ads] SetMetaData gdpr consent=false\n[ads] Initialize", g.Log);
            Assert.Contains("[analytics] DataCollection YesOrNo=False", g.Log);
            Assert.Equal("MainMenu", g.Situation);
            prefs = g.Prefs;
        }
        // The second start reads the saved prefs. The popup doesn't come back, and the ads start
        // at once with the stored refusal.
        using var again = new Game(prefs: prefs);
        Assert.Equal("MainMenu", again.Situation);
        Assert.Equal("MenuCanvas", again.Layers);
        Assert.Contains("[ads] SetMetaData gdpr consent=false\n[ads] Initialize", again.Log);
    }

    [Fact]
    public void J03_TutorialTeachesTheMovesThenStartsAGame()
    {
        // played: false gives a start whose tutorial isn't finished, so Play opens the tutorial,
        // which hides Pause while it runs.
        using var g = new Game(played: false);
        var t = g.S.tutorial;
        g.Do("press Play", "wait 3");
        Assert.True(t.set1.activeSelf);
        Assert.DoesNotContain("Pause", g.Buttons);
        // Each step is one swipe. a2 right lands as a 2 on d2, and d2 up then scores 9 and leaves
        // a 4 on d4.
        g.Do("swipe a2 right");
        Assert.Equal(2, g.Cell("d2"));
        Assert.True(t.set2.activeSelf);
        g.Do("swipe d2 up");
        Assert.Equal("9", g.Score);
        Assert.Equal(4, g.Cell("d4"));
        // The waits let the tutorial's timed steps pass, and g.Is checks the fourth step's board.
        // Finishing gives 3 crowns, stores HasFinishedTutorial and starts a real game at score 0
        // with three blocks.
        g.Do("wait 8");
        Assert.True(t.set4.activeSelf);
        g.Is("..... .7... ..... 6...7 ...7.");
        g.Do("swipe a2 right");
        Assert.Equal("30", g.Score);
        g.Do("wait 14");
        Assert.Equal("3", g.UI.crownsText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("HasFinishedTutorial"));
        Assert.Equal(("InGame", "0", 3), (g.Situation, g.Score, g.Blocks));
        Assert.Equal("Pause Rocket", g.Buttons);
    }

    [Fact]
    public void J04_ASwipeSlidesTheBlockAndANewOneTakesItsPlace()
    {
        // Play on a start with no saved board deals three blocks of health 1 to 6 on random cells,
        // so the test works out its swipe from whatever board it gets.
        using var g = new Game();
        g.Do("press Play");
        var board = g.P.Board();
        var cells = (from r in Enumerable.Range(0, 5) from c in Enumerable.Range(0, 5) where board[r, c] > 0 select (r, c)).ToList();
        Assert.Equal(3, cells.Count);
        Assert.All(cells, x => Assert.InRange(board[x.r, x.c], 1, 6));

        // The longest slide on the board, then another block that could move too.
        var dirs = new[] { ("up", 0f, -1, 0), ("left", 90f, 0, -1), ("down", 180f, 1, 0), ("right", 270f, 0, 1) };
        // Each dirs entry is a name, a drag angle counted counterclockwise from up, a row step and
        // a column step. Reach counts the empty cells a block would cross before the edge or a
        // block stops it; from a1 (row index 4, column 0) going right over an empty row it gives
        // 4.
        int Reach(int r, int c, int dr, int dc)
        {
            int n = 0;
            while (r + dr * (n + 1) is >= 0 and < 5 && c + dc * (n + 1) is >= 0 and < 5 && board[r + dr * (n + 1), c + dc * (n + 1)] == 0) n++;
            return n;
        }
        // Turns indices into a cell name. Row index 0 is row 5, so (4, 0) is a1.
        string Name(int r, int c) => "" + (char)('a' + c) + (5 - r);
        // Of every block and direction, the move that crosses the most empty cells; n ≥ 2 is
        // asserted so the slide spans more than one cell.
        var move = (from x in cells from d in dirs orderby Reach(x.r, x.c, d.Item3, d.Item4) descending select (x, d)).First();
        var (src, dir) = (move.x, move.d);
        int n = Reach(src.r, src.c, dir.Item3, dir.Item4);
        Assert.True(n >= 2);
        string start = Name(src.r, src.c), end = Name(src.r + dir.Item3 * n, src.c + dir.Item4 * n);
        int health = board[src.r, src.c];
        // The moved block is written into its end cell so the second block's reach accounts for
        // it. Its old cell stays filled, because a new block takes its place.
        board[src.r + dir.Item3 * n, src.c + dir.Item4 * n] = health;
        // A second block that could slide too. It checks that a swipe made while the first slide
        // is still animating does nothing.
        var other = (from x in cells where x != src from d in dirs where Reach(x.r, x.c, d.Item3, d.Item4) > 0 select (x, d)).First();

        // wait: false starts the drag without waiting for it to end, so the next swipe arrives
        // while the block is still moving.
        g.Drag(start, dir.Item2, wait: false);
        g.P.Run("swipe " + Name(other.x.r, other.x.c) + " " + other.d.Item1);
        Assert.Contains("AnimateMove", g.Log);
        Assert.Equal(health + 1, g.Cell(end));
        Assert.InRange(g.Cell(start), 1, 6);
        // The second block still holds its health in its own cell, so its swipe was ignored.
        Assert.Equal(board[other.x.r, other.x.c], g.Cell(Name(other.x.r, other.x.c)));
        // The three dealt blocks plus the one spawned where the slide began.
        Assert.Equal(4, g.Blocks);

        // At the edge or against the next block now: "No", and nothing changes.
        string before = g.Grid;
        g.Do("swipe " + end + " " + dir.Item1);
        Assert.Equal(before, g.Grid);
        Assert.Equal(4, g.Blocks);
        // Game.World gives a cell's world position, which picks out the block that stood still.
        var block = g.S.blocksDirector.GetBlocksInGame().First(b => b.Position == Game.World(end));
        Assert.Contains("No", block.BlockObject.GetComponent<Block>().blockAnimator.triggers);
    }

    [Fact]
    public void J05_ThreeOfOneHealthMergeIntoTheMovedBlock()
    {
        // MergesLifetime starts at 4, so this merge makes it 5 and reports achievement_1 at full
        // progress. The 1 on c5 reaches c1 as a 2 and joins a1 and b1, leaving a 3 and a score of
        // 6.
        using var g = new Game("..1.. ..... ..... ..... 22...", setup: () => PlayerPrefs.SetInt("MergesLifetime", 4));
        g.Do("press Play", "swipe c5 down");
        g.Is("..?.. ..... ..... ..... ..3..");
        Assert.Equal("6", g.Score);
        Assert.Equal(5, PlayerPrefs.GetInt("MergesLifetime"));
        Assert.Equal(new[] { ("achievement_1", 100.0) }, Social.ReportedAchievements);
    }

    [Fact]
    public void J06_ScoreFollowsEachMergeAndANewBestIsKept()
    {
        // The first merge, three 2s for 6 points, stays under the saved best of 10, so nothing is
        // reported. The second swipe brings e5's 2 to e1 as a 3 beside d1 and the new 3 on c1,
        // adding 9 points. The total of 15 beats the best, so it is stored and reported.
        using var g = new Game("..1.2 ..... ..... ..... 22.3.", setup: () => PlayerPrefs.SetInt("highscore", 10));
        g.Do("press Play", "swipe c5 down");
        Assert.Equal(("6", "10"), (g.Score, g.UI.highScoreText.text));
        Assert.Empty(Social.ReportedScores);
        g.Do("swipe e5 down");
        Assert.Equal(("15", "15"), (g.Score, g.UI.highScoreText.text));
        Assert.Equal((15, 15), (PlayerPrefs.GetInt("highscore"), PlayerPrefs.GetInt("currentscore")));
        Assert.Equal(new[] { ("YOUR_LEADERBOARD_ID", 15L) }, Social.ReportedScores);
    }

    [Fact]
    public void J07_AFullBoardEndsTheGame()
    {
        // The file is deleted first, so the PNG signature read later proves that this game over
        // wrote it.
        string shot = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.Delete(shot);
        using var g = GameOver(42, out bool congratulated);
        Assert.True(congratulated);
        Assert.Equal("GameOver", g.Situation);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
        // Game over removes the saved board and the run's score, so a later start begins fresh.
        Assert.False(PlayerPrefs.HasKey("blocks") || PlayerPrefs.HasKey("currentscore"));
        Assert.Contains("[analytics] LevelFail", g.Log);
        Assert.Contains("[ads] Show video -> Finished", g.Log);
        // 42 falls in the range of compliment 1, which covers 5 to 99 in the rule tests.
        Assert.Equal(("42", g.UI.gameOverTexts[1]), (g.UI.gameOverScoreText.text, g.UI.gameOverComplimentText.text));
        // The notification line must be one of the director's game-over texts.
        Assert.Contains(g.S.notificationDirector.gameOverText1.text, g.S.notificationDirector.gameOverTexts);
    }

    [Theory]
    [InlineData("Reset")]
    [InlineData("Home")]
    public void J08_AfterGameOverShareThenResetOrHome(string button)
    {
        // After Mark, g.Log holds only what follows, so the share line checked below comes from
        // this press.
        using var g = GameOver(42, out _);
        g.Mark();
        g.Do("press Share");
        // The share line must carry the screenshot path, a subject, and text that ends with the
        // store link.
        Assert.Matches(@"\[share\] file=\S+shared img\.png subject=\S+ text=.+ https://play\.google\.com/store/apps/details\?id=", g.Log);
        g.Do("press " + button);
        Assert.Equal("0", g.Score);
        if (button == "Reset")
        {
            Assert.Equal(("InGame", "GameCanvas"), (g.Situation, g.Layers));
            Assert.InRange(g.Blocks, 2, 3);
            Assert.Contains("[analytics] GameStart", g.Log);

            // The next game over's screenshot takes the place of the first, which is destroyed.
            var first = g.UI.rawScreenShotImage.texture;
            var b = g.P.Board();
            // At gives 0 off the board, so cells at the edge compare with an empty neighbour.
            int At(int r, int c) => r is >= 0 and < 5 && c is >= 0 and < 5 ? b[r, c] : 0;
            foreach (var (r, c) in from r in Enumerable.Range(0, 5) from c in Enumerable.Range(0, 5) where b[r, c] == 0 select (r, c))
            {
                // Each empty cell gets the lowest health that differs from its four neighbours,
                // counting cells filled earlier in this loop. With six healths and four neighbours
                // one always fits. No two equal blocks then touch, so the full board can't merge
                // and ends the game again.
                b[r, c] = Enumerable.Range(1, 6).First(h => h != At(r - 1, c) && h != At(r + 1, c) && h != At(r, c - 1) && h != At(r, c + 1));
                g.S.mainDirector.SpawnNewBlock(false, b[r, c], Game.World("" + (char)('a' + c) + (5 - r)));
            }
            Assert.True(g.WaitUntil(() => g.Buttons == "Reset Home Share"), g.P.PrintScreen());
            // A destroyed Unity object compares equal to null, so first == null shows the old
            // screenshot was destroyed and a new one shown.
            Assert.True(first == null && g.UI.rawScreenShotImage.texture != null);
        }
        else
        {
            // Home leaves the menu with no blocks, and Play then deals a fresh board of three.
            Assert.Equal(("MainMenu", "MenuCanvas", 0), (g.Situation, g.P.OpenLayers()[0].name, g.Blocks));
            g.Do("press Play");
            Assert.Equal(3, g.Blocks);
        }
    }

    [Fact]
    public void J09_PauseResumeHomeAndReset()
    {
        using var g = new Game("..1.. ..... ..... ..... 22...");
        g.Do("press Play", "swipe c5 down", "press Pause");
        Assert.Equal(("PauseMenu", "Pause GameCanvas"), (g.Situation, g.Layers));
        string board = g.Grid;
        // While paused the board takes no swipe; P.Run returns the refusal text instead.
        Assert.StartsWith("the board can't be reached", g.P.Run("swipe c1 up"));
        g.Do("press Resume");
        Assert.Equal(("InGame", "GameCanvas"), (g.Situation, g.Layers));
        g.Do("press Pause", "press Home");
        // Home keeps the run: two blocks, the 3 on c1 and the one spawned on c5, which Play
        // restores with the score of 6.
        Assert.Equal(("MainMenu", "MenuCanvas", 2), (g.Situation, g.Layers, g.Blocks));
        g.Do("press Play");
        Assert.Equal((board, "6"), (g.Grid, g.Score));
        g.Mark();
        g.Do("press Pause", "press Reset");
        // Reset from the pause menu shows a video ad before the new game.
        Assert.Contains("[ads] Show video -> Finished", g.Log);
        Assert.Equal(("InGame", "0", 3), (g.Situation, g.Score, g.Blocks));

        // Pause was pressed before; a press and release while the buttons are disabled fires nothing.
        g.UI.DisableButtons();
        g.Do("press Pause");
        Assert.Equal("InGame", g.Situation);

        // Reset on a full board whose merge is still pending starts a game, not game over.
        using var full = new Game("13524 24135 35241 41352 .5513", testMode: true);
        // Test mode puts spawnBlockHealth where the moved block started, and a 6 on a2 matches
        // none of its neighbours. a2's 4 slides to a1 as a 5 beside the 5s on b1 and c1, which
        // fills the board while their merge is pending. timeScale 0.1 slows the game so that Pause
        // and Reset come before the merge resolves.
        full.S.mainDirector.spawnBlockHealth = 6;
        full.Do("press Play");
        full.S.mainDirector.timeScale = 0.1f;
        full.Do("swipe a2 down", "press Pause", "press Reset", "wait 10");
        Assert.Equal("InGame", full.Situation);
        Assert.InRange(full.Blocks, 2, 3);
    }

    [Fact]
    public void J10_BackOnTheMenuAsksToQuitAndYesSaves()
    {
        string prefs;
        using (var g = new Game(consent: false))
        {
            // Accept closes the popup, and back on the menu opens the quit prompt over it. Yes
            // ends the program, and the saved prefs bring the next start straight to the menu.
            g.Do("press Accept", "back");
            Assert.Equal(("QuitPrompt", "QuitPrompt MenuCanvas"), (g.Situation, g.Layers));
            g.Do("press Yes");
            Assert.True(g.P.Ended);
            prefs = g.Prefs;
        }
        using var again = new Game(prefs: prefs);
        Assert.Equal("MainMenu", again.Situation);
    }

    [Fact]
    public void J11_SettingsSwitchesConsentAndLinks()
    {
        using var g = new Game();
        g.S.settingsMenu.showSettings.length = 5;
        g.Do("press Settings");
        Assert.Equal(("SettingsMenu", "Settings MenuCanvas"), (g.Situation, g.Layers));
        Assert.True(g.S.settingsMenu.settingsAnimation.isPlaying);
        Assert.Equal("Close Sound Music Vibration ConsentYes ConsentNo Facebook SignOut NoAds", g.Buttons);
        // The start's stored consent is Yes, so Yes is checked.
        Assert.True(g.S.settingsMenu.GDPRCheckmarkYes.activeSelf);
        g.Do("press Sound", "press Music", "press Vibration", "press ConsentNo", "press Facebook");
        g.S.mixer.GetFloat("AudioVolume", out float sound);
        g.S.mixer.GetFloat("MusicVolume", out float music);
        // -80 is the muted level on both mixer groups, and each muted switch turns its symbol
        // grey.
        Assert.Equal((-80f, -80f), (sound, music));
        var grey = new Color(0.5f, 0.5f, 0.5f);
        Assert.Equal(new[] { grey, grey, grey }, new[] { g.S.muteAudio.symbolImage.color, g.S.muteMusic.symbolImage.color, g.S.muteVibration.symbolImage.color });
        // A default of -1 tells a missing key apart from a stored 0: the three mutes are stored as
        // 1 and consent as 0.
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "AudioMute", "MusicMute", "VibrationMute", "DataCollectionAllowed" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.True(g.S.settingsMenu.GDPRCheckmarkNo.activeSelf && !g.S.settingsMenu.GDPRCheckmarkYes.activeSelf);
        Assert.Contains("[url] https://www.facebook.com/", g.Log);
        g.Do("press Close");
        Assert.Equal(("MainMenu", "MenuCanvas"), (g.Situation, g.Layers));
    }

    [Fact]
    public void J12_GooglePlaySignInSignOutAndLeaderboard()
    {
        string prefs;
        using (var g = new Game())
        {
            // The default start is signed in, so Leaderboard prints the board.
            Assert.True(Social.localUser.authenticated);
            g.Do("press Leaderboard");
            Assert.Contains("[play-games] leaderboard YOUR_LEADERBOARD_ID", g.Log);
            g.Do("press Settings", "press SignOut");
            Assert.False(Social.localUser.authenticated);
            // Signing out swaps the SignOut button for SignIn.
            Assert.Equal("Close Sound Music Vibration ConsentYes ConsentNo Facebook SignIn NoAds", g.Buttons);
            g.Do("press Close");
            // Mark hides the earlier lines, so the check below sees only this Leaderboard press,
            // made while signed out, which prints no board.
            g.Mark();
            g.Do("press Leaderboard", "quit");
            Assert.DoesNotContain("[play-games] leaderboard", g.Log);
            prefs = g.Prefs;
        }
        using var again = new Game(prefs: prefs);
        // The sign-out is kept across starts. Signing in again stores AuthenticationChoise as
        // "true" and brings back SignOut.
        Assert.False(Social.localUser.authenticated);
        again.Do("press Settings", "press SignIn");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal("true", PlayerPrefs.GetString("AuthenticationChoise"));
        Assert.Contains("SignOut", again.Buttons);
    }

    [Fact]
    public void J13_ThemesPreviewUnlockAndAreKept()
    {
        string prefs;
        // The player starts with 3 crowns. The themes run Classic, Sunset, Royal, Forest, Berry; a
        // drag of -600 moves one theme to the right and 600 one to the left.
        using (var g = new Game(setup: () => PlayerPrefs.SetInt("crowns", 3)))
        {
            var t = g.S.themesDirector;
            // Checks the current theme and its lock, and that the board sprite and the first UI
            // image take its board colour, the image 0.12 darker.
            void Shows(string id, bool locked)
            {
                var theme = t.GetCurrentTheme();
                Assert.Equal((id, !locked), (theme.Id, theme.unlocked));
                Assert.Equal(theme.Board, t.boardDirector.GetBoard().GetComponent<SpriteRenderer>().color);
                Assert.Equal(theme.Board.Darken(0.12f), t.uiImages[0].color);
            }
            g.Do("press ThemeRight");
            Shows("Sunset", true);
            g.Do("press ThemeLeft", "drag-themes -600");
            Shows("Sunset", true);
            Assert.EndsWith("ThemeRight UnlockAd", g.Buttons);
            // The rewarded video finishing unlocks Sunset.
            g.Do("press UnlockAd");
            Assert.Contains("[ads] Show rewardedVideo -> Finished", g.Log);
            Shows("Sunset", false);
            // Royal costs the 3 crowns, leaving 0.
            g.Do("drag-themes -600", "press UnlockCrowns");
            Shows("Royal", false);
            Assert.Equal(("0", 0), (g.UI.crownsText.text, PlayerPrefs.GetInt("crowns")));
            // Forest unlocks through the Facebook link.
            g.Do("drag-themes -600", "press UnlockFacebook");
            Assert.Contains("[url] https://www.facebook.com/", g.Log);
            g.Do("drag-themes -600");
            Shows("Berry", true);
            Assert.EndsWith("ThemeRight UnlockInstagram", g.Buttons);
            // Dragging back from the locked Berry shows Forest, which stays current when the game
            // quits.
            g.Do("drag-themes 600", "quit");
            Shows("Forest", false);
            prefs = g.Prefs;
        }
        using var again = new Game(prefs: prefs);
        var kept = again.S.themesDirector;
        // All themes but Berry stay unlocked. 1200 goes two themes left to Sunset, which shows no
        // unlock button, and -1800 goes three right to Berry.
        Assert.Equal(new[] { true, true, true, true, false }, kept.themes.Select(x => x.unlocked));
        Assert.Equal("Forest", kept.GetCurrentTheme().Id);
        again.Do("drag-themes 1200");
        Assert.Equal("Sunset", kept.GetCurrentTheme().Id);
        Assert.EndsWith("ThemeRight", again.Buttons);
        again.Do("drag-themes -1800");
        Assert.Equal("Berry", kept.GetCurrentTheme().Id);
        // Play while a locked theme is previewed goes back to Forest, the theme that was current
        // before.
        again.Do("press Play");
        Assert.Equal("Forest", kept.GetCurrentTheme().Id);
    }

    [Fact]
    public void J14_NoAdsBoughtOnlyWhenTheStorePays()
    {
        string prefs;
        // The full saved board makes Play end in game over at once, which is where a video ad
        // would show.
        using (var g = new Game(Full))
        {
            g.Do("press Settings", "press NoAds");
            Assert.Contains("[store] purchase noads -> failed (unpaid)", g.Log);
            Assert.False(PlayerPrefs.HasKey("NoAds"));
            Assert.EndsWith("NoAds", g.Buttons);
            // paid is static, so finally resets it even if the press throws, and other tests stay
            // unpaid.
            try
            {
                IAPButton.paid = true;
                g.Do("press NoAds");
            }
            finally
            {
                IAPButton.paid = false;
            }
            Assert.Contains("[store] purchase noads -> completed", g.Log);
            // A completed purchase hides NoAds. After the restart it stays hidden, and game over
            // shows no ad.
            Assert.DoesNotContain("NoAds", g.Buttons);
            g.Do("press Close", "quit");
            prefs = g.Prefs;
        }
        using var again = new Game(prefs: prefs);
        again.Do("press Settings");
        Assert.DoesNotContain("NoAds", again.Buttons);
        again.Do("press Close", "press Play");
        Assert.True(again.WaitUntil(() => again.Buttons == "Reset Home Share"));
        Assert.DoesNotContain("[ads] Show", again.Log);
    }

    [Fact]
    public void J15_QuitAndStartAgainResumesTheGame()
    {
        string prefs, board;
        // Sunset is unlocked and chosen with ThemeRight before playing. The restart must bring
        // back the theme, the score and best of 6, and the 2 crowns.
        using (var g = new Game("..1.. ..... ..... ..... 22...", setup: () =>
        {
            PlayerPrefs.SetInt("crowns", 2);
            PlayerPrefs.SetString("unlockedthemes", JsonHelper.ToJson(new[] { "Classic", "Sunset" }));
        }))
        {
            g.Do("press ThemeRight", "press Play", "swipe c5 down");
            board = g.Grid;
            g.Do("quit");
            prefs = g.Prefs;
        }
        using var again = new Game(prefs: prefs);
        Assert.Equal(new[] { "6", "6", "2" }, new[] { again.Score, again.UI.highScoreText.text, again.UI.crownsText.text });
        Assert.Equal("Sunset", again.S.themesDirector.GetCurrentTheme().Id);
        // On the menu the two saved blocks exist but the grid reads empty. Play shows the same
        // board, and c1's 3 slides up to c4 under the block on c5, becoming 4.
        Assert.Equal((2, "..... ..... ..... ..... ....."), (again.Blocks, again.Grid));
        again.Do("press Play");
        Assert.Equal(board, again.Grid);
        again.Do("swipe c1 up");
        Assert.Equal(4, again.Cell("c4"));

        // A restored board that holds a chain merges it once.
        using var chain = new Game("..... ..... ..... ..... 222..");
        // The three 2s on row 1 merge at start into one 3, for a score of 6.
        Assert.Equal(("6", 1), (chain.Score, chain.Blocks));
    }

    [Fact]
    public void J16_SuperRocketTakesThreeBlocksWhenMoreThanThree()
    {
        // Six blocks. The rocket removes three, with one heavy haptic each, and input comes back.
        // With three left, a second press removes none.
        using var g = new Game("1.2.. ..... ..4.. ..3.. 5...6");
        g.Do("press Play", "press Rocket");
        Assert.Equal(3, g.Blocks);
        Assert.Equal(3, g.Log.Split("[haptic] ImpactHeavy").Length - 1);
        Assert.True(g.P.InputOn);
        g.Do("press Rocket");
        Assert.Equal(3, g.Blocks);
    }

    [Fact]
    public void J17_TestModeSpawnsWhereTappedAndAtOnce()
    {
        // In test mode a tap spawns testBlockHealth on the tapped cell, and a move spawns
        // spawnBlockHealth where the block started. The 1 on c3 slides to e3 as a 2, and the 0.5
        // timeScale is applied to Time.timeScale.
        using var g = new Game("..... ..... ..1.. ..... .....", testMode: true);
        var main = g.S.mainDirector;
        (main.testBlockHealth, main.spawnBlockHealth, main.timeScale) = (4, 5, 0.5f);
        g.Do("press Play", "tap a1", "swipe c3 right");
        g.Is("..... ..... ..5.2 ..... 4....");
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void J18_FpsOverlayShowsTheRateOrPause()
    {
        // A normal start labels the frame rate; a test-mode start with timeScale 0.5 shows
        // "Pause".
        using (var g = new Game())
        {
            Assert.Equal(new[] { "FPS :60" }, GUI.labels);
        }
        using var paused = new Game(testMode: true);
        paused.S.mainDirector.timeScale = 0.5f;
        paused.Do("wait 1");
        Assert.Equal(new[] { "Pause" }, GUI.labels);
    }
}
