// Plain stand-in for Unity's scene manager, input, application, player prefs and debug log,
// written for this project. Input is fed by the start; PlayerPrefs are kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
    /// <summary>
    /// Scene loads and unloads queue on Engine.pending, and BeginFrame turns keys held through
    /// SetKey and SetMouse into per-frame down flags. PlayerPrefs reloads its file whenever
    /// Application.dataPath changes.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager {
        internal static UnityAction<Scene, LoadSceneMode> sceneLoadedHandlers;
        internal static UnityAction<Scene> sceneUnloadedHandlers;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded { add { sceneLoadedHandlers += value; } remove { sceneLoadedHandlers -= value; } }
        public static event UnityAction<Scene> sceneUnloaded { add { sceneUnloadedHandlers += value; } remove { sceneUnloadedHandlers -= value; } }

        public static int sceneCount => Engine.scenes.Count;
        public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }

        // Loads take effect at the end of the frame, in the order asked.
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) {
            var op = new AsyncOperation();
            Engine.pending.Add(() => { Engine.Load(name, mode); op.isDone = true; });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name) {
            var op = new AsyncOperation();
            Engine.pending.Add(() => {
                SceneData s = Engine.scenes.FirstOrDefault(x => x.name == name);
                if (s == null) Debug.LogError("Scene to unload is not loaded: " + name); else Engine.Unload(s);
                op.isDone = true;
            });
            return op;
        }
        public static Scene GetActiveScene() { return new Scene(Engine.active); }
        public static bool SetActiveScene(Scene scene) {
            if (!scene.isLoaded) return false;
            Engine.active = scene.data;
            return true;
        }
    }
}

namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Values run in this order from 0, not Unity's KeyCode numbers (A is 97 there).
    /// </summary>
    public enum KeyCode {
        None, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        static bool mouseHeld, mouseLast, mouseDown;
        public static Vector3 mousePosition { get; private set; }

        // The start's side: a key or the left mouse button is held until released.
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetMouse(Vector3 position, bool isHeld) { mousePosition = position; mouseHeld = isHeld; }
        internal static void Release() { held.Clear(); last.Clear(); down.Clear(); mouseHeld = mouseLast = mouseDown = false; }

        internal static void BeginFrame() {
            down.Clear();
            foreach (KeyCode k in held) if (!last.Contains(k)) down.Add(k);
            last.Clear();
            last.UnionWith(held);
            mouseDown = mouseHeld && !mouseLast;
            mouseLast = mouseHeld;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(KeyOf(name)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyOf(name)); }
        /// <summary>
        /// Only the left button is tracked; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        // Unity's key names: "a", "1", "return", "escape", "space", "up", "left".
        static KeyCode KeyOf(string name) {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name) {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            KeyCode k;
            if (Enum.TryParse(name, true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public static class Application {
        /// <summary>
        /// This is settable here, unlike Unity's read-only dataPath, and setting it also moves
        /// PlayerPrefs.
        /// </summary>
        public static string dataPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        /// <summary>
        /// This is a bool here; Unity's Application.quitting is an event.
        /// </summary>
        public static bool quitting { get; internal set; }
        public static void Quit() {
            if (quitting) return;
            quitting = true;
            Engine.Quit();
        }
    }

    // Kept as "key=type:value" lines in PlayerPrefs.txt under the data folder.
    public static class PlayerPrefs {
        static Dictionary<string, string> prefs;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs {
            get {
                if (prefs == null || loadedFrom != FilePath) {
                    loadedFrom = FilePath;
                    prefs = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        static void Set(string key, string value) {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.dataPath);
            // Every set rewrites the file at once; Unity writes prefs to disk only on Save or at
            // quit.
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
        static string Get(string key, string type) {
            string v;
            return Prefs.TryGetValue(key, out v) && v.StartsWith(type + ":") ? v.Substring(type.Length + 1) : null;
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "int:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0) {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static float GetFloat(string key, float defaultValue = 0) {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void DeleteAll() { prefs = new Dictionary<string, string>(); loadedFrom = FilePath; if (File.Exists(FilePath)) File.Delete(FilePath); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }
}
