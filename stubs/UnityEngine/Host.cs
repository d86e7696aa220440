// Unity engine stand-in: the host's part. The scene loader (scenes are built in code by builders the
// host registers), the frame loop that calls the scripts in the engine's order, Time, Input, Screen,
// Application and Debug. Tests and the example program drive it; there is no window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
        static readonly List<GameObject> toWake = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, Coroutine routine)> endOfFrame = new List<(MonoBehaviour, Coroutine)>();
        static bool loading;
        static (string name, bool additive)? pendingLoad;

        /// <summary>Every scene the loader loaded, in order.</summary>
        public static readonly List<string> loadedScenes = new List<string>();
        /// <summary>Prints each scene load when set (the example program).</summary>
        public static Action<string> onSceneLoaded;
        public static string sceneName = string.Empty;
        public static bool quit;

        /// <summary>Registers the builder that makes a scene's objects, as the engine would load them.</summary>
        public static void Register(string scene, Action build) { builders[scene] = build; }

        /// <summary>Forgets all objects, builders, time, input and stand-in state: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); doomed.Clear(); toWake.Clear(); endOfFrame.Clear(); builders.Clear(); loadedScenes.Clear();
            pendingLoad = null; loading = false; sceneName = string.Empty; quit = false; onSceneLoaded = null;
            Time.Reset(); Input.Reset(); MiscState.Reset(); Physics.Reset();
        }

        /// <summary>Loads a scene now: unloads the last one (but what is kept), builds the new one, wakes it.</summary>
        public static void LoadScene(string name, bool additive = false)
        {
            if (!additive)
                foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) go.DestroyNow();
            sceneName = additive ? sceneName : name;
            loadedScenes.Add(name);
            onSceneLoaded?.Invoke(name);
            if (!additive) Time.timeSinceLevelLoadStart = Time.time;
            loading = true;
            try { if (builders.TryGetValue(name, out Action build)) build(); }
            finally { loading = false; }
            foreach (GameObject go in toWake.ToList()) Wake(go);
            toWake.Clear();
        }
        internal static void RequestLoad(string name, bool additive) { pendingLoad = (name, additive); }

        /// <summary>Builds objects in code outside a load: Awake runs after the build, as on a scene load.</summary>
        public static void Build(Action build)
        {
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (GameObject go in toWake.ToList()) Wake(go);
            toWake.Clear();
        }

        /// <summary>Takes an object out of the scene, as a prefab asset: its scripts don't run and Find doesn't see it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.asset = true; objects.Remove(t.gameObject); }
            return go;
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }
        internal static void Adopt(GameObject root, bool wake)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                if (!objects.Contains(t.gameObject)) objects.Add(t.gameObject);
            if (loading) toWake.Add(root);
            else if (wake) Wake(root);
        }
        internal static void Forget(GameObject go) { objects.Remove(go); }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject go, bool children)
        {
            IEnumerable<GameObject> all = children ? go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject) : new[] { go };
            return all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Awake and OnEnable for the active, enabled behaviours of an object and its children.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading) { if (!toWake.Contains(go)) toWake.Add(go); return; }
            if (go.asset || go.destroyed) return;
            foreach (MonoBehaviour b in Behaviours(go, true))
            {
                if (!b.gameObject.activeInHierarchy || b.destroyed) continue;
                if (!b.awoken) { b.awoken = true; b.Message("Awake"); }
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.Message("OnEnable"); }
            }
        }

        internal static void DestroyLater(Object o, float t) { doomed.Add((o, Time.time + t)); }

        static List<MonoBehaviour> Running()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }
        static void Each(string message)
        {
            foreach (MonoBehaviour b in Running())
            {
                // One made during the frame gets its Start before its first message, as in the engine.
                if (b.isActiveAndEnabled && !b.started) { b.started = true; b.Message("Start"); }
                if (b.isActiveAndEnabled) b.Message(message);
            }
        }

        /// <summary>One frame of the engine: Start, fixed steps, Update, coroutines, LateUpdate, each enabled camera's OnPreCull and OnPreRender (by depth), OnGUI, end of frame.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            foreach (MonoBehaviour b in Running())
                if (b.isActiveAndEnabled && !b.started) { b.started = true; b.Message("Start"); }
            Time.Advance(deltaTime);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.FixedStep();
                Each("FixedUpdate");
                foreach (GameObject go in objects.Where(g => g.activeInHierarchy).ToList())
                    foreach (Component c in go.components.ToList()) c.EngineFixedUpdate(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            Each("Update");
            foreach (MonoBehaviour b in Running())
            {
                if (!b.isActiveAndEnabled) continue;
                foreach (Coroutine c in b.routines.ToList())
                    if (!c.done && !(c.waitFor is WaitForEndOfFrame) && b.isActiveAndEnabled) Step(b, c);
            }
            Each("LateUpdate");
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy).ToList())
                foreach (Component c in go.components.ToList()) c.EngineUpdate(Time.deltaTime);
            foreach (Camera cam in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).OrderBy(c => c.depth).ToList())
                foreach (string m in new[] { "OnPreCull", "OnPreRender" })
                    foreach (MonoBehaviour b in Behaviours(cam.gameObject, false)) if (b.isActiveAndEnabled) b.Message(m);
            Each("OnGUI");
            foreach (var (owner, routine) in endOfFrame.ToList()) { endOfFrame.Remove((owner, routine)); if (!owner.destroyed) Step(owner, routine, true); }
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); Object.DestroyImmediate(d.target); }
            Input.EndFrame();
            if (pendingLoad is (string name, bool additive)) { pendingLoad = null; LoadScene(name, additive); }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += deltaTime) Frame(deltaTime);
        }

        /// <summary>Moves a coroutine on to its next yield, unless what it waits for is still pending.</summary>
        internal static void Step(MonoBehaviour owner, Coroutine c, bool endOfFrameNow = false)
        {
            if (c.waitFor is Coroutine inner && !inner.done) return;
            if (c.waitFor is WaitForEndOfFrame && !endOfFrameNow) return;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext()) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForEndOfFrame) endOfFrame.Add((owner, c));
                c.waitFor = y;
                return;
            }
            c.done = true;
            owner.routines.Remove(c);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        internal static float timeSinceLevelLoadStart;
        static float frameTime, frameDelta;
        public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
        public static float realtimeSinceStartup { get { return frameTime; } }

        internal static void Reset() { time = deltaTime = fixedTime = frameTime = frameDelta = timeSinceLevelLoadStart = 0f; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            frameCount++;
            frameTime += dt;
            frameDelta = dt * timeScale;
            // Time.time follows the unscaled sum of frame steps here, so timeScale changes only
            // deltaTime; in Unity, Time.time is scaled by timeScale as well.
            time = frameTime;
            deltaTime = frameDelta;
        }
        internal static void FixedStep() { fixedTime += fixedDeltaTime; time = fixedTime; deltaTime = fixedDeltaTime; }
        internal static void EndFixedStep() { time = frameTime; deltaTime = frameDelta; }
    }

    public enum KeyCode
    {
        Escape, Space, LeftShift, R
    }

    /// <summary>What the player presses. The host sets the state before a frame; Down and Up are this frame's changes.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;
        static string typed = string.Empty;

        internal static void Reset() { held.Clear(); before.Clear(); axes.Clear(); mouse = Vector3.zero; typed = string.Empty; }
        internal static void EndFrame() { before.Clear(); before.UnionWith(held); typed = string.Empty; }

        // Host side.
        public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
        public static void SetButton(string button, bool down) { Set("button:" + button, down); }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void Type(string text) { typed += text; }
        static void Set(string what, bool down) { if (down) held.Add(what); else held.Remove(what); }

        // Script side.
        public static Vector3 mousePosition { get { return mouse; } }
        public static string inputString { get { return typed; } }
        public static bool anyKeyDown { get { return held.Any(h => !before.Contains(h)) || typed.Length > 0; } }
        /// <summary>
        /// Returns the value the host set, with no smoothing; Unity's keyboard axes ramp toward
        /// their target by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0f; }
        public static bool GetKey(KeyCode key) { return held.Contains("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
        public static bool GetKeyUp(KeyCode key) { return Up("key:" + key); }
        public static bool GetButtonDown(string button) { return Down("button:" + button); }
        public static bool GetButtonUp(string button) { return Up("button:" + button); }
        static bool Down(string what) { return held.Contains(what) && !before.Contains(what); }
        static bool Up(string what) { return !held.Contains(what) && before.Contains(what); }
    }

    public enum SystemLanguage { Chinese, English, French, Japanese, Korean }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        /// <summary>
        /// Gives the same folder as dataPath here; in Unity, persistentDataPath is a separate
        /// per-user writable folder.
        /// </summary>
        public static string persistentDataPath { get { return dataPath; } }
        /// <summary>The URLs the game asked to open (no browser here).</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static void LoadLevel(string name) { Host.RequestLoad(name, false); }
        /// <summary>
        /// Only sets Host.quit and logs, and the process keeps running; in a Unity player build,
        /// Quit closes the application.
        /// </summary>
        public static void Quit() { Host.quit = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed numbers that only SetResolution changes; Unity reports the actual window size.
        /// </summary>
        public static int width = 1280, height = 720;
        public static bool fullScreen;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static ScreenOrientation orientation;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor { public static bool visible = true; }

    public class Display
    {
        public static Display main = new Display();
        /// <summary>
        /// Fixed numbers here; Unity reports the monitor's native resolution.
        /// </summary>
        public int systemWidth = 1920, systemHeight = 1080;
    }

    public static class Debug
    {
        /// <summary>Where the log goes: the console by default.</summary>
        public static Action<string> output = Console.WriteLine;
        public static void Log(object message) { output(message?.ToString() ?? "Null"); }
        /// <summary>
        /// Warnings and errors go to the same output as Log, marked only by a text prefix; Unity
        /// records them with their own log type.
        /// </summary>
        public static void LogWarning(object message) { output("Warning: " + message); }
        public static void LogError(object message) { output("Error: " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Additive exists here; Unity also has Single, which loads the scene alone in place of
    /// the loaded ones.
    /// </summary>
    public enum LoadSceneMode { Additive }

    public static class SceneManager
    {
        public static void LoadScene(string name) { Host.RequestLoad(name, false); }
        public static void LoadScene(string name, LoadSceneMode mode) { Host.RequestLoad(name, mode == LoadSceneMode.Additive); }
    }
}
