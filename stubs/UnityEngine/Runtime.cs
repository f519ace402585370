// Stands in for Unity's runtime services: time, input, application, logging, prefs, GUI and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += seconds;
        }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>The frame driver sets the input before a frame; presses last that one frame.</summary>
    public static class Input
    {
        static bool _held, _down;
        static HashSet<KeyCode> _keys = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 is ever reported here, so any other button gives false, unlike Unity,
        /// which also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;

        public static bool GetMouseButton(int button) => button == 0 && _held;

        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);

        public static void SetMouseButton(bool held)
        {
            _down = held && !_held;
            _held = held;
        }

        public static void PressKey(KeyCode key) => _keys.Add(key);

        internal static void EndFrame()
        {
            _down = false;
            _keys.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at false in this stub, unlike Unity, which gives true when run inside the Editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>Set by Quit; the start ends its run when it sees it.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Only logs the address in this stub, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        public static void LoadLevel(string name) => EngineLoop.RequestScene(name);
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the start prints them.</summary>
        public static Action<string> logHandler = Console.WriteLine;

        /// <summary>This run is a development build.</summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => logHandler(message == null ? "Null" : message.ToString());

        public static void LogError(object message) => logHandler("Error: " + message);

        public static void LogException(Exception exception) => logHandler("Exception: " + exception);
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The text of the last label drawn, kept so the start can show it.</summary>
        public static string lastLabel;

        /// <summary>
        /// Nothing is drawn here, and the position and style are ignored, unlike Unity, which draws
        /// the label on screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    /// <summary>Keeps values in a JSON file whose path the setting UNITY_PREFS_FILE gives.</summary>
    public static class PlayerPrefs
    {
        public static string filePath = Environment.GetEnvironmentVariable("UNITY_PREFS_FILE") ?? "PlayerPrefs.json";
        static Dictionary<string, string> _values;

        static Dictionary<string, string> Values => _values ??= File.Exists(filePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = "i:" + value;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;

        public static void SetString(string key, string value) => Values[key] = "s:" + value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllText(filePath, JsonSerializer.Serialize(Values));
    }

    public class HideInInspector : Attribute
    {
    }

    public class MultilineAttribute : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
