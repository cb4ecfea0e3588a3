// Stand-in for the Unity engine (UnityEngine): not Unity's code. Input (given by the host for each frame), Time,
// PlayerPrefs kept in a JSON file, Resources read from the Resources folder beside the program, Debug printing to the
// console, and Application. Members marked "host" are not Unity's: they let the host drive the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool buttonDown, button, buttonUp;
        internal static bool pointerOverUI;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButton(int button) => button == 0 && Input.button;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;

        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>Host: the pointer in the next frame, at a screen point, its button going down, held or released.</summary>
        public static void SetPointer(Vector3 position, bool down, bool held, bool up, bool overUI = false)
        {
            mousePosition = position;
            buttonDown = down;
            button = held;
            buttonUp = up;
            pointerOverUI = overUI;
        }

        /// <summary>Host: the scroll wheel turns in the next frame.</summary>
        public static void Scroll(float delta) => mouseScrollDelta = new Vector2(0, delta);

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonDown = button = buttonUp = false;
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string filePath;

        /// <summary>Host: the file that keeps the prefs; the setting PLAYERPREFS_FILE, else playerprefs.json beside the program.</summary>
        public static string FilePath
        {
            get => filePath ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
            set { filePath = value; store = null; }
        }

        static Store Prefs => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { DeleteKey(key); Prefs.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Prefs.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Prefs.strings[key] = value; }
        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
        public static void DeleteAll() => store = new Store();
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));

        public static void DeleteKey(string key)
        {
            Prefs.ints.Remove(key);
            Prefs.floats.Remove(key);
            Prefs.strings.Remove(key);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Resources/path.txt beside the program, where the build copies the game's resources.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return systemTypeInstance == typeof(TextAsset) && File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static event Action quitting;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit()
        {
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }
}
