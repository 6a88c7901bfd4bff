// Stand-in for Unity (not Unity's code): Time, Screen, Input and PlayerPrefs. The host (UnityHost)
// advances the simulated clock by 1/30 s a frame and sets the screen and the input of each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frameTime = 1f / 30f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance()
        {
            frameCount++;
            // This grows by the fixed frame time, like game time but without timeScale. Unity's
            // realtimeSinceStartup follows the wall clock.
            realtimeSinceStartup += frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touchesValue = new Touch[0];
        internal static Vector3 mousePositionValue;
        internal static readonly bool[] hostButtons = new bool[3];
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] previousButtons = new bool[3];
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return touchesValue.Length; } }
        public static Touch[] touches { get { return (Touch[])touchesValue.Clone(); } }
        public static Touch GetTouch(int index) { return touchesValue[index]; }
        public static Vector3 mousePosition { get { return mousePositionValue; } }

        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !previousButtons[button]; }

        /// <summary>Only the default "Fire1" button: the left mouse button.</summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && buttons[0]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void BeginFrame()
        {
            Array.Copy(buttons, previousButtons, 3);
            Array.Copy(hostButtons, buttons, 3);
            keysDown.Clear();
            keysDown.UnionWith(hostKeys);
            hostKeys.Clear();
        }

        internal static void Reset()
        {
            touchesValue = new Touch[0];
            mousePositionValue = Vector3.zero;
            Array.Clear(hostButtons, 0, 3);
            Array.Clear(buttons, 0, 3);
            Array.Clear(previousButtons, 0, 3);
            hostKeys.Clear();
            keysDown.Clear();
        }
    }

    /// <summary>Kept in a file in persistentDataPath, one "kind key value" line a key.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Uri.UnescapeDataString(parts[1]);
                        string value = Uri.UnescapeDataString(parts[2]);
                        values[key] = parts[0] == "i" ? int.Parse(value) : (object)value;
                    }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

        public static void Save()
        {
            if (values == null) return;
            File.WriteAllLines(FilePath, values.Select(pair => (pair.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(pair.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        internal static void Unload() { values = null; }
    }
}
