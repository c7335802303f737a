// Stand-in for Unity's application, screen, time, input and PlayerPrefs (Unity is not here): values the host sets
// and the scripts read. PlayerPrefs live in memory; the host loads and saves them as one plain text file.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        /// <summary>
        /// A field the host may set, starting at Android, unlike Unity, where it is read-only and
        /// reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor; }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The size changes at once and the fullscreen flag is ignored, unlike Unity, which applies
        /// the new resolution and mode at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier = Rendering.GraphicsTier.Tier3;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        internal static float time;
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return EngineHost.Keys.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return EngineHost.MouseButtons.Contains(button);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            EngineHost.Axes.TryGetValue(axisName, out value);
            return value;
        }

        public static int touchCount
        {
            get { return EngineHost.Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return EngineHost.Touches[index];
        }
    }

    public static class LayerMask
    {
        static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1,
        Tier2,
        Tier3
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts only name this namespace.
    public static class SceneManager
    {
    }
}
