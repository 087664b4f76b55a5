// The tests' one helper: a start of the game on the host's Scene01 with a fresh prefs file and a
// fixed seed, the console kept for the stand-ins' lines, and boards written as text.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static Game()
    {
        Directory.CreateDirectory(Dir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) =>
        {
            Directory.Delete(Dir, true);
            Directory.Delete(Application.temporaryCachePath, true); // the stand-in's screenshot folder
        };
    }

    public readonly Player P;
    public readonly string Prefs;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter stdout = Console.Out;

    /// <summary>
    /// Starts the game and lets 2 s pass. A new prefs file gets the tutorial done and consent given
    /// unless told otherwise; a board ("..1.2 ..... ..... ..... 22.3.": rows 5 to 1, a digit is a
    /// block's health) is saved the way the game saves it; setup runs before the first frame.
    /// </summary>
    public Game(string board = null, string prefs = null, bool played = true, bool consent = true,
        int width = 1080, int height = 1920, bool testMode = false, Action setup = null, float wait = 2)
    {
        Prefs = prefs ?? Path.Combine(Dir, Guid.NewGuid() + ".json");
        Console.SetOut(log);
        P = new Player(Prefs, width, height, 1, testMode);
        if (prefs == null && played) PlayerPrefs.SetInt("HasFinishedTutorial", 1);
        if (prefs == null && consent) PlayerPrefs.SetInt("DataCollectionAllowed", 1);
        if (board != null)
        {
            var rows = board.Split(' ');
            var saved = from r in Enumerable.Range(0, 5) from c in Enumerable.Range(0, 5) where rows[r][c] != '.'
                        select JsonUtility.ToJson(new SavedSliderBlock { Health = rows[r][c] - '0', Position = new Vector3(Scene01.CellX[c], Scene01.CellY[4 - r], 0) });
            PlayerPrefs.SetString("blocks", JsonHelper.ToJson(saved.ToArray()));
        }
        setup?.Invoke();
        P.Wait(wait);
    }

    public Scene01 S => P.Scene;
    public UIDirector UI => P.Scene.uiDirector;
    public string Log => log.ToString().Replace("\r\n", "\n");
    public void Mark() => log.GetStringBuilder().Clear();
    public string Situation => UI.menuSituation.ToString();
    public string Layers => string.Join(" ", P.OpenLayers().Select(l => l.name));
    public string Buttons => string.Join(" ", P.ReachableButtons().Select(b => b.name));
    public string Score => UI.currentScoreText.text;
    public int Blocks => S.blocksDirector.GetBlocksInGame().Count;

    /// <summary>Runs the commands, each of which must reach its button or cell; answers the last screen.</summary>
    public string Do(params string[] commands)
    {
        string screen = "";
        foreach (var command in commands)
        {
            screen = P.Run(command);
            Assert.True(screen == "" || screen.StartsWith("---- screen"), command + ": " + screen);
        }
        return screen;
    }

    /// <summary>The board as text, rows 5 to 1.</summary>
    public string Grid
    {
        get
        {
            var b = P.Board();
            return string.Join(" ", Enumerable.Range(0, 5).Select(r => string.Concat(Enumerable.Range(0, 5).Select(c => b[r, c] == 0 ? '.' : (char)('0' + b[r, c])))));
        }
    }

    /// <summary>Asserts the board; '?' in the expected board stands for any new block (health 1-6).</summary>
    public void Is(string expected)
    {
        string actual = Grid;
        var e = expected.ToCharArray();
        for (int i = 0; i < e.Length && i < actual.Length; i++)
        {
            if (e[i] == '?' && actual[i] >= '1' && actual[i] <= '6') e[i] = actual[i];
        }
        Assert.Equal(new string(e), actual);
    }

    public int Cell(string cell) => P.Board()[5 - (cell[1] - '0'), cell[0] - 'a'];

    public static Vector3 World(string cell) => new Vector3(Scene01.CellX[cell[0] - 'a'], Scene01.CellY[cell[1] - '1'], 0);

    /// <summary>
    /// Touches the cell and drags 0.5 world units at the angle the input reads (0 up, 90 left, 180
    /// down, 270 right), in one frame, as a finger can; then lets go and, unless told not to, waits 2 s.
    /// </summary>
    public void Drag(string cell, float angle, bool wait = true)
    {
        Camera camera = S.mainCamera;
        Vector3 from = World(cell);
        double a = angle * Math.PI / 180;
        Vector3 to = from + new Vector3((float)-Math.Sin(a), (float)Math.Cos(a), 0) * 0.5f;
        S.inputDirector.OnPointerDown(new PointerEventData(EventSystem.current) { position = camera.WorldToScreenPoint(from) });
        EngineLoop.Frame();
        S.inputDirector.OnDrag(new PointerEventData(EventSystem.current) { position = camera.WorldToScreenPoint(to) });
        S.inputDirector.OnPointerUp(new PointerEventData(EventSystem.current) { position = camera.WorldToScreenPoint(to) });
        if (wait) P.Wait(2);
    }

    /// <summary>Runs frames until the condition holds (at most the given seconds); answers whether it did.</summary>
    public bool WaitUntil(Func<bool> condition, float seconds = 10)
    {
        for (float t = 0; t < seconds && !condition(); t += EngineLoop.FrameLength) EngineLoop.Frame();
        return condition();
    }

    public void Dispose() => Console.SetOut(stdout);
}
