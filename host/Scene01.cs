// Builds Scene01 in code: only the objects, components and links that the scripts look up or bind.
// Art and sound are blank placeholders; no Unity scene file is written.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Scene01
{
    /// <summary>
    /// Cell centres for columns a–e and rows 1–5. The spacing, 0.9125 across and 1.075 up, equals
    /// the block offsets set in Create, so one move step is one cell.
    /// </summary>
    public static readonly float[] CellX = { -1.825f, -0.9125f, 0f, 0.9125f, 1.825f };
    public static readonly float[] CellY = { -2.15f, -1.075f, 0f, 1.075f, 2.15f };
    /// <summary>
    /// Blocks are put on this layer, and the slider mask is 1 &lt;&lt; 8 = 256, so the two must
    /// change together.
    /// </summary>
    public const int BlockLayer = 8;

    public MainDirector mainDirector;
    public BlocksDirector blocksDirector;
    public UIDirector uiDirector;
    public InputDirector inputDirector;
    public ThemesDirector themesDirector;
    public SaveDataDirector saveDataDirector;
    public SettingsMenu settingsMenu;
    public Tutorial tutorial;
    public HorizontalScrollSnap themeCarousel;
    public ScrollRect themeScroll;
    public Camera mainCamera;
    public AudioMixer mixer;
    public ButtonMuteAudio muteAudio;
    public ButtonMuteMusic muteMusic;
    public ButtonMuteVibration muteVibration;
    public GameObject consentPopup, quitPrompt, settings, pause, gameOverCanvas, menuCanvas, gameCanvas;
    public NotificationDirector notificationDirector;

    /// <summary>
    /// An inactive holder: objects under it are inactive in the hierarchy and serve as templates.
    /// </summary>
    GameObject prefabs;

    /// <summary>
    /// Every field is assigned inside Create before the scene object is returned.
    /// </summary>
    public static Scene01 Build(bool testMode)
    {
        var s = new Scene01();
        s.Create(testMode);
        return s;
    }

    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        // Parenting with worldPositionStays false keeps the new object's local transform at its
        // defaults under the parent.
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static GameObject UIObj(string name, Transform parent, bool active = true)
    {
        // UI objects get a RectTransform at creation, which the layout components and the cast in
        // ThemeCarousel rely on.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

    static AnimationClip Clip() => new AnimationClip { name = "blank" };

    static AudioSource Audio(GameObject g)
    {
        var a = Add<AudioSource>(g);
        // A 0.1 s mono clip (4410 samples at 44100 Hz), so each source has a clip assigned.
        a.clip = AudioClip.Create("blank", 4410, 1, 44100, false);
        return a;
    }

    static Animation Anim(GameObject g)
    {
        var a = Add<Animation>(g);
        // Each Animation gets its own fresh clip.
        a.clip = Clip();
        return a;
    }

    /// <summary>
    /// The identity curve from (0,0) to (1,1), which maps progress to itself.
    /// </summary>
    static AnimationCurve Linear() => AnimationCurve.Linear(0, 0, 1, 1);

    static TMP_Text Text(string name, Transform parent) => Add<TextMeshProUGUI>(UIObj(name, parent));

    /// <summary>
    /// Must be assigned before Button is first called. Create sets it right after adding the
    /// UIDirector, ahead of every button.
    /// </summary>
    UIDirector ui;

    /// <summary>
    /// Builds an animated UI object with a ButtonGeneric. The click action is hooked to
    /// customEvents and ignores the event data, and symbolContent gets an Image that MuteButton
    /// later reads. The object's name is what Player's "press" command matches.
    /// </summary>
    ButtonGeneric Button(string name, Transform parent, System.Action onClick, bool active = true)
    {
        var g = UIObj(name, parent, active);
        Anim(g);
        var b = Add<ButtonGeneric>(g);
        b.uiDirector = ui;
        b.symbolContent = UIObj("Symbol", g.transform);
        Add<Image>(b.symbolContent);
        b.buttonDownClip = Clip();
        b.customEvents = new EventTrigger.TriggerEvent();
        b.customEvents.AddListener(data => onClick());
        return b;
    }

    GameObject Prefab(string name)
    {
        // Templates sit under the inactive holder, so none of them run on their own.
        return Obj(name, prefabs.transform);
    }

    void Create(bool testMode)
    {
        // The holder is made inactive first, so every prefab put under it starts dormant.
        prefabs = Obj("Prefabs", null, false);
        // Set before any PointerEventData is built against EventSystem.current.
        EventSystem.current = Add<EventSystem>(Obj("EventSystem"));

        // Directors. BlocksDirector is added before MainDirector, whose Start reads its list.
        var blocksObj = Obj("BlocksDirector");
        blocksDirector = Add<BlocksDirector>(blocksObj);
        var mainObj = Obj("MainDirector");
        mainDirector = Add<MainDirector>(mainObj);
        ui = Add<UIDirector>(Obj("UIDirector"));
        uiDirector = ui;
        var spawner = Add<SpawnerDirector>(Obj("SpawnerDirector"));
        inputDirector = Add<InputDirector>(Obj("InputDirector"));
        var social = Add<SocialDirector>(Obj("SocialDirector"));
        tutorial = Add<Tutorial>(Obj("Tutorial"));
        themesDirector = Add<ThemesDirector>(Obj("ThemesDirector"));
        var ads = Add<AdsDirector>(Obj("AdsDirector"));
        var analytics = Add<AnalyticsDirector>(Obj("AnalyticsDirector"));
        var share = Add<SocialShare>(Obj("SocialShare"));
        saveDataDirector = Add<SaveDataDirector>(Obj("SaveDataDirector"));
        var cameraDirector = Add<CameraDirector>(Obj("CameraDirector"));
        var board = Add<BoardDirector>(Obj("BoardDirector"));
        var crowns = Add<CrownsDispenser>(Obj("CrownsDispenser"));
        var iap = Add<IAPDirector>(Obj("IAPDirector"));
        var rocket = Add<SuperRocket>(Obj("SuperRocket"));
        var facebook = Add<FacebookInstagram>(Obj("FacebookInstagram"));
        Add<FPS>(Obj("FPS"));
        notificationDirector = Add<NotificationDirector>(Obj("NotificationDirector"));
        var congratulation = Add<CongratulationEffect>(Obj("CongratulationEffect"));
        settingsMenu = Add<SettingsMenu>(Obj("SettingsMenu"));
        var pauseMenu = Add<PauseMenu>(Obj("PauseMenu"));
        var quit = Add<QuitPrompt>(Obj("QuitPrompt"));
        var gdpr = Add<GDPRData>(Obj("GDPRData"));
        var spawnIndicator = Add<SpawnIndicator>(Obj("SpawnIndicator"));

        // Cameras: the main camera hangs from the boom that CameraDirector moves.
        var boom = Obj("CameraBoom");
        // The camera is a child of the boom, so moving the boom moves the view.
        var camObj = Obj("Main Camera", boom.transform);
        camObj.tag = "MainCamera";
        mainCamera = Add<Camera>(camObj);
        var uiCamera = Add<Camera>(Obj("UI Camera"));
        cameraDirector.mainDirector = mainDirector;
        cameraDirector.cameraBoom = boom;
        cameraDirector.movementCurve = Linear();
        cameraDirector.shakeAnimationCurve = Linear();
        // Menu and game positions are equal, so a move between them keeps the same view.
        cameraDirector.menuPos = new Vector3(0, 0, -10);
        cameraDirector.gamePos = new Vector3(0, 0, -10);
        cameraDirector.movementTime = 0.5f;
        cameraDirector.mainCamera = mainCamera;
        cameraDirector.uiCamera = uiCamera;

        // Board: 25 floors, a1 bottom-left to e5 top-right.
        var boardParent = Obj("Board");
        board.boardParent = boardParent;
        board.board = Obj("BoardSprite", boardParent.transform);
        Add<SpriteRenderer>(board.board);
        board.boardShadow = Obj("BoardShadow", boardParent.transform);
        board.animateCurve = Linear();
        var floors = new List<GameObject>();
        // Floors are built row by row, so the index is row*5 + col: a1 is 0, e1 is 4, c2 is 7 and
        // e5 is 24. The same array is handed to the spawner.
        for (int row = 0; row < 5; row++)
        {
            for (int col = 0; col < 5; col++)
            {
                var f = Obj("Floor " + (char)('a' + col) + (row + 1), boardParent.transform);
                f.transform.position = new Vector3(CellX[col], CellY[row], 0);
                // Colliders of 0.9 by 1 sit in cells spaced 0.9125 by 1.075, leaving small gaps
                // between neighbours.
                Add<BoxCollider2D>(f).size = new Vector2(0.9f, 1f);
                Add<Floor>(f).sprite1 = Add<SpriteRenderer>(f);
                floors.Add(f);
            }
        }
        board.floors = floors.ToArray();

        // Prefabs, kept under the inactive holder.
        var blockPrefab = BlockPrefab();
        var mergeEffects = Prefab("MergeEffects");
        var merge = Add<MergeEffects>(mergeEffects);
        merge.mergeEffectsParticleSystem1 = Add<ParticleSystem>(Obj("Particles1", mergeEffects.transform));
        merge.mergeEffectsParticleSystem2 = Add<ParticleSystem>(Obj("Particles2", mergeEffects.transform));
        merge.mergeEffectsAudioSource = Audio(mergeEffects);
        var explosion = Prefab("Explosion");
        var explosionEffect = Add<ExplosionEffect>(explosion);
        explosionEffect.explosionAnimation = Anim(explosion);
        explosionEffect.particleSystem1 = Add<ParticleSystem>(explosion);
        explosionEffect.explosionAudio = Audio(explosion);
        var particleSpawn = Prefab("SpawnParticle");
        Add<ParticleSystem>(particleSpawn);
        Add<ParticleShow>(particleSpawn);
        var crownPrefab = Prefab("Crown");
        Add<SpriteRenderer>(crownPrefab);
        var rocketPrefab = Prefab("Rocket");
        Anim(rocketPrefab);

        // Canvases and their layers.
        var canvas = UIObj("Canvas", null);
        // Every layer starts inactive except the consent popup and the tutorial panel.
        // Player.OpenLayers picks the top layer among these by their active state.
        menuCanvas = UIObj("MenuCanvas", canvas.transform, false);
        gameCanvas = UIObj("GameCanvas", canvas.transform, false);
        gameOverCanvas = UIObj("GameOverCanvas", canvas.transform, false);
        settings = UIObj("Settings", canvas.transform, false);
        pause = UIObj("Pause", canvas.transform, false);
        quitPrompt = UIObj("QuitPrompt", canvas.transform, false);
        consentPopup = UIObj("ConsentPopup", canvas.transform);
        var tutorialPanel = UIObj("TutorialPanel", canvas.transform);

        ui.mainDirector = mainDirector;
        ui.socialDirector = social;
        ui.cameraDirector = cameraDirector;
        ui.blocksDirector = blocksDirector;
        ui.boardDirector = board;
        ui.notificationDirector = notificationDirector;
        ui.congratulationEffect = congratulation;
        ui.mainCanvasMenu = menuCanvas;
        ui.mainCanvasGame = gameCanvas;
        ui.mainCanvasGameOver = gameOverCanvas;
        // One raycaster on the root canvas gates input for every layer at once; Player.InputOn
        // reads its enabled flag.
        ui.graphicRaycaster = Add<GraphicRaycaster>(canvas);
        ui.canvasScaler = Add<CanvasScaler>(canvas);
        ui.settingsMenu = settingsMenu;
        ui.pauseMenu = pauseMenu;
        ui.dimInClip = Clip();
        ui.dimOutClip = Clip();
        ui.dimAnimation = Anim(UIObj("Dim", canvas.transform));
        ui.blackDimAnimation = Anim(UIObj("BlackDim", canvas.transform));
        ui.showCanvasMenuClip = Clip();
        ui.hideCanvasMenuClip = Clip();
        ui.canvasMenuAnimation = Anim(menuCanvas);
        ui.showCanvasGameClip = Clip();
        ui.hideCanvasGameClip = Clip();
        ui.canvasGameAnimation = Anim(gameCanvas);
        ui.showGameOverCanvasClip = Clip();
        ui.hideGameOverCanvasGameClip = Clip();
        ui.canvasGameOverAnimation = Anim(gameOverCanvas);
        ui.highScoreText = Text("HighScore", menuCanvas.transform);
        ui.crownsText = Text("Crowns", menuCanvas.transform);
        ui.currentScoreText = Text("Score", gameCanvas.transform);
        ui.crownsTextInGame = Text("CrownsInGame", gameCanvas.transform);
        ui.gameOverScoreText = Text("GameOverScore", gameOverCanvas.transform);
        ui.gameOverComplimentText = Text("Compliment", gameOverCanvas.transform);
        ui.scoreAddAnimation = Anim(ui.currentScoreText.gameObject);
        ui.crownsAddAnimation = Anim(ui.crownsTextInGame.gameObject);
        ui.gameOverTexts = new[]
        {
            "Nice try!", "Good start!", "Well played!", "Great!", "Excellent!", "Superb!", "Amazing!",
            "Brilliant!", "Outstanding!", "Incredible!", "Phenomenal!", "Legendary!", "Unstoppable!", "Grand master!"
        };
        ui.buttonAudioSource = Audio(canvas);
        ui.quitPrompt = quit;
        ui.gdprData = gdpr;
        ui.whiteFlashAnimation = Anim(UIObj("WhiteFlash", canvas.transform));
        ui.rawScreenShotImage = Add<RawImage>(UIObj("Screenshot", gameOverCanvas.transform));

        // Menu canvas.
        Button("Play", menuCanvas.transform, ui.ButtonPlay);
        Button("Settings", menuCanvas.transform, ui.ButtonSettings);
        var leaderboard = Button("Leaderboard", menuCanvas.transform, ui.ButtonLeaderBoard);
        ui.leaderboardSymbolAndroid = UIObj("Android", leaderboard.transform);
        ui.leaderboardSymboliOS = UIObj("iOS", leaderboard.transform);
        Button("ThemeLeft", menuCanvas.transform, themesDirector.ThemesButtonLeft);
        Button("ThemeRight", menuCanvas.transform, themesDirector.ThemesButtonRight);
        themesDirector.unlockWithAdButton = Button("UnlockAd", menuCanvas.transform, themesDirector.ThemesUnlockWithAdButton).gameObject;
        themesDirector.unlockWithCrownsButton = Button("UnlockCrowns", menuCanvas.transform, themesDirector.ThemesUnlockWithCrownsButton).gameObject;
        themesDirector.unlockWithFacebookButton = Button("UnlockFacebook", menuCanvas.transform, themesDirector.ThemesUnlockWithFacebookButton).gameObject;
        themesDirector.unlockWithInstagramButton = Button("UnlockInstagram", menuCanvas.transform, themesDirector.ThemesUnlockWithInstagramButton).gameObject;

        // Game canvas.
        ui.pauseButton = Button("Pause", gameCanvas.transform, pauseMenu.ShowPauseMenuButton).gameObject;
        Button("Rocket", gameCanvas.transform, rocket.InitializeSuperRocket);

        // Game-over canvas.
        Button("Reset", gameOverCanvas.transform, ui.ButtonResetGameFromGameOver);
        Button("Home", gameOverCanvas.transform, ui.ButtonReturnToHomeFromGameOver);
        Button("Share", gameOverCanvas.transform, share.Share);

        // Settings panel.
        settingsMenu.uiDirector = ui;
        settingsMenu.settingsParent = settings;
        settingsMenu.settingsAnimation = Anim(settings);
        settingsMenu.showSettings = Clip();
        settingsMenu.hideSettings = Clip();
        Button("Close", settings.transform, settingsMenu.HideSettingsButton);
        // Each mute button is built by MuteButton, which adds the mute component to the button's
        // own object and fills its fields by name.
        muteAudio = MuteButton<ButtonMuteAudio>("Sound", b => b.ToggleAudioMute());
        muteMusic = MuteButton<ButtonMuteMusic>("Music", b => b.ToggleMusicMute());
        muteVibration = MuteButton<ButtonMuteVibration>("Vibration", b => b.ToggleVibrationMute());
        var consentYes = Button("ConsentYes", settings.transform, settingsMenu.GDPRAdsYes);
        var consentNo = Button("ConsentNo", settings.transform, settingsMenu.GDPRAdsNo);
        // Both checkmarks start hidden. PrintScreen reads their active state to report consent.
        settingsMenu.GDPRCheckmarkYes = UIObj("Checkmark", consentYes.transform, false);
        settingsMenu.GDPRCheckmarkNo = UIObj("Checkmark", consentNo.transform, false);
        Button("Facebook", settings.transform, settingsMenu.FacebookButton);
        settingsMenu.googlePlayServicesButton = Button("SignIn", settings.transform, ui.SignInButton).gameObject;
        settingsMenu.googlePlayServicesLogOutButton = Button("SignOut", settings.transform, ui.SignOutButton).gameObject;
        settingsMenu.restorePurchasesButton = Button("RestorePurchases", settings.transform, () => { }).gameObject;
        // Declared before the button so the click lambda can reach the IAPButton that is added to
        // the same object on the next line. The lambda reads the variable only when clicked, by
        // which time it is set.
        IAPButton noAds = null;
        settingsMenu.noAdsButton = Button("NoAds", settings.transform, () => noAds.PurchaseProduct()).gameObject;
        noAds = Add<IAPButton>(settingsMenu.noAdsButton);
        noAds.productId = "noads";
        // A completed purchase runs both listeners, in the order they were added.
        noAds.onPurchaseComplete.AddListener(p => iap.NoAdsPurchaseCompleted());
        noAds.onPurchaseComplete.AddListener(p => settingsMenu.NoAdsPurchased());
        iap.adsDirector = ads;

        // Pause panel.
        pauseMenu.mainDirector = mainDirector;
        pauseMenu.uiDirector = ui;
        pauseMenu.pauseParent = pause;
        pauseMenu.pauseAnimation = Anim(pause);
        pauseMenu.showPause = Clip();
        pauseMenu.hidePause = Clip();
        Button("Resume", pause.transform, pauseMenu.HidePauseButton);
        Button("Home", pause.transform, pauseMenu.ButtonHome);
        Button("Reset", pause.transform, pauseMenu.ButtonReset);

        // Quit prompt.
        quit.uiDirector = ui;
        quit.quitPromptParent = quitPrompt;
        quit.quitPromptAnimation = Anim(quitPrompt);
        quit.showQuitPromptAnimationClip = Clip();
        quit.hideQuitPromptAnimationClip = Clip();
        Button("Yes", quitPrompt.transform, quit.QuitYesButton);
        Button("No", quitPrompt.transform, quit.HideQuitPromptFromButton);

        // Consent popup: open while the UI says so.
        gdpr.uiDirector = ui;
        gdpr.adsDirector = ads;
        gdpr.GDPRAnimation = Anim(consentPopup);
        gdpr.showGDPRClip = Clip();
        gdpr.showPrivacyPolicyClip = Clip();
        gdpr.hideGDPRclip = Clip();
        // These checkmarks hang under the popup's own Yes and No buttons and start hidden.
        gdpr.yesCheck = UIObj("Checkmark", Button("Yes", consentPopup.transform, gdpr.ButtonSetYes).transform, false);
        gdpr.noCheck = UIObj("Checkmark", Button("No", consentPopup.transform, gdpr.ButtonSetNo).transform, false);
        Button("Privacy", consentPopup.transform, gdpr.ButtonPrivacyPolicy);
        Button("Accept", consentPopup.transform, gdpr.ButtonAccept);

        // Tutorial panels.
        tutorial.mainDirector = mainDirector;
        tutorial.inputDirector = inputDirector;
        // Seven sets, set0 to set6, all hidden at first; PrintScreen reports the first one that is
        // active.
        var sets = Enumerable.Range(0, 7).Select(i => UIObj("set" + i, tutorialPanel.transform, false)).ToArray();
        tutorial.set0 = sets[0];
        tutorial.set1 = sets[1];
        tutorial.set2 = sets[2];
        tutorial.set3 = sets[3];
        tutorial.set4 = sets[4];
        tutorial.set5 = sets[5];
        tutorial.set6 = sets[6];
        tutorial.tutorialAnimation = Anim(tutorialPanel);
        tutorial.tutorialShowArrownsAndTextAnimationClip = Clip();
        tutorial.tutorialHideArrownsAndTextAnimationClip = Clip();
        tutorial.audioSourceTutorial = Audio(tutorialPanel);

        // Themes and the carousel.
        ThemeCarousel();
        themesDirector.adsDirector = ads;
        themesDirector.analyticsDirector = analytics;
        themesDirector.boardDirector = board;
        themesDirector.mainDirector = mainDirector;
        themesDirector.facebookInstagram = facebook;
        themesDirector.saveDataDirector = saveDataDirector;
        themesDirector.unlockCrownsText = Text("UnlockCost", themesDirector.unlockWithCrownsButton.transform);
        themesDirector.unlockButtonAnimation = Anim(UIObj("UnlockButtons", menuCanvas.transform));
        themesDirector.background = Obj("Background");
        themesDirector.backgroundSprite = Add<SpriteRenderer>(themesDirector.background);
        themesDirector.uiImages = new[] { Add<Image>(UIObj("ScorePanel", gameCanvas.transform)) };
        themesDirector.backgroundTextures = new GameObject[0];
        themesDirector.themeText = Text("ThemeName", menuCanvas.transform);
        themesDirector.audioSource = Audio(themesDirector.gameObject);
        // Five themes. Only Classic starts unlocked, each of the others gets exactly one unlock
        // way, and Royal costs 3.
        themesDirector.themes = new[]
        {
            Theme("Classic", new Color(0.2f, 0.25f, 0.35f), t => t.unlocked = true),
            Theme("Sunset", new Color(0.45f, 0.2f, 0.2f), t => t.unlockWithAd = true),
            Theme("Royal", new Color(0.3f, 0.2f, 0.45f), t => { t.unlockWithCrowns = true; t.Cost = 3; }),
            Theme("Forest", new Color(0.15f, 0.35f, 0.2f), t => t.unlockWithFacebook = true),
            Theme("Berry", new Color(0.4f, 0.15f, 0.35f), t => t.unlockWithInstagram = true),
        };

        // Remaining links.
        mainDirector.testMode = testMode;
        mainDirector.inputDirector = inputDirector;
        mainDirector.blocksDirector = blocksDirector;
        mainDirector.spawnerDirector = spawner;
        mainDirector.uiDirector = ui;
        mainDirector.socialDirector = social;
        mainDirector.tutorial = tutorial;
        mainDirector.spawnIndicator = spawnIndicator;
        mainDirector.themesDirector = themesDirector;
        mainDirector.adsDirector = ads;
        mainDirector.socialShare = share;

        blocksDirector.mainDirector = mainDirector;
        blocksDirector.saveDataDirector = saveDataDirector;
        blocksDirector.themesDirector = themesDirector;
        blocksDirector.cameraDirector = cameraDirector;
        blocksDirector.crownsDispenser = crowns;
        // One cell step in each direction, matching the CellX and CellY spacing; Player.Touch
        // drags by fractions of these.
        blocksDirector.offsetUp = new Vector2(0, 1.075f);
        blocksDirector.offsetDown = new Vector2(0, -1.075f);
        blocksDirector.offsetLeft = new Vector2(-0.9125f, 0);
        blocksDirector.offsetRight = new Vector2(0.9125f, 0);
        blocksDirector.movementCurve = Linear();
        // Rises from 0 to 1 at the midpoint and falls back to 0, an out-and-back shape.
        blocksDirector.movementBackCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        blocksDirector.mergeCurveStart = Linear();
        blocksDirector.mergeCurveMiddle = Linear();
        blocksDirector.mergeCurveFinish = Linear();
        blocksDirector.scaleCurve = Linear();
        blocksDirector.syncAnimators = Enumerable.Range(1, 7).Select(i => Add<Animator>(Obj("SyncAnimator" + i, blocksObj.transform))).ToArray();
        blocksDirector.largeExplosionEffect = explosion;
        // Both explosion sizes share one prefab.
        blocksDirector.smallExplosionEffect = explosion;
        blocksDirector.mergeEffectsPrefab = mergeEffects;
        blocksDirector.blockMoveAudioSource = Audio(blocksObj);
        blocksDirector.blockMergeAudioSource = Audio(blocksObj);
        blocksDirector.blockCollideAudioSource = Audio(blocksObj);
        blocksDirector.spawnIndicator = spawnIndicator;
        // 1 << 8 = 256, the mask for BlockLayer.
        blocksDirector.sliderblockLayerMask = 1 << BlockLayer;

        spawner.mainDirector = mainDirector;
        spawner.blocksDirector = blocksDirector;
        spawner.saveDataDirector = saveDataDirector;
        spawner.themesDirector = themesDirector;
        spawner.blockPrefab = blockPrefab;
        spawner.spawningCurve = Linear();
        spawner.spawnAudioSource = Audio(spawner.gameObject);
        // The same floor array as the board, so spawn positions and board cells line up by index.
        spawner.floors = board.floors;
        spawner.particleSpawn = particleSpawn;

        inputDirector.mainDirector = mainDirector;
        inputDirector.mainCamera = mainCamera;

        social.settingsMenu = settingsMenu;
        social.achievementStringAndroid = Enumerable.Range(0, 11).Select(i => "achievement_" + i).ToArray();
        // iOS shares the very same array, with names achievement_0 to achievement_10.
        social.achievementStringIOS = social.achievementStringAndroid;

        spawnIndicator.parent = spawnIndicator.gameObject;
        spawnIndicator.spawnIndicatorAnimation = Anim(spawnIndicator.gameObject);
        spawnIndicator.particle = Add<ParticleSystem>(spawnIndicator.gameObject);

        ads.mainDirector = mainDirector;
        ads.themesDirector = themesDirector;
        share.mainDirector = mainDirector;
        share.uiDirector = ui;

        // A blank mixer named "Master" is created in code.
        mixer = new AudioMixer { name = "Master" };
        saveDataDirector.masterMixer = mixer;

        crowns.uicamera = uiCamera;
        crowns.mainDirector = mainDirector;
        crowns.crown = crownPrefab;
        crowns.crownsTextParent = Obj("CrownsTarget");
        // A fixed world point at (1.5, 4) for the crowns text target.
        crowns.crownsTextParent.transform.position = new Vector3(1.5f, 4f, 0);
        crowns.crownMovementAnimationCurve = Linear();
        // One curve, flat at 0 from start to end.
        crowns.movementXOffsetCurve = new[] { AnimationCurve.Linear(0, 0, 1, 0) };
        crowns.audioSource = Audio(crowns.gameObject);

        rocket.rocket = rocketPrefab;
        rocket.uiDirector = ui;
        rocket.blocksDirector = blocksDirector;
        rocket.rocketAudioSource = Audio(rocket.gameObject);

        notificationDirector.GameOverNotificationAnimation = Anim(notificationDirector.gameObject);
        notificationDirector.notificationDirectorAudioSource = Audio(notificationDirector.gameObject);
        notificationDirector.gameOverText1 = Text("Notification1", gameCanvas.transform);
        notificationDirector.gameOverText2 = Text("Notification2", gameCanvas.transform);
        notificationDirector.gameOverTexts = new[] { "No moves left!", "The board is full!", "Out of space!" };

        congratulation.particleSystems = new[] { Add<ParticleSystem>(congratulation.gameObject) };
        congratulation.audioSource = Audio(congratulation.gameObject);
    }

    T MuteButton<T>(string name, System.Action<T> toggle) where T : MonoBehaviour
    {
        // The click lambda captures mute, which is filled in right after the button exists, before
        // any click can happen.
        T mute = null;
        var button = Button(name, settings.transform, () => toggle(mute));
        mute = button.gameObject.AddComponent<T>();
        var image = button.symbolContent.GetComponent<Image>();
        // Fields are set by name through reflection, so one method serves all three mute types.
        // Each T must declare public instance fields named saveDataDirector, normalColor,
        // disabledColor and symbolImage; otherwise GetField returns null and SetValue throws.
        var type = typeof(T);
        type.GetField("saveDataDirector").SetValue(mute, saveDataDirector);
        type.GetField("normalColor").SetValue(mute, Color.white);
        type.GetField("disabledColor").SetValue(mute, new Color(0.5f, 0.5f, 0.5f));
        type.GetField("symbolImage").SetValue(mute, image);
        return mute;
    }

    static ColorTheme Theme(string id, Color board, System.Action<ColorTheme> unlockWay)
    {
        var gradient = new Gradient();
        // Seven colour keys spread evenly over times 0 to 1 in steps of 1/6, each blended toward
        // white by 30% to 90%. Key 0 is 30% white at time 0 and key 6 is 90% white at time 1,
        // within Unity's eight-key limit; alpha stays 1.
        gradient.SetKeys(Enumerable.Range(0, 7).Select(i => new GradientColorKey(Color.Lerp(board, Color.white, 0.3f + i * 0.1f), i / 6f)).ToArray(),
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        var theme = new ColorTheme { Id = id, Board = board, BlockGradient = gradient };
        // unlockWay sets the theme's single unlock flag, and the cost where one applies.
        unlockWay(theme);
        return theme;
    }

    void ThemeCarousel()
    {
        var carousel = UIObj("ThemeCarousel", menuCanvas.transform);
        ((RectTransform)carousel.transform).sizeDelta = new Vector2(1080, 600);
        var container = UIObj("Container", carousel.transform);
        Add<HorizontalLayoutGroup>(container);
        themeScroll = Add<ScrollRect>(carousel);
        // The ScrollRect moves the container, whose horizontal layout lines up the slides.
        themeScroll.content = (RectTransform)container.transform;
        themeCarousel = Add<HorizontalScrollSnap>(carousel);
        themeCarousel.saveDataDirector = saveDataDirector;
        themeCarousel.offsetCurve = Linear();
        themesDirector.horizontalScrollSnap = themeCarousel;

        // The slide template is built straight under the prefab holder, and its LayoutElement
        // makes each slide at least 600 wide.
        var slide = new GameObject("ThemeSlide", typeof(RectTransform));
        slide.transform.SetParent(prefabs.transform, false);
        Add<LayoutElement>(slide).minWidth = 600;
        var content = UIObj("Content", slide.transform);
        var screen = Add<ThemeContentScreen>(slide);
        screen.color1 = UIObj("Color1", content.transform);
        screen.color2 = UIObj("Color2", content.transform);
        screen.color3 = UIObj("Color3", content.transform);
        Add<Image>(screen.color1);
        Add<Image>(screen.color2);
        Add<Image>(screen.color3);
        screen.lockedIcon = UIObj("Locked", content.transform);
        themesDirector.themeContentScreenPrefab = slide;
    }

    GameObject BlockPrefab()
    {
        var root = Prefab("Block");
        // The tag and layer 8 make blocks match sliderblockLayerMask.
        root.tag = "Block";
        root.layer = BlockLayer;
        Add<BoxCollider2D>(root).size = new Vector2(0.9f, 1f);
        var block = Add<Block>(root);
        // The transforms nest as root, then Pivot, then BlockParent, then ScaleParent, and the
        // body parts hang under ScaleParent.
        block.pivot = Obj("Pivot", root.transform);
        block.blockParent = Obj("BlockParent", block.pivot.transform);
        block.scaleParent = Obj("ScaleParent", block.blockParent.transform);
        var body = block.scaleParent;
        block.blockAnimator = Add<Animator>(root);
        block.movementParticle = Add<ParticleSystem>(Obj("MoveParticle", root.transform));
        block.sortingGroup = Add<UnityEngine.Rendering.SortingGroup>(root);
        block.skinnedMeshRenderer = Add<SkinnedMeshRenderer>(body);
        block.spriteMesh = Add<Anima2D.SpriteMeshInstance>(Obj("Body", body.transform));
        block.blockTopSprites = new[] { Add<SpriteRenderer>(Obj("Top", body.transform)) };
        block.blockBottomSprites = new[] { Add<SpriteRenderer>(Obj("Bottom", body.transform)) };
        // Seven dot sets and eight hair sets, all hidden at first.
        block.dots = Enumerable.Range(1, 7).Select(i => Obj("Dots" + i, body.transform, false)).ToArray();
        block.hairSets = Enumerable.Range(0, 8).Select(i => Obj("Hair" + i, body.transform, false)).ToArray();
        block.dotAnimationCurveIn = Linear();
        block.dotAnimationCurveOut = Linear();
        block.colorAnimationCurve = Linear();
        // The same out-and-back shape as BlocksDirector's movementBackCurve.
        block.movementBackCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        block.crownColor = new Color(1f, 0.8f, 0.2f);
        var trail = Prefab("Trail");
        // The trail template is its own prefab, with a BlockEffects component and a particle
        // system.
        Add<BlockEffects>(trail).moveParticle = Add<ParticleSystem>(trail);
        block.trailPrefab = trail;
        // One trail anchor for each direction, under the body.
        block.trailRight = new[] { Obj("TrailRight", body.transform) };
        block.trailLeft = new[] { Obj("TrailLeft", body.transform) };
        block.trailUp = new[] { Obj("TrailUp", body.transform) };
        block.trailDown = new[] { Obj("TrailDown", body.transform) };
        return root;
    }
}
