// The start: reads the options, starts the player and runs one typed command a line from standard
// input, printing the screen after each.
using System.Globalization;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "prefs.json";
        int width = 1080, height = 1920;
        int? seed = null;
        bool testMode = false;
        // Each valued option needs a following argument. A valued option given last, or any
        // unknown word, drops to default and exits with 2 before the player is made.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--prefs" when i + 1 < args.Length: prefs = args[++i]; break;
                case "--screen" when i + 1 < args.Length:
                    // The size is given as WIDTHxHEIGHT, so "720x1280" gives width 720 and height
                    // 1280.
                    string[] size = args[++i].Split('x');
                    width = int.Parse(size[0], CultureInfo.InvariantCulture);
                    height = int.Parse(size[1], CultureInfo.InvariantCulture);
                    break;
                case "--seed" when i + 1 < args.Length: seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--test-mode": testMode = true; break;
                default:
                    System.Console.Error.WriteLine("usage: Host [--prefs FILE] [--screen WxH] [--seed N] [--test-mode]");
                    return 2;
            }
        }

        var player = new Player(prefs, width, height, seed, testMode);
        // Two seconds pass before the first screen, giving start-up frames to run.
        player.Wait(2);
        System.Console.Write(player.PrintScreen());
        string line;
        while (!player.Ended && (line = System.Console.ReadLine()) != null)
        {
            // Each command is echoed before its answer, so the output reads as a transcript.
            System.Console.WriteLine("> " + line);
            System.Console.Write(player.Run(line));
        }
        // This runs only when input ran out, because "quit" already saves in Player.Run.
        if (!player.Ended) UnityEngine.PlayerPrefs.Save();
        return 0;
    }
}
