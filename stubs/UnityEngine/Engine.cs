// Stand-in for the Unity engine: time, input, the application and its player loop, preferences, logging.
// Only what the game's scripts call, plus the host's calls: Input.Release, Application.RunFrame and Run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frameCount;
        internal static float time;
        public static float timeScale = 1f;
        public static float unscaledTime { get; internal set; }
        // Each frame is 1/50 s of real time.
        public static float unscaledDeltaTime => 0.02f;
        /// <summary>
        /// Always 0.02 × timeScale here, since unscaledDeltaTime is fixed, unlike Unity, where both
        /// follow the measured time of the last frame.
        /// </summary>
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public enum KeyCode { Escape = 27, R = 114 }

    // The host names what the player released this frame: a KeyCode name, a button name, or Mouse0.
    public static class Input
    {
        internal static HashSet<string> released = new HashSet<string>();
        public static void Release(string name) => released.Add(name);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key.ToString());
        /// <summary>
        /// True only in the frame a key is released in this stub, unlike Unity, where GetKey is
        /// true in every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => GetKeyUp(key);
        public static bool GetButtonUp(string buttonName) => released.Contains(buttonName);
        public static bool GetMouseButtonUp(int button) => released.Contains("Mouse" + button);
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PsycheProbe");
        static bool quitting;
        static RenderTexture screen = new RenderTexture(64, 64, 24), blank = new RenderTexture(64, 64, 24);

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        /// <summary>
        /// Only sets a flag here; the next RunFrame destroys every root object and reports the end,
        /// whereas Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => quitting = true;

        // One frame of the player loop; false once the game has quit, when every object left is destroyed.
        public static bool RunFrame()
        {
            Time.frameCount++;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;
            MonoBehaviour.SendAll("FixedUpdate");
            Rigidbody.Step();
            MonoBehaviour.SendAll("Update");
            MonoBehaviour.RunCoroutines();
            MonoBehaviour.SendAll("OnRenderImage", blank, screen);
            Input.released.Clear();
            SceneManager.LoadPending();
            if (quitting) GameObject.all.Where(g => g.transform.parent == null).ToList().ForEach(Object.Destroy);
            return !quitting;
        }

        public static bool Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / Time.unscaledDeltaTime); frame++)
                if (!RunFrame()) return false;
            return true;
        }

        internal static void Reset()
        {
            quitting = false;
            Time.timeScale = 1f;
            Input.released.Clear();
        }
    }

    // Kept in a file in persistentDataPath, one key=value a line.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => !File.Exists(FilePath) ? new Dictionary<string, int>()
                : File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public class HideInInspector : Attribute { }
}
