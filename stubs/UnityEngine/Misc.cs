// Stand-in for the engine: time, application, preferences, input, logging, gizmos, coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Simulated time: every frame lasts 0.02 s.</summary>
    public static class Time
    {
        public static float deltaTime { get { return Player.Step; } }
        public static float fixedDeltaTime { get { return Player.Step; } }
        public static float time { get { return (float)Player.mTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Player.mTime - Player.mLevelLoadTime); } }
        /// <summary>
        /// This is the simulated clock, so it moves only with simulated frames and always equals
        /// Time.time, unlike Unity, where it measures real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Player.mTime; } }
    }

    public static class Application
    {
        /// <summary>
        /// Always false here, while Unity returns true when running inside its editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int loadedLevel { get { return Player.mLoadedLevel; } }
        public static string loadedLevelName { get { return Player.mLoadedLevelName; } }

        /// <summary>At once from the host; at the end of the frame from a script.</summary>
        public static void LoadLevel(int index)
        {
            Player.RequestLevel(index, null);
        }

        public static void LoadLevel(string name)
        {
            Player.RequestLevel(-1, name);
        }
    }

    /// <summary>In memory only.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return mValues.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { mValues[key] = value; }
        public static void SetFloat(string key, float value) { mValues[key] = value; }
        public static void DeleteAll() { mValues.Clear(); }
    }

    /// <summary>Keys exist only as pressed by Player.PressKey, for one frame; axes hold what the host set.</summary>
    public static class Input
    {
        public static bool anyKeyDown { get { return Player.mAnyKeyDown; } }

        public static float GetAxis(string axisName)
        {
            return Player.mAxes.GetValueOrDefault(axisName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Player.mButtonDown == buttonName;
        }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        /// <summary>
        /// The context object is ignored by all three methods, whereas Unity uses it to link the
        /// console entry to that object.
        /// </summary>
        public static void Log(object message, Object context = null) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message, Object context = null) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message, Object context = null) { Console.Out.WriteLine("Error: " + message); }
    }

    /// <summary>Editor drawing: nothing to draw here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal double mResumeAt;
        internal int mFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] mNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "LevelCollider", "Seagrass", "Dron", "Hero", "Robot" };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(mNames, layerName);
        }
    }
}
