// Stand-in for UnityEngine's static services (no Unity here): Time, Input, KeyCode, Screen, Application, Debug, QualitySettings.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float timeScaleField = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        internal static float unscaledTime { get; private set; }

        // Unscaled seconds of simulated frames since EngineHost.Reset.
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        public static float timeScale
        {
            get { return timeScaleField; }
            set { timeScaleField = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScaleField;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            timeScaleField = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        B = 98,
        G = 103,
        Q = 113,
    }

    public static class Input
    {
        private static Vector3 mouse;
        private static bool mouseWanted;
        private static bool mouseNow;
        private static bool mouseBefore;
        private static readonly HashSet<KeyCode> keysWanted = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is modelled here, so any other button always reads as up; Unity also
            // reports the right and middle buttons.
            return button == 0 && mouseNow;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseNow && !mouseBefore;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseNow && mouseBefore;
        }

        public static bool GetKey(KeyCode key)
        {
            return keysNow.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysNow.Contains(key) && !keysBefore.Contains(key);
        }

        internal static void SetMouse(Vector3 position, bool held)
        {
            mouse = position;
            mouseWanted = held;
        }

        internal static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                keysWanted.Add(key);
            }
            else
            {
                keysWanted.Remove(key);
            }
        }

        // Buttons and keys change state at the start of a frame, so Down/Up last exactly one frame.
        internal static void BeginFrame()
        {
            mouseBefore = mouseNow;
            mouseNow = mouseWanted;
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(keysWanted);
        }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            mouseWanted = mouseNow = mouseBefore = false;
            keysWanted.Clear();
            keysNow = new HashSet<KeyCode>();
            keysBefore = new HashSet<KeyCode>();
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size here is fixed at 1280 by 720, while Unity reports the real window or screen
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Application
    {
        public static string identifier { get { return "com.standin.zombieshooter"; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            if (EngineHost.Log != null)
            {
                EngineHost.Log.WriteLine(message);
            }
        }

        public static void LogWarning(object message)
        {
            if (EngineHost.Log != null)
            {
                EngineHost.Log.WriteLine("Warning: " + message);
            }
        }

        public static void LogError(object message)
        {
            string text = "Error: " + message;
            EngineHost.Errors.Add(text);
            if (EngineHost.Log != null)
            {
                EngineHost.Log.WriteLine(text);
            }
            else
            {
                System.Console.Error.WriteLine(text);
            }
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The body is empty here, so the index and flag are ignored; Unity switches the active
        /// quality level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
        }
    }
}
