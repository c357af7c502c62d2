// Stand-in for Unity's runtime services: Time, Input, Random, Debug, Application, Screen, JsonUtility.
// Members that only the host calls say so.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static int frameCount;

        public static float deltaTime { get { return Host.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
    }

    public enum KeyCode
    {
        None,
        BackQuote
    }

    public static class Input
    {
        static Dictionary<string, float> held = new Dictionary<string, float>();
        static HashSet<string> pressed = new HashSet<string>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0; }
        public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
        /// <summary>
        /// Unity smooths keyboard and joystick axes over time. This stub returns the raw held value
        /// unchanged.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            return held.TryGetValue(axisName, out value) ? value : 0;
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        // Host only: holds a button (value 1) or sets an axis until released
        public static void Hold(string name, float value = 1)
        {
            if (!held.ContainsKey(name))
            {
                pressed.Add(name);
            }
            held[name] = value;
        }

        // Host only: lets go of a button or axis
        public static void Release(string name)
        {
            held.Remove(name);
        }

        // Host only: a key pressed in the next frame
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            keysDown.Clear();
        }

        internal static void ReleaseAll()
        {
            held.Clear();
            EndFrame();
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random(1);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static float value { get { return (float)generator.NextDouble(); } }

        public static float Range(float min, float max)
        {
            // NextDouble never reaches 1, so max is never returned here, while Unity's float Range
            // can return max.
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0, 2 * Mathf.PI);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }

    // Prints each line to stdout with its frame number
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[" + Time.frameCount + "] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[" + Time.frameCount + "] warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("[" + Time.frameCount + "] error: " + message); }
    }

    public static class Application
    {
        // The host and tests may point it elsewhere
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BeatEmUp");

        public static bool isEditor { get { return false; } }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
    }

    // Public fields, as Unity's JsonUtility writes them
    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool pretty)
        {
            // With IncludeFields and only read-only properties ignored, public settable properties
            // are written too. Unity's JsonUtility writes only public and [SerializeField] fields,
            // never properties.
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, IgnoreReadOnlyProperties = true };
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options(false));
        }
    }
}
