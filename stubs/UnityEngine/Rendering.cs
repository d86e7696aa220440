// Unity engine stand-in: looks, animation and sound. Renderers and materials, textures with real
// pixels, meshes (combined through real matrices), the legacy Animation with its states, fades and
// queue, Animator, AudioSource (records what played), TextMesh, Light, LineRenderer, ParticleSystem.
// Nothing is drawn or heard: these components hold the state that the scripts set and read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Notices when a component comes to life: first seen active, or active again after missing a frame.</summary>
    internal struct Presence
    {
        bool seen;
        int frame;

        /// <summary>0: nothing new; 1: first arrival; 2: back after being inactive or disabled.</summary>
        internal int Check(bool active)
        {
            if (!active) return 0;
            int r = !seen ? 1 : frame < Time.frameCount - 1 ? 2 : 0;
            seen = true;
            frame = Time.frameCount;
            return r;
        }
    }

    // ---------------------------------------------------------------- materials and renderers

    public class Material : Object
    {
        internal Object owner;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        /// <summary>Host side: a plain white material.</summary>
        public Material() { name = "Default-Material"; colors["_Color"] = Color.white; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        internal override void OnCloned()
        {
            owner = null;
            colors = new Dictionary<string, Color>(colors);
            floats = new Dictionary<string, float>(floats);
            textures = new Dictionary<string, Texture>(textures);
            offsets = new Dictionary<string, Vector2>(offsets);
            scales = new Dictionary<string, Vector2>(scales);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0f; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
        public void SetTextureOffset(string property, Vector2 value) { offsets[property] = value; }
        public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string property, Vector2 value) { scales[property] = value; }
        public Vector2 GetTextureScale(string property) { return scales.TryGetValue(property, out Vector2 v) ? v : new Vector2(1f, 1f); }
    }

    /// <summary>
    /// Holds material slots. As in the engine, .material and .materials give this renderer's own copies
    /// (made on first access from the shared ones, or a new white material for an empty slot), while
    /// sharedMaterial(s) and the setters hold the given materials as they are.
    /// </summary>
    public class Renderer : Component
    {
        Material[] slots = new Material[0];
        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        public Material material
        {
            get { if (slots.Length == 0) slots = new Material[1]; return Own(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < slots.Length; i++) Own(i); return (Material[])slots.Clone(); }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            Material m = slots[i];
            if (m == null) slots[i] = new Material { owner = this };
            else if (!ReferenceEquals(m.owner, this)) slots[i] = new Material(m) { name = m.name + " (Instance)", owner = this };
            return slots[i];
        }

        internal override void OnCloned() { slots = (Material[])slots.Clone(); }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> blendWeights = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) { blendWeights[index] = value; }
        internal override void OnCloned() { base.OnCloned(); blendWeights = new Dictionary<int, float>(blendWeights); }
    }

    // ---------------------------------------------------------------- textures

    public enum TextureFormat { RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>Real pixels, row 0 at the bottom. RGBA32 keeps 8 bits a channel, so stored colours are rounded to n/255.</summary>
    public class Texture2D : Texture
    {
        /// <summary>Host side: what the screen shows, for ReadPixels; when null the screen reads opaque black.</summary>
        public static Texture2D screen;

        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }
        internal override void OnCloned() { pixels = (Color[])pixels.Clone(); }

        int Wrap(int i, int n) { return wrapMode == TextureWrapMode.Repeat ? (i % n + n) % n : Math.Max(0, Math.Min(n - 1, i)); }
        int Index(int x, int y) { return Wrap(y, height) * width + Wrap(x, width); }
        static float Byte(float v) { return (float)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f) / 255f; }
        static Color Store(Color c) { return new Color(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a)); }
        static Color Mix(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = Store(color); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        /// <summary>Bilinear between the four nearest texel centres; u and v in 0..1 across the texture.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Mix(bottom, top, fy);
        }

        /// <summary>Four bytes a pixel in R, G, B, A order, rows from the bottom.</summary>
        public byte[] GetRawTextureData()
        {
            var data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                data[i * 4] = (byte)Math.Round(c.r * 255f); data[i * 4 + 1] = (byte)Math.Round(c.g * 255f);
                data[i * 4 + 2] = (byte)Math.Round(c.b * 255f); data[i * 4 + 3] = (byte)Math.Round(c.a * 255f);
            }
            return data;
        }
        public void LoadRawTextureData(byte[] data)
        {
            if (data.Length < pixels.Length * 4) throw new ArgumentException("LoadRawTextureData: not enough data provided");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
        }

        /// <summary>Copies a rectangle of the screen (Texture2D.screen) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    bool onScreen = screen != null && sx >= 0 && sy >= 0 && sx < screen.width && sy < screen.height;
                    pixels[dy * width + dx] = onScreen ? screen.pixels[sy * screen.width + sx] : Color.black;
                }
        }

        public void Apply() { }
    }

    // ---------------------------------------------------------------- meshes

    /// <summary>Mesh tangents' type (x, y, z and the w sign).</summary>
    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    /// <summary>
    /// Arrays are copied in and out, as in the engine. Setting triangles that reach past the vertices, or
    /// per-vertex arrays of another length than the vertices, logs an error and is ignored.
    /// </summary>
    public class Mesh : Object
    {
        internal Object owner;
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];
        Vector4[] tans = new Vector4[0];
        int[] tris = new int[0];

        public Mesh() { }
        internal Mesh Copy(string newName)
        {
            var m = (Mesh)ShallowCopy();
            m.owner = null;
            m.name = newName;
            return m;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                if (tris.Any(i => i >= value.Length)) { Debug.LogError("Mesh.vertices is too small: the triangles reference more vertices"); return; }
                verts = (Vector3[])value.Clone();
            }
        }
        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set
            {
                if (value.Any(i => i < 0 || i >= verts.Length)) { Debug.LogError("Failed setting triangles: some indices reference out of bounds vertices"); return; }
                tris = (int[])value.Clone();
            }
        }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { if (Fits(value, "uv")) uvs = (Vector2[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { if (Fits(value, "normals")) norms = (Vector3[])value.Clone(); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { if (Fits(value, "colors")) cols = (Color[])value.Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])tans.Clone(); } set { if (Fits(value, "tangents")) tans = (Vector4[])value.Clone(); } }

        bool Fits(Array a, string what)
        {
            if (a.Length == 0 || a.Length == verts.Length) return true;
            Debug.LogError("Mesh." + what + " is out of bounds: the array needs the same size as the vertices");
            return false;
        }

        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0];
            cols = new Color[0]; tans = new Vector4[0]; tris = new int[0];
        }

        /// <summary>Each vertex normal is the normalized sum of the (area weighted) normals of its triangles.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = verts[tris[i]], b = verts[tris[i + 1]], c = verts[tris[i + 2]];
                Vector3 face = Vector3.Cross(b - a, c - a);
                n[tris[i]] += face; n[tris[i + 1]] += face; n[tris[i + 2]] += face;
            }
            norms = n.Select(v => v.normalized).ToArray();
        }

        /// <summary>Bounds are not kept (nothing reads them); the call is accepted.</summary>
        public void RecalculateBounds() { }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        /// <summary>Appends every instance's mesh, its vertices moved by the instance's matrix (normals by its inverse transpose).</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var parts = combine.Where(c => c.mesh != null).ToList();
            bool anyNormals = parts.Any(c => c.mesh.norms.Length > 0), anyUv = parts.Any(c => c.mesh.uvs.Length > 0);
            bool anyColors = parts.Any(c => c.mesh.cols.Length > 0), anyTangents = parts.Any(c => c.mesh.tans.Length > 0);
            var v = new List<Vector3>(); var n = new List<Vector3>(); var u = new List<Vector2>();
            var col = new List<Color>(); var tan = new List<Vector4>(); var t = new List<int>();
            foreach (CombineInstance c in parts)
            {
                Mesh m = c.mesh;
                Matrix4x4 mat = useMatrices ? c.transform : Matrix4x4.identity, inv = mat.inverse;
                int start = v.Count;
                for (int i = 0; i < m.verts.Length; i++)
                {
                    v.Add(mat.MultiplyPoint3x4(m.verts[i]));
                    if (anyNormals) n.Add(i < m.norms.Length ? InverseTransposed(inv, m.norms[i]).normalized : Vector3.zero);
                    if (anyUv) u.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
                    if (anyColors) col.Add(i < m.cols.Length ? m.cols[i] : Color.white);
                    if (anyTangents)
                    {
                        Vector4 a = i < m.tans.Length ? m.tans[i] : new Vector4();
                        Vector3 d = mat.MultiplyVector(new Vector3(a.x, a.y, a.z)).normalized;
                        tan.Add(new Vector4(d.x, d.y, d.z, a.w));
                    }
                }
                t.AddRange(m.tris.Select(i => i + start));
            }
            verts = v.ToArray(); norms = n.ToArray(); uvs = u.ToArray(); cols = col.ToArray(); tans = tan.ToArray(); tris = t.ToArray();
        }

        static Vector3 InverseTransposed(Matrix4x4 inv, Vector3 d)
        {
            return new Vector3(inv.m00 * d.x + inv.m10 * d.y + inv.m20 * d.z,
                               inv.m01 * d.x + inv.m11 * d.y + inv.m21 * d.z,
                               inv.m02 * d.x + inv.m12 * d.y + inv.m22 * d.z);
        }
    }

    /// <summary>.mesh gives this filter's own copy of the shared mesh (a new empty mesh when there is none); .mesh = m makes m its own.</summary>
    public class MeshFilter : Component
    {
        Mesh shared;
        public Mesh sharedMesh { get { return shared; } set { shared = value; } }
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh { owner = this };
                else if (!ReferenceEquals(shared.owner, this)) { shared = shared.Copy(shared.name + " Instance"); shared.owner = this; }
                return shared;
            }
            set { shared = value; if (value != null) value.owner = this; }
        }
    }

    // ---------------------------------------------------------------- legacy animation

    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; private set; }
        public WrapMode wrapMode;
        /// <summary>Host side: a clip of the given length in seconds.</summary>
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>
    /// One clip on an Animation. time is not wrapped: a looping state's time keeps growing (normalizedTime % 1
    /// is the place in the loop). A state tests true when it exists.
    /// </summary>
    public class AnimationState
    {
        internal float targetWeight = 1f, fadeSpeed;
        public string name;
        public AnimationClip clip { get; internal set; }
        public float time;
        public float speed = 1f;
        public WrapMode wrapMode;
        public float weight;
        public bool enabled;
        public int layer;
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { set { speed = value * length; } }

        public static implicit operator bool(AnimationState s) { return !ReferenceEquals(s, null); }
        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    /// <summary>
    /// The legacy Animation: states exist only for added clips (AddClip or the host's AddState). Play and
    /// CrossFade stop or fade out the others of the layer (all for PlayMode.StopAll); each frame the playing
    /// states advance by deltaTime * speed, a Once state stops (and rewinds) at its end, fades move weights
    /// linearly and a faded-out state stops; queued clips start when the others of their layer have stopped
    /// (a queued cross-fade when they end within its fade). With playAutomatically, clip plays on arrival.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        List<(string name, float fade, PlayMode mode)> queue = new List<(string, float, PlayMode)>();
        Presence presence;
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        internal override void OnCloned()
        {
            states = states.Select(s => s.Copy()).ToList();
            queue = queue.ToList();
            presence = default(Presence);
        }

        void Wake()
        {
            if (presence.Check(isActiveAndEnabled) == 0 || !playAutomatically || clip == null) return;
            if (Find(clip.name) == null) AddClip(clip, clip.name);
            Play(clip.name);
        }

        AnimationState Find(string name) { return states.FirstOrDefault(s => s.name == name); }
        public AnimationState this[string name] { get { Wake(); return Find(name); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }
        /// <summary>Host side: adds a clip of the given length under that name and returns its state.</summary>
        public AnimationState AddState(string name, float length)
        {
            AddClip(new AnimationClip(name, length), name);
            return Find(name);
        }

        public bool isPlaying { get { Wake(); return states.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { Wake(); AnimationState s = Find(name); return s != null && s.enabled; }

        AnimationState Named(string name)
        {
            Wake();
            AnimationState s = Find(name);
            if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            return s;
        }
        IEnumerable<AnimationState> Others(AnimationState s, PlayMode mode)
        {
            return states.Where(o => o != s && (mode == PlayMode.StopAll || o.layer == s.layer)).ToList();
        }
        static void Halt(AnimationState s) { s.enabled = false; s.time = 0f; s.weight = 0f; s.fadeSpeed = 0f; s.targetWeight = 1f; }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        /// <summary>Stops the others; a state already playing carries on from its time.</summary>
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = Named(name);
            if (s == null) return false;
            foreach (AnimationState o in Others(s, mode)) Halt(o);
            s.enabled = true; s.weight = 1f; s.targetWeight = 1f; s.fadeSpeed = 0f;
            return true;
        }

        public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string name, float fadeLength) { CrossFade(name, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string name, float fadeLength, PlayMode mode)
        {
            if (fadeLength <= 0f) { Play(name, mode); return; }
            AnimationState s = Named(name);
            if (s == null) return;
            foreach (AnimationState o in Others(s, mode))
                if (o.enabled) { o.targetWeight = 0f; o.fadeSpeed = 1f / fadeLength; }
            if (!s.enabled) { s.enabled = true; s.weight = 0f; }
            s.targetWeight = 1f; s.fadeSpeed = 1f / fadeLength;
        }

        public AnimationState PlayQueued(string name, QueueMode queue) { return PlayQueued(name, queue, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string name, QueueMode queue, PlayMode mode) { return Enqueue(name, 0f, queue, mode); }
        public AnimationState CrossFadeQueued(string name) { return CrossFadeQueued(name, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue, PlayMode mode) { return Enqueue(name, fadeLength, queue, mode); }

        AnimationState Enqueue(string name, float fade, QueueMode queueMode, PlayMode mode)
        {
            AnimationState s = Named(name);
            if (s == null) return null;
            if (queueMode == QueueMode.PlayNow) CrossFade(name, fade, mode);
            else { queue.Add((name, fade, mode)); StartQueued(); }
            return s;
        }

        /// <summary>Starts queued clips in order while the others of their layer have stopped (or end within the fade).</summary>
        void StartQueued()
        {
            while (queue.Count > 0)
            {
                var (name, fade, mode) = queue[0];
                AnimationState s = Find(name);
                if (s != null && Others(s, PlayMode.StopSameLayer).Concat(new[] { s }).Any(o => o.enabled && !EndsWithin(o, fade))) return;
                queue.RemoveAt(0);
                if (s != null) CrossFade(name, fade, mode);
            }
        }
        bool EndsWithin(AnimationState s, float seconds)
        {
            if (s.targetWeight == 0f && s.fadeSpeed > 0f) return s.weight / s.fadeSpeed <= seconds;
            if (Wrap(s) != WrapMode.Once || seconds <= 0f) return false;
            return s.speed > 0f ? (s.length - s.time) / s.speed <= seconds : s.speed < 0f && s.time / -s.speed <= seconds;
        }

        WrapMode Wrap(AnimationState s)
        {
            WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : s.clip.wrapMode;
            return w == WrapMode.Default ? WrapMode.Once : w;
        }

        public void Stop() { Wake(); foreach (AnimationState s in states) Halt(s); queue.Clear(); }
        /// <summary>Would pose the model at the current times; there is no model here.</summary>
        public void Sample() { }

        internal override void EngineUpdate(float dt)
        {
            if (!enabled) return;
            Wake();
            foreach (AnimationState s in states.Where(s => s.enabled))
            {
                s.time += dt * s.speed;
                if (Wrap(s) == WrapMode.Once && (s.speed > 0f && s.time >= s.length || s.speed < 0f && s.time <= 0f)) { Halt(s); continue; }
                if (s.fadeSpeed > 0f)
                {
                    float step = s.fadeSpeed * dt;
                    s.weight = s.targetWeight > s.weight ? Math.Min(s.targetWeight, s.weight + step) : Math.Max(s.targetWeight, s.weight - step);
                    if (s.weight == s.targetWeight) { s.fadeSpeed = 0f; if (s.targetWeight == 0f) Halt(s); }
                }
            }
            StartQueued();
        }
    }

    /// <summary>Mecanim's Animator, reduced to what is called: Play records the state asked for.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Host side: the last state played, and every state played in order.</summary>
        public string currentState;
        public List<string> played = new List<string>();
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity) { currentState = stateName; played.Add(stateName); }
    }

    // ---------------------------------------------------------------- sound

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Host side: a clip of the given length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name; this.length = length;
        }
    }

    /// <summary>
    /// Plays nothing aloud: Play and PlayOneShot record the clip's name in played, and isPlaying stays true
    /// while the clip (or any one-shot) lasts at the current pitch; a looping clip lasts until Stop, which
    /// also ends the one-shots. With playOnAwake (on by default, as in the engine) clip plays when the
    /// source first comes alive, and again when it is re-activated or re-enabled.
    /// </summary>
    public class AudioSource : Behaviour
    {
        List<float> shots = new List<float>();
        bool playing;
        Presence presence;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        public float time;
        /// <summary>Host side: the names of the clips played, in order.</summary>
        public List<string> played = new List<string>();

        internal override void OnCloned() { shots = shots.ToList(); presence = default(Presence); }

        void Wake()
        {
            int arrival = presence.Check(isActiveAndEnabled);
            if (arrival == 2) { playing = false; time = 0f; shots.Clear(); }
            if (arrival != 0 && playOnAwake && clip != null) Play();
        }

        public bool isPlaying { get { Wake(); return playing || shots.Count > 0; } }

        public void Play()
        {
            Wake();
            if (clip == null) { Debug.LogWarning("AudioSource.Play: no clip"); return; }
            playing = true; time = 0f;
            played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Wake();
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            shots.Add(clip.length);
            played.Add(clip.name);
        }
        public void Stop() { Wake(); playing = false; time = 0f; shots.Clear(); }

        internal override void EngineUpdate(float dt)
        {
            if (!enabled) return;
            Wake();
            float step = dt * Math.Abs(pitch);
            if (playing && clip != null)
            {
                time += step;
                if (time >= clip.length)
                {
                    if (loop && clip.length > 0f) time %= clip.length;
                    else { playing = false; time = 0f; }
                }
            }
            for (int i = 0; i < shots.Count; i++) shots[i] -= step;
            shots.RemoveAll(s => s <= 0f);
        }
    }

    // ---------------------------------------------------------------- text, lights, lines, particles

    /// <summary>3D text; like the engine's, it brings a MeshRenderer when added to an object without a renderer.</summary>
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public float characterSize = 1f;
        public float offsetZ;
        internal override void OnAdded() { if (GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>(); }
    }

    public class Light : Behaviour { }

    /// <summary>Keeps its positions (two at the origin and one forward, as a new one in the engine).</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, Vector3.forward };
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds"); return; }
            points[index] = position;
        }
        public Vector3 GetPosition(int index) { return points[index]; }
        internal override void OnCloned() { base.OnCloned(); points = (Vector3[])points.Clone(); }
    }

    /// <summary>
    /// Emits nothing; Play and Stop set isPlaying. A non-looping system stops after duration seconds. With
    /// playOnAwake (on by default, as in the engine) it plays when it first comes alive and again when its
    /// object is re-activated; deactivation stops it.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool playing;
        Presence presence;
        /// <summary>Host side: the main module's settings.</summary>
        public bool playOnAwake = true, loop = true;
        public float duration = 5f;
        public float time { get; private set; }

        internal override void OnCloned() { presence = default(Presence); }

        void Wake()
        {
            int arrival = presence.Check(gameObject.activeInHierarchy);
            if (arrival == 2) { playing = false; time = 0f; }
            if (arrival != 0 && playOnAwake) Play();
        }

        public bool isPlaying { get { Wake(); return playing; } }
        public void Play()
        {
            Wake();
            if (!playing) time = 0f;
            playing = true;
        }
        public void Stop() { Wake(); playing = false; }

        internal override void EngineUpdate(float dt)
        {
            Wake();
            if (!playing) return;
            time += dt;
            if (!loop && time >= duration) playing = false;
        }
    }
}
