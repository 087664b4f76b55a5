/*
 * Manages color themes. It builds the scroll-snap picker with one ThemeContentScreen per theme, in
 * array order. It applies the selected theme's board color to the board and a Darken(0.12f) shade
 * to the UI images. It also handles unlocking by ad, by social link and by crowns. Unlocked ids
 * are loaded from Memory at Start and applied before the picker is built, so each slide shows the
 * right lock state. Snapping to a slide applies that theme even when it is locked, which allows
 * previewing, but the current theme is saved only when it is unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;

public class ThemesDirector : MonoBehaviour
{
    public AdsDirector adsDirector;

    public AnalyticsDirector analyticsDirector;

    public BoardDirector boardDirector;

    public MainDirector mainDirector;

    public FacebookInstagram facebookInstagram;

    public SaveDataDirector saveDataDirector;

    public HorizontalScrollSnap horizontalScrollSnap;

    public GameObject unlockWithAdButton;
    
    public GameObject unlockWithFacebookButton;
    
    public GameObject unlockWithInstagramButton;
    
    public GameObject unlockWithCrownsButton;

    public TMP_Text unlockCrownsText;
    
    public Animation unlockButtonAnimation;

    public GameObject background;

    public Image[] uiImages;

    public GameObject[] backgroundTextures;

    public TMP_Text themeText;

    public SpriteRenderer backgroundSprite;

    public GameObject themeContentScreenPrefab;
    
    public ColorTheme[] themes;

    List<GameObject> _themeContentScreens = new List<GameObject>();

    ColorTheme _currentTheme;

    public AudioSource audioSource;

    void Start()
    {
        var unlockedThemesIds = Memory.LoadUnlockedThemes();

        UnlockThemes(unlockedThemesIds);
        
        if (horizontalScrollSnap != null)
        {
            // The snap index is used directly into themes; this holds because the slides are
            // created in the same order as the array.
            horizontalScrollSnap.OnSnap += (sender, selectedIndex) => { SelectedThemeChanged(selectedIndex); };
        }

        SetThemeSliderContent();
    }

    public void SetThemeSliderContent()
    {
        horizontalScrollSnap.DeleteContent();

        foreach (ColorTheme colorTheme in themes)
        {
            var themeContentScreen =
                Instantiate(themeContentScreenPrefab, horizontalScrollSnap.GetScreenContainer());

            themeContentScreen.GetComponent<ThemeContentScreen>().Initialize(colorTheme);

            _themeContentScreens.Add(themeContentScreen);
        }

        // When no theme matches the saved id, lastTheme is null and the picker starts at index 0.
        var lastThemeId = Memory.LoadSavedTheme();

        var lastTheme = themes.FirstOrDefault(t => t.Id == lastThemeId);

        // The scroll snap is initialized only after all slides exist under its container.
        horizontalScrollSnap.Initialize(audioSource);

        SetThemeSliderCurrentTheme(lastTheme);
    }

    public void SetThemeSliderCurrentTheme(ColorTheme theme)
    {
        var index = theme != null ? System.Array.IndexOf(themes, theme) : 0;
        horizontalScrollSnap.SetSelectedIndexPosition(index);
    }

    public void ThemesButtonRight()
    {
        var currentIndex = System.Array.IndexOf(themes, GetCurrentTheme());

        // The selection wraps around. With four themes, Right goes from index 3 to 0, and Left
        // goes from 0 to 3.
        currentIndex = currentIndex < themes.Length - 1 ? ++currentIndex : 0;

        SetTheme(themes[currentIndex]);
    }

    public void ThemesButtonLeft()
    {
        var currentIndex = System.Array.IndexOf(themes, GetCurrentTheme());

        currentIndex = currentIndex > 0 ? --currentIndex : themes.Length - 1;

        SetTheme(themes[currentIndex]);
    }

    public void UnlockThemes(IEnumerable<string> themeIds)
    {
        // Ids with no matching theme are ignored, and each matched theme is unlocked and saved one
        // at a time.
        themes.Where(t => themeIds.Contains(t.Id)).ToList().ForEach(t => UnlockTheme(t));
    }

    public void ThemesUnlockWithAdButton()
    {
        // This only shows the ad; the unlock itself happens when RewardedAdSuccessful is called.
        adsDirector.ShowRewardedVideoAtThemeUnlock();
    }

    public void RewardedAdSuccessful()
    {
        Unlock();
    }

    public void ThemesUnlockWithFacebookButton()
    {
        // The theme unlocks as soon as the link is opened, with no further check.
        facebookInstagram.OpenFacebook();
        Unlock();
    }

    public void ThemesUnlockWithInstagramButton()
    {
        facebookInstagram.OpenInstagram();
        Unlock();
    }

    public void ThemesUnlockWithCrownsButton()
    {
        int crowns = mainDirector.GetCrowns();
        // The check uses _currentTheme, which SelectedThemeChanged sets to the snapped theme.
        // Example: with 120 crowns and a cost of 100, the theme unlocks and 20 crowns remain; with
        // 80 crowns, nothing happens.
        if (_currentTheme.unlockWithCrowns && crowns >= _currentTheme.Cost)
        {
            Unlock();
            mainDirector.SetCrowns(crowns - _currentTheme.Cost);
        }
    }

    void Unlock()
    {
        // The theme is read from the slide currently snapped in the picker.
        ColorTheme theme = horizontalScrollSnap.CurrentScreen().GetComponent<ThemeContentScreen>().theme;

        UnlockTheme(theme);

        // All four unlock buttons are hidden, the theme is applied, which saves it now that it is
        // unlocked, and the unlock is reported to analytics.
        unlockWithAdButton.SetActive(false);
        unlockWithCrownsButton.SetActive(false);
        unlockWithFacebookButton.SetActive(false);
        unlockWithInstagramButton.SetActive(false);

        SetTheme(theme);

        analyticsDirector.ReportThemeUnlock(theme.Id);
    }

    public void SelectedThemeChanged(int index)
    {
        ColorTheme theme = themes[index];

        // Each button shows only when the theme is locked and allows that unlock method. The cost
        // text is updated even when the crowns button is hidden.
        unlockWithAdButton.SetActive(!theme.unlocked && theme.unlockWithAd);
        unlockWithCrownsButton.SetActive(!theme.unlocked && theme.unlockWithCrowns);
        unlockWithFacebookButton.SetActive(!theme.unlocked && theme.unlockWithFacebook);
        unlockWithInstagramButton.SetActive(!theme.unlocked && theme.unlockWithInstagram);
        unlockButtonAnimation.Play();
        unlockCrownsText.text = theme.Cost.ToString();
        
        SetTheme(theme);
    }

    public void SetTheme(int index)
    {
        SetTheme(themes[index]);
    }

    public void SetTheme(string themeId)
    {
        // An unknown id falls back to the first theme.
        SetTheme(themes.FirstOrDefault(t => t.Id == themeId) ?? themes.First());
    }

    public void SetTheme(ColorTheme theme)
    {
        _currentTheme = theme;

        SetBoardColors(theme.Board);

        foreach (Image uiImage in uiImages)
        {
            uiImage.color = theme.Board.Darken(0.12f);
        }
        
        // Only unlocked themes are saved, so a relaunch never restores a locked theme that was
        // only being previewed.
        if (theme.unlocked)
        {
            Memory.SaveCurrentTheme(theme);
        }        
    }

    public ColorTheme GetCurrentTheme()
    {
        // Before any SetTheme call, the first theme counts as current.
        return _currentTheme ?? themes.First();
    }

    void UnlockTheme(ColorTheme theme)
    {
        theme.SetLockedStatus(false);

        // The unlocked list passed to Memory already includes this theme, because its flag was
        // just set.
        Memory.SaveUnlockedTheme(theme, themes.Where(t => t.unlocked));
    }

    void SetBackgroundColor(Color color)
    {
        background.GetComponent<SpriteRenderer>().color = color;
    }

    void SetBoardColors(Color color)
    {
        boardDirector.GetBoard().GetComponent<SpriteRenderer>().color = color;
    }

    void SetBackgroundTexture(int index)
    {
        foreach (GameObject texture in backgroundTextures)
        {
            texture.SetActive(false);
        }

        // Index 0 means no texture; index n enables backgroundTextures[n - 1]. For example, index
        // 2 enables element 1.
        if (index != 0)
        {
            backgroundTextures[index - 1].SetActive(true);
        }
    }
}


/// <summary>
/// Serializable theme data, edited in the inspector, with a lock state that raises an event
/// whenever it is set.
/// </summary>
[System.Serializable]
public class ColorTheme
{
    public string Id;

    public int Cost;

    Color Background;

    public Color Board;

    Color BoardLower;

    public Gradient BlockGradient;

    public int BackgroundTextureIndex;

    public bool unlockWithAd;
    public bool unlockWithCrowns;
    public bool unlockWithFacebook;
    public bool unlockWithInstagram;

    public bool unlocked;

    /// <summary>
    /// The event starts with an empty handler, so SetLockedStatus can raise it without a null check
    /// even when nothing has subscribed.
    /// </summary>
    public event OnLockedStatusSetEventHandler OnLockedStatusSet = (sender, status) => { }; 
    public delegate void OnLockedStatusSetEventHandler(object sender, bool lockedStatus);

    public void SetLockedStatus(bool locked)
    {
        unlocked = !locked;
        OnLockedStatusSet(this, locked);
    }
}
