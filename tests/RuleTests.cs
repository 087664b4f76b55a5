// The rules the jobs rest on, related cases grouped.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// One block is swiped in each row. It grows by one when it moves and leaves a new block
    /// behind, and stays as it was when it can't move. No row merges, so the score stays 0.
    /// </summary>
    [Theory]
    [InlineData("..... ..... ..... ..... 1....", "a1 right", "..... ..... ..... ..... ?...2")] // to the edge
    [InlineData("..... ..... ..... ..... 1..5.", "a1 right", "..... ..... ..... ..... ?.25.")] // to the next block
    [InlineData("..... ..... ....4 ....5 .....", "e2 up", "..... ..... ....4 ....5 .....")]   // blocked at once by a block
    [InlineData("..... ..... ..... ..... ..3..", "c1 down", "..... ..... ..... ..... ..3..")] // blocked at once by the edge
    public void SlideEndsAtTheEdgeOrTheNextBlock(string board, string swipe, string after)
    {
        using var g = new Game(board);
        g.Do("press Play", "swipe " + swipe);
        g.Is(after);
        Assert.Equal("0", g.Score);
    }

    /// <summary>
    /// A 1 on c5 is swiped down to c1 as a 2, and each row sets 2s around c1. The score adds the
    /// healths of the merged blocks: three 2s give 6 and four give 8. With 22.33, three 2s give 6,
    /// then the new 3 merges with d1 and e1 for 9 more, 15 in all.
    /// </summary>
    [Theory]
    [InlineData("..1.. ..... ..... ..... .2...", "..?.. ..... ..... ..... .22..", 0)]  // two don't merge
    [InlineData("..1.. ..... ..... .2.2. .....", "..?.. ..... ..... .2.2. ..2..", 0)]  // corners don't touch
    [InlineData("..1.. ..... ..... .2... .2...", "..?.. ..... ..... ..... ..3..", 6)]  // three through a corner
    [InlineData("..1.. ..... ..... ..... 22.2.", "..?.. ..... ..... ..... ..3..", 8)]  // four, the moved block in the middle
    [InlineData("..1.. ..... ..... ..... 22.33", "..?.. ..... ..... ..... ..4..", 15)] // the merged block merges again
    public void ChainsOfThreeOrMoreMergeIntoTheMovedBlock(string board, string after, int score)
    {
        using var g = new Game(board);
        g.Do("press Play", "swipe c5 down");
        g.Is(after);
        Assert.Equal(score.ToString(), g.Score);
    }

    [Fact]
    public void HealthStopsAtSevenAndSevensTurnIntoCrowns()
    {
        // A 7 that moves stays 7.
        using (var g = new Game("..7.. ..... ..... ..... ....."))
        {
            g.Do("press Play", "swipe c5 down");
            g.Is("..?.. ..... ..... ..... ..7..");
        }
        // Test mode puts a 7 where the moved block was, so the whole board is one chain of four.
        using var sevens = new Game("..... ..... ..... ..... 6.77.", testMode: true);
        sevens.S.mainDirector.spawnBlockHealth = 7;
        // The 6 on a1 slides to b1 as a 7 beside c1 and d1, and the 7 spawned on a1 makes four.
        // That gives 28 points and one crown for each 7, and no 7 stays on the board.
        sevens.Do("press Play", "swipe a1 right", "wait 1");
        Assert.Equal(("28", "4", 4), (sevens.Score, sevens.UI.crownsText.text, PlayerPrefs.GetInt("crowns")));
        Assert.Equal(2, sevens.Log.Split("[haptic] ImpactHeavy").Length - 1);
        Assert.Equal(3, sevens.Blocks);
        Assert.All(sevens.S.blocksDirector.GetBlocksInGame(), b => Assert.InRange(b.Health, 1, 6));
    }

    [Fact]
    public void SpawnsAreOneToSixAndTheSecondOfAPairNeverRepeatsTheFirst()
    {
        using var g = new Game();
        g.Do("press Play");
        // The three blocks dealt by Play count as the first spawns.
        var spawned = g.S.blocksDirector.GetBlocksInGame().Select(b => b.Health).ToList();
        // Four boards filled by the game's own random spawns, in one frame each (nothing merges).
        for (int round = 0; round < 4; round++)
        {
            while (spawned.Count < 25 * (round + 1)) spawned.Add(g.S.mainDirector.SpawnNewBlock(true).Health);
            // ResetGame empties the board so the next round has room, and the one-frame wait lets
            // it take effect before spawning again.
            g.S.blocksDirector.ResetGame();
            g.P.Wait(1);
        }
        Assert.Equal(100, spawned.Count);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, spawned.Distinct().OrderBy(h => h));
        // Pairs start at even indices: (0, 1), (2, 3) and on through (98, 99).
        for (int i = 0; i < spawned.Count; i += 2) Assert.NotEqual(spawned[i], spawned[i + 1]);
        // Filling whole boards must raise no exception.
        Assert.DoesNotContain("[exception]", g.Log);
    }

    /// <summary>
    /// Angles count counterclockwise from up. A drag 28° or less off up, left, down or right moves
    /// the block to c5, a3, c1 or e3; a drag 31° or more off does nothing.
    /// </summary>
    [Theory]
    [InlineData(28, "c5")]
    [InlineData(333, "c5")]
    [InlineData(62, "a3")]
    [InlineData(118, "a3")]
    [InlineData(152, "c1")]
    [InlineData(208, "c1")]
    [InlineData(242, "e3")]
    [InlineData(298, "e3")]
    [InlineData(32, null)]
    [InlineData(58, null)]
    [InlineData(122, null)]
    [InlineData(148, null)]
    [InlineData(212, null)]
    [InlineData(238, null)]
    [InlineData(302, null)]
    [InlineData(329, null)]
    public void SwipeSectorsAndTheDeadZonesBetweenThem(float angle, string end)
    {
        using var g = new Game("..... ..... ..1.. ..... .....");
        g.Do("press Play");
        g.Drag("c3", angle);
        if (end == null)
        {
            g.Is("..... ..... ..1.. ..... .....");
        }
        else
        {
            // After a move the slid block is a 2 on the end cell, and a new block stands on c3.
            Assert.Equal((2, 2), (g.Cell(end), g.Blocks));
            Assert.InRange(g.Cell("c3"), 1, 6);
        }
    }

    /// <summary>
    /// Only a2 right moves at the first step, and only d2 up at the next; any other swipe, a2 right
    /// again included, leaves the grid as it is.
    /// </summary>
    [Fact]
    public void TutorialAllowsOnlyTheMoveItShows()
    {
        using var g = new Game(played: false);
        g.Do("press Play", "wait 3");
        string start = g.Grid;
        g.Do("swipe a2 up", "swipe a2 down", "swipe d5 left", "swipe e2 up");
        Assert.Equal(start, g.Grid);
        g.Do("swipe a2 right");
        string moved = g.Grid;
        g.Do("swipe d2 left", "swipe a2 right");
        Assert.Equal(moved, g.Grid);
        g.Do("swipe d2 up");
        Assert.Equal("9", g.Score);
    }

    /// <summary>
    /// a2's 4 slides to a1 as a 5, and the new block fills a2. With .2413 nothing merges and the 25
    /// blocks end the game. With .5513 the 5 joins b1 and c1 and play goes on.
    /// </summary>
    [Theory]
    [InlineData("13524 24135 35241 41352 .2413", true)]  // whatever the new block, nothing merges
    [InlineData("13524 24135 35241 41352 .5513", false)] // the moved block merges on the full board
    public void FullBoardEndsTheGameUnlessAMergeIsPending(string board, bool over)
    {
        using var g = new Game(board);
        g.Do("press Play", "swipe a2 down", "wait 3");
        Assert.Equal(over ? "GameOver" : "InGame", g.Situation);
        Assert.Equal(over, g.Blocks == 25);
    }

    [Fact]
    public void SavedBoardFollowsTheGameAndGameOverCleansOnlyTheRun()
    {
        using (var g = new Game("..1.2 ..... ..... ..... 22.3."))
        {
            g.Do("press Play", "swipe c5 down", "swipe e5 down");
            // The saved board is a JSON list of strings, each a JSON SavedSliderBlock. Both sides
            // are sorted by text, so order doesn't matter.
            var saved = JsonHelper.FromJson<string>(PlayerPrefs.GetString("blocks")).Select(JsonUtility.FromJson<SavedSliderBlock>);
            var live = g.S.blocksDirector.GetBlocksInGame();
            Assert.Equal(live.Select(b => (b.Health, b.Position)).OrderBy(b => b.ToString()), saved.Select(b => (b.Health, b.Position)).OrderBy(b => b.ToString()));
            // Three blocks remain: the 4 the second merge leaves on e1, and the blocks spawned on
            // c5 and e5. The run score of 15 is saved.
            Assert.Equal((3, 15), (live.Count, PlayerPrefs.GetInt("currentscore")));
        }
        string prefs;
        // Game over clears only the run. The best of 50, the 2 crowns and the Sunset theme survive
        // the restart, which starts at score 0 with no blocks.
        using (var g = JobTests.GameOver(42, out _, setup: () =>
        {
            PlayerPrefs.SetInt("highscore", 50);
            PlayerPrefs.SetInt("crowns", 2);
            PlayerPrefs.SetString("unlockedthemes", JsonHelper.ToJson(new[] { "Classic", "Sunset" }));
            PlayerPrefs.SetString("currenttheme", "Sunset");
        }))
        {
            Assert.False(PlayerPrefs.HasKey("blocks") || PlayerPrefs.HasKey("currentscore"));
            g.Do("quit");
            prefs = g.Prefs;
        }
        using var again = new Game(prefs: prefs);
        Assert.Equal(new[] { "0", "50", "2" }, new[] { again.Score, again.UI.highScoreText.text, again.UI.crownsText.text });
        Assert.Equal(("Sunset", true, 0), (again.S.themesDirector.GetCurrentTheme().Id, again.S.themesDirector.themes[1].unlocked, again.Blocks));
    }

    /// <summary>
    /// The compliment index is 0 below 5, 1 for 5 to 99, 2 for 100 to 499 and 3 for 500 to 999,
    /// then rises by one per thousand up to 13 at 10000. The congratulation plays only above 10: 10
    /// gets none and 11 gets it.
    /// </summary>
    [Theory]
    [InlineData(4, 0)]
    [InlineData(5, 1)]
    [InlineData(10, 1)]
    [InlineData(11, 1)]
    [InlineData(99, 1)]
    [InlineData(100, 2)]
    [InlineData(499, 2)]
    [InlineData(500, 3)]
    [InlineData(999, 3)]
    [InlineData(1000, 4)]
    [InlineData(1999, 4)]
    [InlineData(2000, 5)]
    [InlineData(2999, 5)]
    [InlineData(3000, 6)]
    [InlineData(3999, 6)]
    [InlineData(4000, 7)]
    [InlineData(4999, 7)]
    [InlineData(5000, 8)]
    [InlineData(5999, 8)]
    [InlineData(6000, 9)]
    [InlineData(6999, 9)]
    [InlineData(7000, 10)]
    [InlineData(7999, 10)]
    [InlineData(8000, 11)]
    [InlineData(8999, 11)]
    [InlineData(9000, 12)]
    [InlineData(9999, 12)]
    [InlineData(10000, 13)]
    public void ComplimentFollowsTheScoreRangeAndCongratulatesAboveTen(int score, int compliment)
    {
        using var g = JobTests.GameOver(score, out bool congratulated);
        Assert.Equal(g.UI.gameOverTexts[compliment], g.UI.gameOverComplimentText.text);
        Assert.Equal(score > 10, congratulated);
    }

    [Fact]
    public void CrownsUnlockOnlyACrownsThemeAndOnlyWhenEnough()
    {
        using var g = new Game(setup: () => PlayerPrefs.SetInt("crowns", 2));
        var themes = g.S.themesDirector;
        // Royal, two themes right, cost 3 crowns in J13. With 2 the press leaves it locked and the
        // crowns untouched.
        g.Do("drag-themes -1200", "press UnlockCrowns");
        Assert.Equal(("Royal", false), (themes.GetCurrentTheme().Id, themes.GetCurrentTheme().unlocked));
        Assert.Equal(("2", 2), (g.UI.crownsText.text, PlayerPrefs.GetInt("crowns")));
        g.Do("drag-themes 600");
        Assert.DoesNotContain("UnlockCrowns", g.Buttons);
        themes.ThemesUnlockWithCrownsButton(); // Sunset costs nothing, but is not for crowns
        Assert.Equal(("Sunset", false), (themes.GetCurrentTheme().Id, themes.GetCurrentTheme().unlocked));
        Assert.Equal(2, g.S.mainDirector.GetCrowns());
    }

    /// <summary>
    /// An empty list accepts the default, and "No then Yes" ends on Yes. Both store 1 and start the
    /// ads with consent.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("press No|press Yes")]
    public void ConsentIsAllowedUnlessNoIsTheLastPick(string picks)
    {
        using var g = new Game(consent: false);
        // Split drops empty entries, so "" gives no picks before Accept.
        g.Do(picks.Split('|', StringSplitOptions.RemoveEmptyEntries).Append("press Accept").ToArray());
        Assert.Equal(1, PlayerPrefs.GetInt("DataCollectionAllowed", -1));
        Assert.Contains("[ads] SetMetaData gdpr consent=true\n[ads] Initialize", g.Log);
        Assert.Contains("[analytics] DataCollection YesOrNo=True", g.Log);
    }

    /// <summary>
    /// Each switch is turned off once, kept across a restart and turned back on. The Vibration row
    /// has no volume to check.
    /// </summary>
    [Theory]
    [InlineData("Sound", "AudioMute", "AudioVolume")]
    [InlineData("Music", "MusicMute", "MusicVolume")]
    [InlineData("Vibration", "VibrationMute", null)]
    public void MuteSwitchesAreKeptAcrossStartsAndSwitchBack(string button, string key, string volume)
    {
        string prefs;
        using (var g = new Game())
        {
            g.Do("press Settings", "press " + button, "press Close", "quit");
            prefs = g.Prefs;
        }
        using var again = new Game("..1.. ..... ..... ..... 22...", prefs);
        var image = button == "Sound" ? again.S.muteAudio.symbolImage : button == "Music" ? again.S.muteMusic.symbolImage : again.S.muteVibration.symbolImage;
        float Volume()
        {
            again.S.mixer.GetFloat(volume, out float v);
            return v;
        }
        if (volume != null) Assert.Equal(-80, Volume());
        again.Do("press Play", "swipe c5 down");
        // A merge plays a haptic only while vibration is on, so the log has one exactly when the
        // muted switch was Sound or Music.
        Assert.Equal(volume != null, again.Log.Contains("[haptic]"));
        again.Do("press Pause", "press Home", "press Settings");
        // Back in Settings the switch is still grey. Pressing it turns it white, stores 0 and, for
        // sound or music, brings the volume back to 0.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), image.color);
        again.Do("press " + button);
        Assert.Equal((Color.white, 0), (image.color, PlayerPrefs.GetInt(key)));
        if (volume != null) Assert.Equal(0, Volume());
    }

    /// <summary>
    /// Each row plays its steps, presses back once, and checks the situation and the top layer. On
    /// the menu, back opens the quit prompt and a second back closes it. Back closes Settings,
    /// pauses a game and resumes a paused one. After a game over it goes to the menu with no
    /// blocks, and the consent popup stays open.
    /// </summary>
    [Theory]
    [InlineData(null, true, "", "QuitPrompt", "QuitPrompt")]
    [InlineData(null, true, "back", "MainMenu", "MenuCanvas")]
    [InlineData(null, true, "press Settings", "MainMenu", "MenuCanvas")]
    [InlineData("..1.. ..... ..... ..... .....", true, "press Play", "PauseMenu", "Pause")]
    [InlineData("..1.. ..... ..... ..... .....", true, "press Play|press Pause", "InGame", "GameCanvas")]
    [InlineData(JobTests.Full, true, "press Play|wait 5", "MainMenu", "MenuCanvas")]
    [InlineData(null, false, "", "GDPRPopup", "ConsentPopup")]
    public void BackKeyInEachSituation(string board, bool consent, string before, string situation, string top)
    {
        using var g = new Game(board, consent: consent);
        g.Do(before.Split('|', StringSplitOptions.RemoveEmptyEntries).Append("back").ToArray());
        Assert.Equal((situation, top), (g.Situation, g.P.OpenLayers()[0].name));
        if (board == JobTests.Full) Assert.Equal(0, g.Blocks);
    }

    [Fact]
    public void AdFailingBeforeConsentStillOpensGameOver()
    {
        // Ads start only with a stored consent; it is stored here after their start, and before
        // the consent popup would open (and start them on Accept).
        using var g = new Game(JobTests.Full, consent: false, wait: 0.2f, setup: () => PlayerPrefs.SetInt("currentscore", 42));
        PlayerPrefs.SetInt("DataCollectionAllowed", 1);
        g.Do("wait 1", "press Play");
        // With the ads never started, the video fails, yet game over still opens with the saved
        // 42.
        Assert.True(g.WaitUntil(() => g.Buttons == "Reset Home Share"));
        Assert.Contains("[ads] Show video -> Failed", g.Log);
        Assert.DoesNotContain("[ads] Initialize", g.Log);
        Assert.Equal(("GameOver", "42"), (g.Situation, g.UI.gameOverScoreText.text));
    }
}
