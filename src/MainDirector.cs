/*
 * Coordinates one session of a sliding, merging block game. Start initializes Memory and restores
 * the saved board, score, crowns and theme, then StartGame spawns either the tutorial layout or
 * three random blocks. A move goes through SetLastTouchedBlock and SetPositionBeforeMove, then
 * PrepareMovement hands the block to blocksDirector and spawns a new block at the stored position.
 * BlockMoved, SpawningFinished and MergeFinished then save the board, queue connection checks and
 * count merges for achievements. A list of CoroutineItem entries tracks named routines, so
 * AllowInput can block moves and Load can suppress saving. Game over is confirmed only after a
 * one-second wait, then runs the screenshot, an optional ad and the game-over screen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class MainDirector : MonoBehaviour {
    [Header("Debug only")] 
    public bool debugSkipMenu;
    /// <summary>
    /// When set, Update forces Time.timeScale to timeScale every frame, and PrepareMovement spawns
    /// a block of spawnBlockHealth at once instead of a random one.
    /// </summary>
    public bool testMode;
    public bool explodeSurroundingBlocks;
    
    public bool gameHasStarted;

    public InputDirector inputDirector;
    public BlocksDirector blocksDirector;
    public SpawnerDirector spawnerDirector;
    public UIDirector uiDirector;
    public SocialDirector socialDirector;
    public Tutorial tutorial;
    public SpawnIndicator spawnIndicator;
    public ThemesDirector themesDirector;
    public AdsDirector adsDirector;
    public SocialShare socialShare;
    public Direction direction;

    private bool hasSpawned;
    private int currentScore;
    private int crowns;
    private float _multiplier;
    private float sessionTimer;
    private float gameOverTimer;
    private bool isAtGameOver;
    private bool gameOverInitialized;
    private bool isCheckingGameOver;
    private GameObject[] trueBlocksInGame;
    /// <summary>
    /// Registry of named routines in flight. AddCoroutine adds entries and each routine must remove
    /// its own entry when it ends, or AllowInput and GetRunningCoroutines keep counting it.
    /// </summary>
    private List<CoroutineItem> _runningCoroutines = new List<CoroutineItem>();
    /// <summary>
    /// Only holds a block that was neither Changed nor Merging when it was set; PrepareMovement
    /// acts on it and BlockMoved clears it.
    /// </summary>
    private SliderBlock _lastTouchedBlock;
    /// <summary>
    /// Where the replacement block spawns after a move; set through SetPositionBeforeMove.
    /// </summary>
    private Vector3 _positionBeforeMove;

    public int testBlockHealth = 1;
    public int spawnBlockHealth = 1;
    public float timeScale = 1.0f;

    /// <summary>
    /// Snapshot of a block and its position, taken by LongCheckGameOver so it can tell after the
    /// wait whether anything moved.
    /// </summary>
    [System.Serializable]
    public class BlockToObserve
    {
        public GameObject blockObject;
        public Vector3 position;
        public BlockToObserve(GameObject m_blockObject, Vector3 m_position)
        {
            blockObject = m_blockObject;
            position = m_position;
        }
    }

    /// <summary>
    /// Rebuilt from scratch on every LongCheckGameOver run.
    /// </summary>
    public List<BlockToObserve> blocksList1 = new List<BlockToObserve>();

    private void Start()
    {
        // Memory must be initialized before Load reads the save.
        Memory.Initialize();
        Load();

        uiDirector.StartUI();

        // Seeds the lifetime counter that MergeFinished increments.
        if (!PlayerPrefs.HasKey("MergesLifetime"))
        {
            PlayerPrefs.SetInt("MergesLifetime", 0);
        }
    }

    private void Update()
    {
        if (testMode)
        {
            Time.timeScale = timeScale;
        }

        // Counts play time since StartGame reset it; GameOverScreenShotDone rounds it for
        // analytics.
        sessionTimer += Time.deltaTime;

        // Polled once per frame; SpawningFinished and MergeFinished call EnqueueCheckConnections
        // on the same director.
        blocksDirector.HandleCheckingQueue();
    }

    private void LateUpdate()
    {
    }


    public void OnApplicationPause(bool pause)
    {
    }


    public void StartGame()
    {
        // Only spawns an opening set when the board is empty, so a board restored by Load is kept
        // as it is.
        if (!blocksDirector.GetBlocksInGame().Any())
        {
            // Without the tutorial flag, the fixed tutorial layout is spawned instead of three
            // random blocks.
            if (!PlayerPrefs.HasKey("HasFinishedTutorial"))
            {
                StartCoroutine(StartTutorialRoutine());
            }
            else
            {
                AnalyticsEvent.GameStart();

                StartCoroutine(StartRoutine());
            }
        }
        
        // These are set even when nothing was spawned.
        gameHasStarted = true;
        sessionTimer = 0f;
    }

    public void OnStartGamePressed()
    {
        string themeId = Memory.LoadSavedTheme();

        themesDirector.SetTheme(themeId);
    }

    public CoroutineItem AddCoroutine(CoroutineName name)
    {
        // Each item gets a fresh Guid, so several entries can share a name and still be removed
        // one at a time.
        CoroutineItem item = new CoroutineItem(name);
        _runningCoroutines.Add(item);

        return item;
    }

    public void RemoveCoroutine(CoroutineItem coroutineItem)
    {
        // Matches by Id. If no entry matches, FirstOrDefault yields null, Remove finds nothing to
        // drop and the list stays unchanged.
        CoroutineItem item = _runningCoroutines.FirstOrDefault(c => c.Id == coroutineItem.Id);
        _runningCoroutines.Remove(item);
    }

    public void RemoveCoroutine(CoroutineName coroutineName)
    {
        // Drops every entry with this name, including entries registered by other routines.
        _runningCoroutines.RemoveAll(r => r.Name == coroutineName);
    }

    /// <summary>
    /// With All, the default, returns the total count; otherwise counts only that name. For
    /// example, two StartRoutine entries and one Loading entry give 2 for StartRoutine and 3 for
    /// All.
    /// </summary>
    public int GetRunningCoroutines(CoroutineName name = CoroutineName.All)
    {
        if (!_runningCoroutines.Any())
        {
            return 0;
        }

        if (name == CoroutineName.All)
        {
            return _runningCoroutines.Count;
        }

        return _runningCoroutines.Count(c => c.Name == name);
    }

    public string GetRunningCoroutineNames()
    {
        // The guard is needed because Aggregate without a seed throws on an empty sequence.
        if (!_runningCoroutines.Any())
        {
            return "nothing is running";
        }

        // Joins the names with semicolons, e.g. StartRoutine;AnimateMove.
        return _runningCoroutines
                    .Select(cr => cr.Name.ToString())
                    .Aggregate((n1, n2) => n1 + ";" + n2);
    }

    public bool AllowInput()
    {
        // Input is allowed only while no AnimateMove and no StartRoutine entries are registered.
        // StartTutorialRoutine also registers as StartRoutine, so it blocks input too.
        return GetRunningCoroutines(CoroutineName.AnimateMove) + GetRunningCoroutines(CoroutineName.StartRoutine) == 0;
    }

    /// <summary>
    /// Spawns three random-health blocks 0.3 s apart and keeps a StartRoutine entry for the whole
    /// sequence, so AllowInput stays false until the third block is spawned.
    /// </summary>
    private IEnumerator<WaitForSeconds> StartRoutine()
    {
        CoroutineItem coroutine = AddCoroutine(CoroutineName.StartRoutine);

        SpawnNewBlock(true);
        spawnerDirector.PlaySpawnAudio();

        yield return new WaitForSeconds(0.3f);

        SpawnNewBlock(true);
        spawnerDirector.PlaySpawnAudio();

        yield return new WaitForSeconds(0.3f);
        
        SpawnNewBlock(true);
        spawnerDirector.PlaySpawnAudio();

        RemoveCoroutine(coroutine);
    }

    private IEnumerator<WaitForSeconds> StartTutorialRoutine()
    {
        // Registered under StartRoutine so AllowInput blocks moves while the layout is built.
        CoroutineItem coroutine = AddCoroutine(CoroutineName.StartRoutine);

        SliderBlock tutorialBlock = SpawnNewBlock(false, 1, new Vector3(-1.825f, -1.074999f, 0f));
        spawnerDirector.PlaySpawnAudio();
        // Must come after SpawnNewBlock, which empties the allowed directions during the tutorial;
        // this leaves the first block able to move only right.
        tutorialBlock.SetAllowedDirections(new Direction[] { Direction.Right });

        yield return new WaitForSeconds(0.3f);

        SpawnNewBlock(false, 3, new Vector3(0.9124998f, 2.149998f, 0f));
        spawnerDirector.PlaySpawnAudio();

        yield return new WaitForSeconds(0.3f);
        
        SpawnNewBlock(false, 3, new Vector3(1.9124998f, 2.149998f, 0f));
        spawnerDirector.PlaySpawnAudio();

        yield return new WaitForSeconds(0.3f);
        
        SpawnNewBlock(false, 5, new Vector3(1.825f, -1.074999f, 0f));
        spawnerDirector.PlaySpawnAudio();

        yield return new WaitForSeconds(0.3f);

        // The tutorial starts only after all four blocks exist, and canvas input is enabled last.
        tutorial.InitializeTutorial();

        yield return new WaitForSeconds(0.3f);

        uiDirector.EnableCanvasInput();

        RemoveCoroutine(coroutine);
    }


    
    /// <summary>
    /// Unlike StartTutorialRoutine, this layout registers no coroutine entry, so AllowInput is not
    /// held false while it spawns.
    /// </summary>
    private IEnumerator<WaitForSeconds> TutorialRoutine2()
    {
        SpawnNewBlock(false, 7, new Vector3(0.9124998f, -2.149998f, 0f));
        spawnerDirector.PlaySpawnAudio();
        yield return new WaitForSeconds(0.3f);

        SpawnNewBlock(false, 7, new Vector3(-0.9124998f, 1.074999f, 0f));
        spawnerDirector.PlaySpawnAudio();
        yield return new WaitForSeconds(0.3f);

        SpawnNewBlock(false, 7, new Vector3(1.825f, -1.074999f, 0f));
        spawnerDirector.PlaySpawnAudio();
        yield return new WaitForSeconds(0.3f);

        SliderBlock tutorialBlock2 = SpawnNewBlock(false, 6, new Vector3(-1.825f, -1.074999f, 0f));
        spawnerDirector.PlaySpawnAudio();
        tutorialBlock2.SetAllowedDirections(new Direction[] { Direction.Right });

        yield return new WaitForSeconds(0.3f);
    }

    public void StartTutorialRoutine2()
    {
        // Clears the board first, so the second layout starts on an empty board.
        ResetGameFromTutorial();

        StartCoroutine(TutorialRoutine2());
    }

    
    public SliderBlock SpawnNewBlock(bool hasRandomHealth, int health = 0, Vector3? position = null, bool skipAnimation = false, bool hidden = false)
    {
        // A null result from spawnerDirector is returned unchanged and is not registered.
        SliderBlock block = spawnerDirector.SpawnBlock(health, hasRandomHealth, position, skipAnimation);

        if (block != null)
        {
            // Tutorial blocks start with no allowed direction; callers grant directions
            // afterwards.
            if (!PlayerPrefs.HasKey("HasFinishedTutorial"))
            {
                block.SetAllowedDirections(new List<Direction>());
            }

            if (hidden)
            {
                // Hidden blocks get zero x and y scale with z kept at 1; Load spawns restored
                // blocks this way.
                block.BlockObject.transform.localScale = new Vector3(0f, 0f, 1f);
            }

            // Registered with blocksDirector so board queries and saves include it.
            blocksDirector.AddBlockToList(block);
        }

        return block;
    }

    public void PrepareMovement()
    {
        // Nothing happens without a selected block, or when the current direction is not one the
        // block allows.
        if (_lastTouchedBlock == null || !_lastTouchedBlock.IsAllowedDirection(direction))
        {
            return;
        }

        blocksDirector.PrepareMovement(_lastTouchedBlock, direction);

        if (testMode)
        {
            // Test mode spawns a fixed-health block at once; normal play spawns a random-health
            // block through WaitAndSpawn.
            SpawnNewBlock(false, spawnBlockHealth, _positionBeforeMove);
            spawnIndicator.HideSpawnIndicator();
        }
        else
        {
            StartCoroutine(WaitAndSpawn(0f));
        }
    }

    /// <summary>
    /// Yields a wait of the given length before spawning, so even with 0 the spawn happens after
    /// the coroutine resumes, not inside the PrepareMovement call.
    /// </summary>
    private IEnumerator<WaitForSeconds> WaitAndSpawn(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        SpawnNewBlock(true, 0, _positionBeforeMove);
        spawnIndicator.HideSpawnIndicator();
    }

    public void BlockMoved()
    {
        // During the tutorial, the moved block is restricted to a one-element array holding the
        // default Direction value, then the tutorial advances.
        if (!PlayerPrefs.HasKey("HasFinishedTutorial"))
        {
            SliderBlock block = GetLastTouchedBlock();
            block.SetAllowedDirections(new Direction[1]);
            tutorial.NextStep();
        }

        // Clearing the selection makes a later PrepareMovement do nothing until a new block is
        // touched.
        SetLastTouchedBlock(null);

        uiDirector.EnableButtons();
    }

    public void SpawningFinished()
    {
        // Skips saving while Load has its Loading entry registered, so restoring blocks does not
        // write the save partway through.
        if (GetRunningCoroutines(CoroutineName.Loading) == 0)
        {
            SaveBlocks();
        }

        blocksDirector.EnqueueCheckConnections();
    }

    public void MergeFinished()
    {
        // An empty board after a merge starts a new three-block opening.
        if (blocksDirector.GetBlocksInGame().Count == 0)
        {
            StartCoroutine(StartRoutine());
        }
        blocksDirector.EnqueueCheckConnections();

        SaveBlocks();

        // The counter persists in PlayerPrefs across sessions.
        int mergesLifetime = PlayerPrefs.GetInt("MergesLifetime") + 1;

        PlayerPrefs.SetInt("MergesLifetime", mergesLifetime);

        // Only exact matches count, so each achievement is reported once as the counter reaches
        // it. For example, the 20th lifetime merge reports achievement 2 and the 21st reports
        // nothing.
        if (mergesLifetime == 5)
        {
            socialDirector.ReportAchievement(1);
        }
        else if (mergesLifetime == 20)
        {
            socialDirector.ReportAchievement(2);
        }
        else if (mergesLifetime == 100)
        {
            socialDirector.ReportAchievement(3);
        }
        else if (mergesLifetime == 200)
        {
            socialDirector.ReportAchievement(4);
        }
        else if (mergesLifetime == 600)
        {
            socialDirector.ReportAchievement(5);
        }
        else if (mergesLifetime == 1000)
        {
            socialDirector.ReportAchievement(6);
        }
        else if (mergesLifetime == 2000)
        {
            socialDirector.ReportAchievement(7);
        }
        else if (mergesLifetime == 4000)
        {
            socialDirector.ReportAchievement(8);
        }
        else if (mergesLifetime == 7000)
        {
            socialDirector.ReportAchievement(9);
        }
        else if (mergesLifetime == 12000)
        {
            socialDirector.ReportAchievement(10);
        }

        uiDirector.EnableButtons();
    }

    #region GameOver

    /// <summary>
    /// Counts objects tagged Block. More than 24 starts the delayed check with buttons disabled;
    /// fewer re-enables input and clears the check state at once.
    /// </summary>
    public void CheckForGameOver()
    {
        isCheckingGameOver = true;
        trueBlocksInGame = GameObject.FindGameObjectsWithTag("Block");
        
        if (trueBlocksInGame.Count() > 24)
        {
            uiDirector.DisableButtons();
            StartCoroutine(LongCheckGameOver(0.45f));
        }
        else
        {
            uiDirector.EnableCanvasInput();
            uiDirector.EnableButtons();
            isCheckingGameOver = false;
            gameOverTimer = 0f;
        }
    }

    /// <summary>
    /// Queries the scene again after the wait, so blocks destroyed in the meantime are not counted.
    /// </summary>
    private bool IsThere25Blocks()
    {
        GameObject[] checkBlocksInGame = GameObject.FindGameObjectsWithTag("Block");
        if (checkBlocksInGame.Count() > 24)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Game over needs the board to stay full and still for one second: at least 25 blocks must
    /// remain, and every snapshotted block must still exist at its snapshot position. Any change
    /// re-enables the buttons instead.
    /// </summary>
    private IEnumerator<WaitForSeconds> LongCheckGameOver(float seconds)
    {
        bool shouldGameOver = true;

        blocksList1.Clear();

        foreach(GameObject block in trueBlocksInGame)
        {
            if (block != null)
            {
                BlockToObserve blockToObserve = new BlockToObserve(block, block.transform.position);
                blocksList1.Add(blockToObserve);
            }
            else
            {
                // Unity reports destroyed objects as null, so a block that is already gone cancels
                // game over.
                shouldGameOver = false;
            }
        }

        yield return new WaitForSeconds(1f);

        if (IsThere25Blocks())
        {
            foreach (BlockToObserve block in blocksList1)
            {
                // Exact Vector3 comparison, so any displacement or destruction during the wait
                // cancels game over.
                if (block.blockObject == null || block.position != block.blockObject.transform.position)
                {
                    shouldGameOver = false;
                }
            }
        }
        else
        {
            shouldGameOver = false;
        }


        if (shouldGameOver)
        {
            GameOver();
        }
        else if (!shouldGameOver)
        {
            uiDirector.EnableButtons();
        }

        // Reset on both outcomes.
        isCheckingGameOver = false;
        gameOverTimer = 0f;
    }
    
    /// <summary>
    /// Locks all input, hides the pause menu and sets isAtGameOver, which stays set until
    /// GameOverScreenShotDone or SkippableAdShowedOrSkippedOrErrored shows the game-over screen.
    /// </summary>
    public void GameOver()
    {
        print("GAME OVER");

        uiDirector.DisableCanvasInput();
        uiDirector.DisableButtons();
        uiDirector.HidePauseMenuInstantly();
        isAtGameOver = true;
        gameOverInitialized = true;
        socialShare.Screenshot();
    }

    public void GameOverScreenShotDone()
    {
        Memory.CleanMemory();

        // Reports play time rounded to whole seconds, e.g. 83.6 s becomes 84.
        AnalyticsEvent.LevelFail("failed", new Dictionary<string, object>() { { "seconds_played", Mathf.Round(sessionTimer) } });

        print("SCREENSHOT TAKEN");

        // Without NoAds, an ad is shown and isAtGameOver stays set, so
        // SkippableAdShowedOrSkippedOrErrored shows the game-over screen later. With NoAds, the
        // screen is shown here at once.
        if (!PlayerPrefs.HasKey("NoAds"))
        {
            adsDirector.ShowSkippableVideoAtGameOverOrReset();
        }
        else
        {
            uiDirector.GameOver(currentScore);
            isAtGameOver = false;
        }
    }

    public void SkippableAdShowedOrSkippedOrErrored()
    {
        // The flag makes this run once per game over and ignore calls when no game over is
        // pending, such as after a pause-menu reset.
        if (isAtGameOver)
        {
            uiDirector.GameOver(currentScore);
            isAtGameOver = false;
        }
    }

    public void ResetGameFromPauseMenu()
    {
        // Requesting the ad does not delay the reset; ResetGame follows in the same call.
        if (!PlayerPrefs.HasKey("NoAds"))
        {
            adsDirector.ShowSkippableVideoAtGameOverOrReset();
        }
        ResetGame();
    }

    /// <summary>
    /// Clears the board and saved state, zeroes the score, then calls StartGame, which spawns an
    /// opening set if the board is empty.
    /// </summary>
    public void ResetGame()
    {
        blocksDirector.ResetGame();
        Memory.CleanMemory();

        currentScore = 0;
        uiDirector.SetCurrentScore(currentScore);
        uiDirector.WhiteFlash();
        gameOverInitialized = false;
        StartGame();
    }

    /// <summary>
    /// Unlike ResetGame, this does not call StartGame, because StartTutorialRoutine2 spawns the
    /// next layout itself; the score is set silently.
    /// </summary>
    public void ResetGameFromTutorial()
    {
        blocksDirector.ResetGame();
        Memory.CleanMemory();
        currentScore = 9;
        uiDirector.SetCurrentScoreSilent(currentScore);
        gameOverInitialized = false;
    }

    /// <summary>
    /// Like ResetGame, but without calling StartGame or touching gameOverInitialized.
    /// </summary>
    public void ResetGameWithNoStart()
    {
        blocksDirector.ResetGame();
        Memory.CleanMemory();
        currentScore = 0;
        uiDirector.SetCurrentScoreSilent(currentScore);
    }

    public void ResetBoard()
    {
        blocksDirector.ResetGame();
    }

    #endregion

    public void SpawnTestBlock(Vector3 position)
    {
        SpawnNewBlock(false, testBlockHealth, position);
    }

    public void SetPositionBeforeMove(Vector3 position)
    {
        _positionBeforeMove = position;
    }

    public SliderBlock GetLastTouchedBlock()
    {
        return _lastTouchedBlock;
    }

    public void SetLastTouchedBlock(GameObject block)
    {
        SliderBlock sliderBlock = blocksDirector.GetBlock(block);
        // A block that is Changed or Merging cannot be selected, so PrepareMovement ignores it;
        // Load marks every restored block Changed.
        _lastTouchedBlock = sliderBlock != null && !sliderBlock.Changed && !sliderBlock.Merging ? sliderBlock : null;
    }

    public bool PositionHasBlock(Vector3 position)
    {
        return blocksDirector.PositionHasBlock(position);
    }

    /// <summary>
    /// Saves the current score and crowns after every addition. The high score is shown and
    /// reported only when the new total beats Memory's stored value, e.g. a stored 120 and a total
    /// of 125 report 125.
    /// </summary>
    public void AddScore(int m_scoreToAdd)
    {
        currentScore += m_scoreToAdd;
        uiDirector.SetCurrentScore(currentScore);

        int highScore = Memory.LoadHighScore();

        if (currentScore > highScore)
        {
            highScore = currentScore;
            uiDirector.SetHighScore(highScore);
            socialDirector.ReportHighscore(highScore);
        }

        SaveScores();
    }

    public void AddCrown()
    {
        crowns++;
        uiDirector.SetCrowns(crowns, false);

        SaveScores();
    }

    public float GetMultiplier()
    {
        return _multiplier;
    }

    private void AddMultiplier(float amount)
    {
        _multiplier += amount;
    }

    private void ResetMultiplier()
    {
        _multiplier = 0f;
    }

    private void SaveScores()
    {
        Memory.SaveScore(currentScore, crowns);
    }

    private void SaveBlocks()
    {
        Memory.SaveBlocks(blocksDirector.GetBlocksInGame());
    }

    public int GetCrowns()
    {
        return crowns;
    }

    /// <summary>
    /// Updates the field, the UI and Memory together; Load uses this to restore the saved count.
    /// </summary>
    public void SetCrowns(int crownsamount)
    {
        crowns = crownsamount;
        uiDirector.SetCrowns(crowns, true);
        Memory.SaveCrowns(crowns);
    }

    /// <summary>
    /// Registers a Loading entry for its whole duration so SpawningFinished skips saving. The score
    /// is restored only once the tutorial flag exists; otherwise it starts at 0.
    /// </summary>
    private bool Load()
    {
        CoroutineItem coroutine = AddCoroutine(CoroutineName.Loading);

        bool hasSavedGame = false;

        SaveData saveData = Memory.Load();

        if (PlayerPrefs.HasKey("HasFinishedTutorial"))
        {
            currentScore = saveData.Score;
        }
        else
        {
            currentScore = 0;
        }

        uiDirector.SetCurrentScore(currentScore);

        uiDirector.SetHighScore(saveData.HighScore);
        
        SetCrowns(saveData.Crowns);
        
        themesDirector.SetTheme(saveData.CurrentThemeId);

        if (saveData.Blocks.Any() && PlayerPrefs.HasKey("HasFinishedTutorial"))
        {
            // Restored blocks skip the spawn animation and start hidden.
            saveData.Blocks.ForEach(b =>
            {
                SpawnNewBlock(false, b.Health, b.Position, true, true);
            });

            hasSavedGame = true;
        }
        
        // Marks every block on the board Changed, which stops SetLastTouchedBlock from selecting
        // any of them.
        blocksDirector.GetBlocksInGame().ForEach(b => {
            b.Changed = true;
        });

        RemoveCoroutine(coroutine);

        // True only when saved blocks were spawned.
        return hasSavedGame;
    }

    private bool GetLoadGame()
    {
        return bool.Parse(PlayerPrefs.GetString("Load", "false"));
    }

    private void SetLoadGame(bool load)
    {
        PlayerPrefs.SetString("Load", load.ToString());
    }

    /// <summary>
    /// The flag must be set before ResetGame, because StartGame checks it to choose three random
    /// blocks over the tutorial layout.
    /// </summary>
    public void TutorialFinished()
    {
        PlayerPrefsX.SetBool("HasFinishedTutorial", true);
        ResetGame();
        uiDirector.TutorialFinished();
    }
}
