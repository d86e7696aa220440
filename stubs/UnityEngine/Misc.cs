// Unity engine stand-in: the small parts. UI (Text, Image, Button, Canvas, GraphicRaycaster), EventSystem,
// PlayerPrefs (kept in a plain text file), Resources.Load<TextAsset> (files in a Resources folder), GUI and
// GUILayout (nothing drawn: labels are recorded, buttons answer what the host pressed), Gizmos (lines are
// recorded), the legacy networking types (no peers), the inspector attributes the scripts carry and
// ScreenOrientation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    /// <summary>Screen.orientation's values (Screen itself is the host's).</summary>
    public enum ScreenOrientation { AutoRotation }

    /// <summary>Saved settings: one "key TAB type TAB value" line each (type i, f or s), written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> values;

        /// <summary>Host side: the file the values live in (playerprefs.txt in the app's folder).</summary>
        public static string path
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, (char type, string value)> All()
        {
            if (values != null) return values;
            values = new Dictionary<string, (char, string)>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3 && parts[1].Length == 1) values[Unescape(parts[0])] = (parts[1][0], Unescape(parts[2]));
                }
            return values;
        }

        public static void Save()
        {
            if (values == null) return;
            File.WriteAllLines(path, values.Select(p => Escape(p.Key) + "\t" + p.Value.type + "\t" + Escape(p.Value.value)));
        }

        static void Set(string key, char type, string value) { All()[key] = (type, value); Save(); }
        static string Get(string key, char type) { return All().TryGetValue(key, out var v) && v.type == type ? v.value : null; }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? string.Empty); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string s = Get(key, 'i');
            return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s = Get(key, 'f');
            return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return All().ContainsKey(key); }
        public static void DeleteAll() { All().Clear(); Save(); }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }

    /// <summary>A text file shipped with the game.</summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
        public string text { get { using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".txt", ".json", ".xml", ".bytes" };
        /// <summary>Host side: the Resources folder (beside the game assembly unless set).</summary>
        public static string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Loads Resources/path (no extension) as a TextAsset; null when absent or another type is asked.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            string full = System.IO.Path.Combine(folder, path.Replace('\\', '/'));
            string dir = System.IO.Path.GetDirectoryName(full), name = System.IO.Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir)
                .Where(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => { int i = Array.IndexOf(extensions, System.IO.Path.GetExtension(f).ToLowerInvariant()); return i < 0 ? extensions.Length : i; })
                .FirstOrDefault();
            return found == null ? null : new TextAsset(System.IO.Path.GetFileNameWithoutExtension(found), File.ReadAllBytes(found)) as T;
        }
    }

    /// <summary>The immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        /// <summary>Host side: captions of the buttons clicked; a button answers true once for its caption.</summary>
        public static readonly HashSet<string> pressed = new HashSet<string>();
        /// <summary>Host side: the label texts of the last frame that drew any.</summary>
        public static readonly List<string> labels = new List<string>();
        static int frame = -1;

        /// <summary>Starts a fresh record at the first GUI call of a frame.</summary>
        internal static void Touch()
        {
            if (frame == Time.frameCount) return;
            frame = Time.frameCount;
            labels.Clear();
            GUILayout.open.Clear();
        }
        internal static void Reset() { matrix = Matrix4x4.identity; pressed.Clear(); labels.Clear(); GUILayout.open.Clear(); frame = -1; }
        internal static bool Press(string caption) { Touch(); return pressed.Remove(caption); }
        internal static void Label(string text) { Touch(); labels.Add(text); }
    }

    public static class GUILayout
    {
        internal static readonly Stack<string> open = new Stack<string>();
        static void Begin(string kind) { GUI.Touch(); open.Push(kind); }
        static void End(string kind)
        {
            GUI.Touch();
            if (open.Count > 0 && open.Peek() == kind) open.Pop();
            else Debug.LogError("GUILayout: End" + kind + " without Begin" + kind);
        }
        public static void BeginArea(Rect screenRect) { Begin("Area"); }
        public static void EndArea() { End("Area"); }
        public static void BeginHorizontal() { Begin("Horizontal"); }
        public static void EndHorizontal() { End("Horizontal"); }
        public static void BeginVertical() { Begin("Vertical"); }
        public static void EndVertical() { End("Vertical"); }
        public static void FlexibleSpace() { GUI.Touch(); }
        public static bool Button(string text) { return GUI.Press(text); }
        public static void Label(string text) { GUI.Label(text); }
    }

    /// <summary>Editor drawing: the lines are recorded for the host.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>Host side: every line drawn, with the colour it was drawn in.</summary>
        public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to, color)); }
        internal static void Reset() { color = Color.white; lines.Clear(); }
    }

    // The legacy networking: no peers, so this side is neither a client nor (unless set) a server.
    public static class Network
    {
        public static bool isServer, isClient;
        public static float sendRate = 15f;
        internal static void Reset() { isServer = isClient = false; sendRate = 15f; }
    }
    public enum RPCMode { Server, Others, All }
    public enum NetworkDisconnection { }
    public struct NetworkPlayer { }

    // Inspector attributes.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>Clears the state kept here between runs of the host (PlayerPrefs stay: they live in their file).</summary>
    internal static class MiscState
    {
        internal static void Reset() { GUI.Reset(); Gizmos.Reset(); Network.Reset(); UnityEngine.EventSystems.EventSystem.current = null; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic { }

    public class GraphicRaycaster : Behaviour { }

    public class Button : Behaviour
    {
        /// <summary>The listeners added at run time; the host raises a click with onClick.Invoke().</summary>
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action call in listeners.ToList()) call(); }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // A copy starts without listeners: the ones added at run time belong to the original.
        internal override void OnCloned() { onClick = new ButtonClickedEvent(); }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Which UI object is selected. current is the one set, else the first live one in the scene.</summary>
    public class EventSystem : Behaviour
    {
        static EventSystem chosen;
        GameObject selected;
        bool firstApplied;
        public GameObject firstSelectedGameObject;

        public static EventSystem current
        {
            get { return chosen != null && chosen.isActiveAndEnabled ? chosen : Object.FindObjectOfType<EventSystem>(); }
            set { chosen = value; }
        }

        /// <summary>The selection; firstSelectedGameObject is selected when nothing was selected before.</summary>
        public GameObject currentSelectedGameObject
        {
            get
            {
                if (!firstApplied && firstSelectedGameObject != null) { firstApplied = true; if (selected == null) selected = firstSelectedGameObject; }
                return selected;
            }
        }
    }
}
