// Stand-in for Unity's player services: Time, Input (set by the host through Engine), Screen,
// Application, SystemInfo, Debug, PlayerPrefs (kept in a file in the GAME_DATA folder), Resources
// (text assets read from Assets/Resources, prefabs that the host registered), scene loading and the
// yield instructions that coroutines wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This grows only by the frame steps passed to Advance, so it is simulated frame time, not
        /// wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public static class Input
    {
        static bool held, down, pressNext, releaseNext;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is simulated, so any other button always reads false; Unity reports the
        /// right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        internal static void Press(Vector2 at) { mousePosition = at; pressNext = true; }
        internal static void Release() { releaseNext = true; }
        internal static void BeginFrame()
        {
            if (pressNext) { down = true; held = true; pressNext = false; }
            if (releaseNext) { held = false; releaseNext = false; }
        }
        internal static void EndFrame() { down = false; }
        internal static void Reset() { held = down = pressNext = releaseNext = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable values here; Unity's Screen reports the real resolution and
        /// does not let scripts set it.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class Application
    {
        public static string version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        /// <summary>
        /// This only prints the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("OpenURL " + url);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.Print("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Engine.LogException(e);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        /// <summary>
        /// Each set writes the whole file at once, where Unity writes PlayerPrefs to disk only on
        /// Save or at quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = (long)value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        /// <summary>Where text assets are read: Assets/Resources under the working folder, where the level editor writes.</summary>
        public static string Root => Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out Object o)) return o;
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(Root, path + ext);
                // A new TextAsset is made on every call; Unity hands back the same loaded asset.
                if (System.IO.File.Exists(file)) return new TextAsset(System.IO.File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        /// <summary>Not Unity's: the host registers the prefabs that scripts load by path.</summary>
        public static void Register(string path, Object asset) { prefabs[path] = asset; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority;
        internal void Advance()
        {
            // Progress climbs 0.3, 0.6, 0.9 over three calls and the fourth call loads the scene,
            // whatever its size; Unity's progress follows the real load.
            if (progress < 0.9f) progress = Math.Min(0.9f, progress + 0.3f);
            else Engine.LoadScene(scene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Engine.pendingLoad = op;
            return op;
        }
    }
}
