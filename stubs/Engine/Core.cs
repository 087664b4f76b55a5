// Stand-in for Unity's static services: Time, Screen, Input, Application, Debug, GUI, PlayerPrefs
// (kept in one file), JsonUtility (on System.Text.Json), SceneManager and the attributes the scripts
// carry.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once, while Unity applies a new resolution only after the current
            // frame ends.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always Android here, where Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "unity-cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Prints the link instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => System.Console.WriteLine("[url] " + url);

        /// <summary>Saves PlayerPrefs, as Unity does at quit, and asks the host to end.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogException(System.Exception exception) => System.Console.WriteLine("[exception] " + exception);
    }

    public static class GUI
    {
        /// <summary>The labels drawn in this frame's OnGUI, for the host to print.</summary>
        public static readonly List<string> labels = new List<string>();

        public static int depth { get; set; }
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string file;

        /// <summary>Set by the host: the file the prefs are read from now and written to by Save.</summary>
        public static string FilePath
        {
            get => file;
            set
            {
                file = value;
                store = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
            }
        }

        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            store.ints.Remove(key);
            store.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            store.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            store.strings[key] = value;
        }

        public static void Save()
        {
            // Nothing is written until the host sets FilePath, while Unity saves without that.
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(options) { WriteIndented = true };

        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// Writes public fields and public settable properties, while Unity writes only
        /// serializable fields (private ones marked SerializeField included) and never properties.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : System.Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RequireComponent : System.Attribute
    {
        public RequireComponent(System.Type type) { }
    }

    public class AddComponentMenu : System.Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Ends the current scene's objects and builds the named one at the end of this frame.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}
