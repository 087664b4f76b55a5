/*
 * Persists game progress in PlayerPrefs under fixed string keys: scores, crowns, the current and
 * unlocked colour themes, and the slider blocks of a run in progress. Save methods write keys, and
 * most of them then call PlayerPrefs.Save to flush to disk. Load methods fall back to 0, an empty
 * string or an empty collection when a key is absent. Blocks and theme ids are stored as JSON
 * built with JsonUtility and JsonHelper, and Load reads every key back into one SaveData.
 * CleanMemory drops only run state, WipeMemory drops every key this class writes, and
 * LoadDataFromICloud writes local keys only when HasStoredData finds none.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms.GameCenter;

public class Memory
{
    internal static void Initialize()
    {
    }

    /// <summary>
    /// Stores the run's score as the current score and the crown total, and raises the high score
    /// only when this score beats it.
    /// </summary>
    internal static void SaveScore(int score, int crowns)
    {
        PlayerPrefs.SetInt("currentscore", score);
        // The comparison is strict and LoadHighScore gives 0 when no key exists. With a stored
        // 120, a score of 150 writes 150 and a score of 120 writes nothing. With no key, a score
        // of 0 leaves the key absent.
        if(LoadHighScore() < score)
        {
            PlayerPrefs.SetInt("highscore", score);
            SaveToICloud("highscore", score.ToString());
        }

        PlayerPrefs.SetInt("crowns", crowns);
        SaveToICloud("crowns", crowns.ToString());

        PlayerPrefs.Save();
    }

    internal static void SaveBlocks(IEnumerable<SliderBlock> blocks)
    {
        // Each block keeps its health and its position from before any pending move. Each block is
        // serialized to its own JSON string, and JsonHelper then wraps the string array; Load
        // undoes both layers in reverse order.
        var sliderBlocks = blocks.Select(b => new SavedSliderBlock { Health = b.Health, Position = b.GetPositionBeforeMove()}).ToList();
        var jsonList = sliderBlocks.Select(JsonUtility.ToJson).ToArray();
        var fullJson = JsonHelper.ToJson(jsonList);

        PlayerPrefs.SetString("blocks", fullJson);
        // Stores bool.ToString, so the value is "True", as a flag beside the block data.
        PlayerPrefs.SetString("load", true.ToString());
        PlayerPrefs.Save();
    }

    internal static void SaveCrowns(int crownsAmount)
    {
        PlayerPrefs.SetInt("crowns", crownsAmount);
        SaveToICloud("crowns", crownsAmount.ToString());
    }

    internal static int LoadCrowns()
    {
        return PlayerPrefs.HasKey("crowns") ? PlayerPrefs.GetInt("crowns") : 0;
    }

    internal static void SaveCurrentTheme(ColorTheme theme)
    {
        PlayerPrefs.SetString("currenttheme", theme.Id);
        PlayerPrefs.Save();
    }

    internal static string LoadSavedTheme()
    {
        if (PlayerPrefs.HasKey("currenttheme"))
        {
            return PlayerPrefs.GetString("currenttheme");
        }

        return string.Empty;
    }

    /// <summary>
    /// The stored list is built from unlockedThemes as passed in, and the same JSON goes to both
    /// PlayerPrefs and SaveToICloud.
    /// </summary>
    internal static void SaveUnlockedTheme(ColorTheme theme, IEnumerable<ColorTheme> unlockedThemes)
    {
        unlockedThemes.ToList().Add(theme);
        var ids = unlockedThemes.Select(t => t.Id).ToArray();
        var fullJson = JsonHelper.ToJson(ids);

        PlayerPrefs.SetString("unlockedthemes", fullJson);
        SaveToICloud("unlockedthemes", fullJson);
        PlayerPrefs.Save();
    }

    internal static IEnumerable<string> LoadUnlockedThemes()
    {
        // An empty array, not null, when nothing has been saved, so callers can enumerate the
        // result directly.
        string[] loadedThemes = new string[0];
        if (PlayerPrefs.HasKey("unlockedthemes"))
        {
            loadedThemes = JsonHelper.FromJson<string>(PlayerPrefs.GetString("unlockedthemes"));
        }
        return loadedThemes;
    }

    internal static int LoadHighScore()
    {
        if (PlayerPrefs.HasKey("highscore"))
        {
            return PlayerPrefs.GetInt("highscore");
        }

        return 0;
    }

    /// <summary>
    /// Builds a fresh SaveData from the stored keys. Each missing key becomes 0, an empty string or
    /// an empty block list, so a first launch gets zeroed data rather than an error.
    /// </summary>
    internal static SaveData Load()
    {
        var currentScore = PlayerPrefs.HasKey("currentscore") ? PlayerPrefs.GetInt("currentscore") : 0;
        var highScore = PlayerPrefs.HasKey("highscore") ? PlayerPrefs.GetInt("highscore") : 0;
        var crowns = PlayerPrefs.HasKey("crowns") ? PlayerPrefs.GetInt("crowns") : 0;
        var currentTheme = PlayerPrefs.HasKey("currenttheme") ? PlayerPrefs.GetString("currenttheme") : string.Empty;

        // Each string in the outer array is one block's JSON, parsed separately into
        // SavedSliderBlock below.
        var blockJson = PlayerPrefs.HasKey("blocks") ? JsonHelper.FromJson<string>(PlayerPrefs.GetString("blocks")) : new string[0];
        SavedSliderBlock[] blocks = new SavedSliderBlock[0];
        if(blockJson.Any())
        {
            blocks = blockJson.Select(JsonUtility.FromJson<SavedSliderBlock>).ToArray();
        }

        return new SaveData
        {
            Score = currentScore,
            HighScore = highScore,
            Crowns = crowns,
            CurrentThemeId = currentTheme,
            Blocks = blocks.ToList()
        };
    }

    /// <summary>
    /// Clears only the state of the run in progress, keeping high score, crowns and themes.
    /// </summary>
    internal static void CleanMemory()
    {
        var keys = new[]
        {
            "currentscore",
            "blocks"
        };
        foreach (var key in keys)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    internal static void WipeMemory()
    {
        var keys = new[]
        {
            "currentscore",
            "blocks",
            "crowns",
            "currenttheme",
            "highscore",
            "load",
            "unlockedthemes"
        };
        foreach (var key in keys)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    /// <summary>
    /// True if any one of the three keys exists; crowns and themes alone do not count as stored
    /// data.
    /// </summary>
    internal static bool HasStoredData()
    {
        var keys = new[]
        {
            "highscore",
            "currentscore",
            "blocks"
        };
        return keys.Any(PlayerPrefs.HasKey);
    }

    /// <summary>
    /// Returns early when local data exists, so remote values never overwrite local progress.
    /// </summary>
    internal static void LoadDataFromICloud()
    {
        if(HasStoredData())
        {
            return;
        }

        if(ICloudHasData("highscore"))
        {
            var crowns = LoadFromICloud("crowns");
            var highscore = LoadFromICloud("highscore");

            int crownsInt = 0;
            int highscoreInt = 0;

            // TryParse sets its output to 0 when parsing fails, so an unreadable value saves as 0.
            // Both values then go through SaveScore, which also writes the high score as the
            // current score.
            int.TryParse(crowns, out crownsInt);
            int.TryParse(highscore, out highscoreInt);

            SaveScore(highscoreInt, crownsInt);
        }
    }

    private static void SaveToICloud(string key, string value)
    {
    }

    private static string LoadFromICloud(string key)
    {
        return string.Empty;
    }

    private static bool ICloudHasData(string key)
    {
        return false;
    }
}

/// <summary>
/// Fields are public and the class is Serializable so JsonUtility can write and read them.
/// </summary>
[System.Serializable]
public class SaveData
{
    public int Score;
    public int HighScore;
    public int Crowns;
    public string CurrentThemeId;
    public List<SavedSliderBlock> Blocks;
}

[System.Serializable]
public class SavedSliderBlock
{
    public int Health;
    public Vector3 Position;
}
