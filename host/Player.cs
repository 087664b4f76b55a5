// Does Unity's part for the game: creates the Initializer as the first scene does, runs frames,
// turns typed commands into touches and keys on the top open layer, and prints the screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public class Player
{
    /// <summary>
    /// Set by the builder registered in the constructor, so it stays null until EngineLoop runs
    /// that builder for "Scene01". OpenLayers and InputOn check for null; the other readers of
    /// Scene do not.
    /// </summary>
    public Scene01 Scene { get; private set; }
    /// <summary>
    /// Becomes true on "quit", or when a Wait sees EngineLoop.QuitRequested. Program stops reading
    /// commands once it is set.
    /// </summary>
    public bool Ended { get; private set; }

    readonly bool testMode;

    public Player(string prefsFile, int width = 1080, int height = 1920, int? seed = null, bool testMode = false)
    {
        // The builder lambda below reads this field, so it must be set before the lambda can run.
        this.testMode = testMode;
        // Order matters here: the engine loop is reset, and the prefs path, resolution and
        // optional seed are set, all before the Initializer object exists. Without a seed, Random
        // is left as it is.
        EngineLoop.Reset();
        PlayerPrefs.FilePath = prefsFile;
        Screen.SetResolution(width, height, true);
        if (seed.HasValue) Random.InitState(seed.Value);
        EngineLoop.RegisterScene("Scene01", () => Scene = Scene01.Build(this.testMode));
        new GameObject("Initializer").AddComponent<Initializer>();
    }

    public void Wait(float seconds)
    {
        // Advances game time in fixed frames of EngineLoop.FrameLength. The 1e-4 margin keeps
        // float drift in t from running one extra frame when t ends a hair below seconds. Zero or
        // negative seconds run no frame, and a quit request ends the loop at once.
        for (float t = 0; t < seconds - 1e-4f && !EngineLoop.QuitRequested; t += EngineLoop.FrameLength) EngineLoop.Frame();
        if (EngineLoop.QuitRequested) Ended = true;
    }

    /// <summary>Runs one command, lets 2 s of game time pass and answers with the screen, or an error line.</summary>
    public string Run(string line)
    {
        // Splitting drops repeated spaces, so "tap  c3" still reads as two words.
        string[] words = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string error = null;
        switch (words[0])
        {
            // A command whose word count or number fails its guard falls through to default, so
            // "wait x" or a bare "press" is answered as unknown.
            case "press" when words.Length == 2: error = Press(words[1]); break;
            case "swipe" when words.Length == 3: error = Touch(words[1], words[2]); break;
            case "tap" when words.Length == 2: error = Touch(words[1], null); break;
            case "drag-themes" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float px): error = DragThemes(px); break;
            // "back" has no guard, so any words after it are ignored.
            case "back": EngineLoop.PressKey(KeyCode.Escape); break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s): Wait(s); break;
            case "quit":
                // Prefs are saved here because Program saves only when input runs out.
                PlayerPrefs.Save();
                Ended = true;
                return "";
            default: return "unknown command: " + line + " (press NAME, swipe CELL up|down|left|right, tap CELL, drag-themes PIXELS, back, wait SECONDS, quit)\n";
        }
        // A rejected command returns at once: no game time passes and no screen is printed.
        if (error != null) return error + "\n";
        // Every accepted command, "wait" included, is followed by 2 s more, so "wait 3" advances 5
        // s in all.
        Wait(2);
        return Ended ? "" : PrintScreen();
    }

    /// <summary>The open layers, top first.</summary>
    public List<GameObject> OpenLayers()
    {
        var s = Scene;
        var layers = new List<GameObject>();
        if (s == null) return layers;
        // The consent popup goes on top because of the UI situation alone, without the active
        // check applied to the other layers.
        if (s.uiDirector.menuSituation == UIDirector.MenuSituations.GDPRPopup) layers.Add(s.consentPopup);
        // This fixed order decides which active layer counts as top. For example, with settings
        // open over the menu, settings comes first, so only its buttons can be reached.
        layers.AddRange(new[] { s.quitPrompt, s.settings, s.pause, s.gameOverCanvas, s.menuCanvas, s.gameCanvas }.Where(l => l.activeInHierarchy));
        return layers;
    }

    /// <summary>
    /// Input counts as on exactly when the canvas GraphicRaycaster is enabled. Scene01 puts that
    /// one raycaster on the root canvas, which holds every layer.
    /// </summary>
    public bool InputOn => Scene != null && Scene.uiDirector.graphicRaycaster.enabled;

    public List<ButtonGeneric> ReachableButtons()
    {
        // Only the top layer is searched, which keeps same-named buttons apart. "Home" exists on
        // both pause and game-over, and "Yes"/"No" exist on both the quit prompt and the consent
        // popup.
        var layer = OpenLayers().FirstOrDefault();
        return InputOn && layer != null ? Descendants(layer).Select(g => g.GetComponent<ButtonGeneric>()).Where(b => b != null).ToList() : new List<ButtonGeneric>();
    }

    static IEnumerable<GameObject> Descendants(GameObject g)
    {
        // An inactive object cuts off its whole subtree, so hidden buttons are never yielded. The
        // walk is depth-first, parent before children, in child order.
        if (!g.activeInHierarchy) yield break;
        yield return g;
        foreach (Transform child in g.transform)
        {
            foreach (var d in Descendants(child.gameObject)) yield return d;
        }
    }

    string Press(string name)
    {
        // The first depth-first match wins, compared without case, so "play" finds "Play".
        var button = ReachableButtons().FirstOrDefault(b => string.Equals(b.name, name, System.StringComparison.OrdinalIgnoreCase));
        if (button == null) return "no button '" + name + "' can be reached now";
        // Down, one frame, then up, so the press spans a frame. Neither event carries a position.
        button.OnPointerDown(new PointerEventData(EventSystem.current));
        EngineLoop.Frame();
        button.OnPointerUp(new PointerEventData(EventSystem.current));
        return null;
    }

    static bool Cell(string cell, out Vector3 position)
    {
        position = Vector3.zero;
        // Only a–e followed by 1–5 is accepted. For example, "b4" maps to CellX[1] = -0.9125 and
        // CellY[3] = 1.075.
        if (cell.Length != 2 || cell[0] < 'a' || cell[0] > 'e' || cell[1] < '1' || cell[1] > '5') return false;
        position = new Vector3(Scene01.CellX[cell[0] - 'a'], Scene01.CellY[cell[1] - '1'], 0);
        return true;
    }

    string Touch(string cell, string direction)
    {
        // The cell is lowercased, but the direction is matched as typed, so "C3" works and "Up"
        // does not.
        if (!Cell(cell.ToLowerInvariant(), out Vector3 world)) return "no cell '" + cell + "' (a1 bottom-left … e5 top-right)";
        var blocks = Scene.blocksDirector;
        var steps = new Dictionary<string, Vector3>
        {
            { "up", blocks.offsetUp }, { "down", blocks.offsetDown }, { "left", blocks.offsetLeft }, { "right", blocks.offsetRight }
        };
        Vector3 step = Vector3.zero;
        // A null direction means a tap: step stays zero and the drag loop below never runs.
        if (direction != null && !steps.TryGetValue(direction, out step)) return "no direction '" + direction + "' (up, down, left, right)";
        // This check comes after parsing, so a bad cell or direction is reported even while the
        // board is hidden.
        if (!InputOn || OpenLayers().FirstOrDefault() != Scene.gameCanvas) return "the board can't be reached now";

        var input = Scene.inputDirector;
        Camera camera = Scene.mainCamera;
        input.OnPointerDown(new PointerEventData(EventSystem.current) { position = camera.WorldToScreenPoint(world) });
        EngineLoop.Frame();
        // A swipe drags to a quarter and then half of a cell step, one frame each, and lifts at
        // half. For example, "swipe c3 right" drags at x 0.228 and 0.456 and lifts at 0.456. No
        // frame follows the up; Run's Wait supplies them.
        for (int i = 1; direction != null && i <= 2; i++)
        {
            input.OnDrag(new PointerEventData(EventSystem.current) { position = camera.WorldToScreenPoint(world + step * (0.25f * i)) });
            EngineLoop.Frame();
        }
        input.OnPointerUp(new PointerEventData(EventSystem.current) { position = camera.WorldToScreenPoint(world + step * 0.5f) });
        return null;
    }

    string DragThemes(float pixels)
    {
        if (!InputOn || OpenLayers().FirstOrDefault() != Scene.menuCanvas) return "the theme carousel can't be reached now";
        // The drag is spread over ten frames of pixels/10 each, so 500 gives ten 50-pixel deltas.
        // The same event object goes to the ScrollRect and then to the snap component at each
        // stage.
        var data = new PointerEventData(EventSystem.current) { delta = new Vector2(pixels / 10, 0) };
        Scene.themeScroll.OnBeginDrag(data);
        Scene.themeCarousel.OnBeginDrag(data);
        for (int i = 0; i < 10; i++)
        {
            Scene.themeScroll.OnDrag(data);
            Scene.themeCarousel.OnDrag(data);
            EngineLoop.Frame();
        }
        Scene.themeScroll.OnEndDrag(data);
        Scene.themeCarousel.OnEndDrag(data);
        return null;
    }

    /// <summary>Health by cell, row 5 first; 0 for an empty cell. Blocks scaled to 0 are not shown.</summary>
    public int[,] Board()
    {
        var grid = new int[5, 5];
        // The implicit bool on BlockObject skips missing or destroyed objects.
        foreach (var b in Scene.blocksDirector.GetBlocksInGame().Where(b => b.BlockObject && b.BlockObject.transform.localScale.x > 0))
        {
            Vector3 p = b.Position;
            // Each block goes to the cell whose centre is nearest on each axis, so a block
            // mid-move lands in whichever cell it is closer to. If two blocks resolve to one cell,
            // the later one's health stays.
            int col = Enumerable.Range(0, 5).OrderBy(i => System.Math.Abs(Scene01.CellX[i] - p.x)).First();
            int row = Enumerable.Range(0, 5).OrderBy(i => System.Math.Abs(Scene01.CellY[i] - p.y)).First();
            // The row index is flipped so that row 5 is grid row 0. For example, a block at y 2.15
            // (index 4) goes in grid[0, col].
            grid[4 - row, col] = b.Health;
        }
        return grid;
    }

    public string PrintScreen()
    {
        // Needs Scene to be built already.
        var s = Scene;
        var ui = s.uiDirector;
        var text = new StringBuilder();
        text.AppendLine("---- screen ----");
        text.AppendLine("layers: " + string.Join(", ", OpenLayers().Select(l => l.name)) + "   situation: " + ui.menuSituation);
        // "on" needs both the raycaster enabled and the UI director's buttons not disabled.
        // "(board busy)" is added on its own whenever MainDirector.AllowInput is false.
        text.AppendLine("input: " + (InputOn && !ui.GetButtonsDisabled() ? "on" : "off") + (s.mainDirector.AllowInput() ? "" : " (board busy)"));
        text.AppendLine("score: " + ui.currentScoreText.text + "   high score: " + ui.highScoreText.text + "   crowns: " + ui.crownsText.text);
        var theme = s.themesDirector.GetCurrentTheme();
        text.AppendLine("theme: " + theme.Id + (theme.unlocked ? "" : " (locked)") + "   board colour: " + s.themesDirector.boardDirector.GetBoard().GetComponent<SpriteRenderer>().color);
        var grid = Board();
        for (int r = 0; r < 5; r++)
        {
            text.Append("  " + (5 - r) + " ");
            // A health of 0 prints as ".", the same as an empty cell.
            for (int c = 0; c < 5; c++) text.Append(grid[r, c] == 0 ? " ." : " " + grid[r, c]);
            text.AppendLine();
        }
        text.AppendLine("     a b c d e");
        // Only the first active set of the seven is named.
        var set = new[] { s.tutorial.set0, s.tutorial.set1, s.tutorial.set2, s.tutorial.set3, s.tutorial.set4, s.tutorial.set5, s.tutorial.set6 }.FirstOrDefault(g => g.activeSelf);
        if (set != null) text.AppendLine("tutorial: " + set.name);
        if (s.gameOverCanvas.activeInHierarchy)
        {
            text.AppendLine("game over: score " + ui.gameOverScoreText.text + " - " + ui.gameOverComplimentText.text + " - " + s.notificationDirector.gameOverText1.text);
        }
        if (s.settings.activeInHierarchy)
        {
            var save = s.saveDataDirector;
            // Consent reads "yes" or "no" from whichever checkmark is active, checking yes first,
            // and "-" when neither is.
            text.AppendLine("settings: sound " + (save.GetAudioMute() ? "off" : "on") + ", music " + (save.GetMusicMute() ? "off" : "on")
                + ", vibration " + (save.GetVibrationMute() ? "off" : "on") + ", consent "
                + (s.settingsMenu.GDPRCheckmarkYes.activeSelf ? "yes" : s.settingsMenu.GDPRCheckmarkNo.activeSelf ? "no" : "-"));
        }
        text.AppendLine("buttons: " + string.Join(" ", ReachableButtons().Select(b => b.name)));
        if (GUI.labels.Any()) text.AppendLine("labels: " + string.Join(" | ", GUI.labels));
        return text.ToString();
    }
}
