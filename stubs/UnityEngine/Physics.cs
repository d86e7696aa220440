// Part of the Unity engine stand-in: cameras, rays, colliders and bodies.
// Camera maps screen points to rays and world points (perspective and orthographic, viewport rect);
// Physics.Raycast finds the nearest box, sphere or mesh collider hit with its texture coordinate;
// Rigidbody integrates velocity, forces and gravity each fixed step. There is no contact simulation:
// the host raises collisions and triggers itself with SendMessage and a Collision it builds.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A view into the scene. Looks along its transform's +Z with +Y up; its scale is ignored.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        /// <summary>The normalized viewport on the screen: (0, 0, 1, 1) is the whole screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The enabled camera on an active object tagged "MainCamera", the first one found.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.Live())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (Camera c in go.GetComponents<Camera>())
                            if (c.enabled) return c;
                return null;
            }
        }

        /// <summary>Width over height of the viewport in pixels.</summary>
        public float aspect
        {
            get { Rect p = PixelRect(); return p.height > 0f ? p.width / p.height : 1f; }
        }

        /// <summary>The viewport in screen pixels, the rect clamped to the screen.</summary>
        internal Rect PixelRect()
        {
            float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y);
            float x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
            return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
        }

        /// <summary>Screen pixels to -1..1 across the viewport.</summary>
        Vector2 ScreenToNdc(Vector3 p)
        {
            Rect r = PixelRect();
            float w = r.width > 0f ? r.width : 1f, h = r.height > 0f ? r.height : 1f;
            return new Vector2((p.x - r.x) / w * 2f - 1f, (p.y - r.y) / h * 2f - 1f);
        }

        /// <summary>The point in camera space (x right, y up, z forward) at -1..1 across the viewport, z ahead.</summary>
        Vector3 NdcToLocal(Vector2 ndc, float z)
        {
            if (orthographic) return new Vector3(ndc.x * orthographicSize * aspect, ndc.y * orthographicSize, z);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(ndc.x * tan * aspect * z, ndc.y * tan * z, z);
        }

        Vector3 LocalToWorld(Vector3 local) { return transform.position + transform.rotation * local; }

        /// <summary>The ray from the near plane through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 ndc = ScreenToNdc(position);
            Vector3 near = NdcToLocal(ndc, nearClipPlane);
            if (orthographic) return new Ray(LocalToWorld(near), transform.rotation * Vector3.forward);
            return new Ray(LocalToWorld(near), transform.rotation * near);
        }

        /// <summary>The world point under a screen point, position.z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return LocalToWorld(NdcToLocal(ScreenToNdc(position), position.z));
        }

        /// <summary>Screen pixels of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hx, hy;
            if (orthographic) { hx = orthographicSize * aspect; hy = orthographicSize; }
            else
            {
                float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                hx = tan * aspect * l.z; hy = tan * l.z;
            }
            Rect r = PixelRect();
            float nx = hx != 0f ? l.x / hx : 0f, ny = hy != 0f ? l.y / hy : 0f;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, l.z);
        }
    }

    public struct Ray
    {
        Vector3 dir;
        public Vector3 origin;
        public Vector3 direction { get { return dir; } }

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
        public override string ToString() { return "Origin: " + origin + ", Dir: " + dir; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>Where the hit falls on the surface's texture, 0..1 (see Physics.Raycast).</summary>
        public Vector2 textureCoord;
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Puts the global settings back to their defaults.</summary>
        internal static void Reset() { gravity = new Vector3(0f, -9.81f, 0f); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest hit along the ray among the enabled colliders on active objects whose layer is in the
        /// mask. A ray that starts inside a box or sphere doesn't hit it; mesh triangles are hit from the front.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            if (ray.direction == Vector3.zero) return false;
            foreach (GameObject go in Host.Live())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    if (c.Intersect(ray, out RaycastHit h) && h.distance <= maxDistance && (!found || h.distance < hitInfo.distance))
                    {
                        h.collider = c;
                        hitInfo = h;
                        found = true;
                    }
                }
            }
            return found;
        }
    }

    /// <summary>A shape that rays hit. Its enabled and isTrigger are state only (triggers are hit too, as by default in Unity).</summary>
    public class Collider : Component
    {
        public bool enabled { get; } = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual bool Intersect(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }

        /// <summary>The ray in this object's local space: a point and a step such that local(t) = o + t d for the world t.</summary>
        internal void ToLocal(Ray ray, out Vector3 o, out Vector3 d)
        {
            o = transform.InverseTransformPoint(ray.origin);
            d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
        }

        /// <summary>The world normal of a local surface with tangents a and b and outward local normal n.</summary>
        internal Vector3 WorldNormal(Vector3 a, Vector3 b, Vector3 n)
        {
            Transform t = transform;
            Vector3 p0 = t.TransformPoint(Vector3.zero);
            Vector3 wa = t.TransformPoint(a) - p0, wb = t.TransformPoint(b) - p0, wn = t.TransformPoint(n) - p0;
            Vector3 r = Vector3.Cross(wa, wb).normalized;
            return Vector3.Dot(r, wn) < 0f ? -r : r;
        }
    }

    /// <summary>A box of the given size about center, in the object's local space (rotation and scale apply).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Slab test in local space. textureCoord is the hit face's 0..1 coordinate seen from outside, u to the
        /// right and v up (up is +Y on the side faces, +Z on the top and bottom): the -Z face has u along +x, v along +y.
        /// </summary>
        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            ToLocal(ray, out Vector3 o, out Vector3 d);
            o -= center;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ha = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-12f)
                {
                    if (oa[i] < -ha[i] || oa[i] > ha[i]) return false;
                    continue;
                }
                float t1 = (-ha[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
            }
            if (axis < 0 || tNear > tFar || tNear < 0f) return false;
            float sign = da[axis] > 0f ? -1f : 1f;
            Vector3 p = o + d * tNear;
            Vector3 n = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            Vector3 right, up;
            if (axis == 0) { right = new Vector3(0f, 0f, sign); up = Vector3.up; }
            else if (axis == 1) { right = new Vector3(sign, 0f, 0f); up = Vector3.forward; }
            else { right = new Vector3(-sign, 0f, 0f); up = Vector3.up; }
            Vector3 q = new Vector3(Ratio(p.x, size.x), Ratio(p.y, size.y), Ratio(p.z, size.z));
            hit.point = ray.GetPoint(tNear);
            hit.distance = tNear;
            hit.normal = WorldNormal(right, up, n);
            hit.textureCoord = new Vector2(Vector3.Dot(q, right) + 0.5f, Vector3.Dot(q, up) + 0.5f);
            return true;
        }

        static float Ratio(float v, float s) { return s != 0f ? v / Math.Abs(s) : 0f; }
    }

    /// <summary>A sphere about center whose radius is scaled by the largest of the lossy scale's axes.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        /// <summary>textureCoord: u is the longitude (0.5 facing -Z, growing towards +X), v the latitude (0 at the bottom, 1 at the top).</summary>
        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 s = transform.lossyScale;
            float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), k = oc.sqrMagnitude - r * r;
            if (k <= 0f) return false;
            float disc = b * b - k;
            if (disc < 0f || b > 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            hit.point = ray.GetPoint(t);
            hit.distance = t;
            hit.normal = r > 0f ? (hit.point - c) / r : -ray.direction;
            Vector3 n = (Quaternion.Inverse(transform.rotation) * hit.normal).normalized;
            hit.textureCoord = new Vector2(0.5f + (float)Math.Atan2(n.x, -n.z) / (2f * Mathf.PI), 0.5f + (float)Math.Asin(Mathf.Clamp(n.y, -1f, 1f)) / Mathf.PI);
            return true;
        }
    }

    /// <summary>The triangles of a mesh (the MeshFilter's when added), hit from their front side; none when sharedMesh is null.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override void OnAdded()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            if (sharedMesh == null && f != null) sharedMesh = f.sharedMesh;
        }

        /// <summary>Moller-Trumbore in local space (a mirroring scale keeps the front side); textureCoord interpolates the mesh uv.</summary>
        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            if (v == null || tri == null) return false;
            ToLocal(ray, out Vector3 o, out Vector3 d);
            float best = float.PositiveInfinity, bu = 0f, bv = 0f;
            int bi = -1;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                int i0 = tri[i], i1 = tri[i + 1], i2 = tri[i + 2];
                if (i0 < 0 || i1 < 0 || i2 < 0 || i0 >= v.Length || i1 >= v.Length || i2 >= v.Length) continue;
                Vector3 e1 = v[i1] - v[i0], e2 = v[i2] - v[i0];
                if (Vector3.Dot(Vector3.Cross(e1, e2), d) >= 0f) continue;
                Vector3 pv = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, pv);
                if (Math.Abs(det) < 1e-12f) continue;
                Vector3 tv = o - v[i0];
                float u = Vector3.Dot(tv, pv) / det;
                if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float w = Vector3.Dot(d, qv) / det;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, qv) / det;
                if (t >= 0f && t < best) { best = t; bu = u; bv = w; bi = i; }
            }
            if (bi < 0) return false;
            int a = tri[bi], b = tri[bi + 1], c = tri[bi + 2];
            hit.point = ray.GetPoint(best);
            hit.distance = best;
            Vector3 ea = v[b] - v[a], eb = v[c] - v[a];
            hit.normal = WorldNormal(ea, eb, Vector3.Cross(ea, eb));
            Vector2[] uv = sharedMesh.uv;
            if (uv != null && uv.Length == v.Length)
                hit.textureCoord = uv[a] * (1f - bu - bv) + uv[b] * bu + uv[c] * bv;
            return true;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>
    /// A body moved by the stand-in each fixed step unless kinematic: v += (F/m + g) dt, then drag, then the
    /// transform moves by v dt and turns by angularVelocity. Forces last for the next step only.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>Radians per second about the world axis.</summary>
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        /// <summary>State only: there are no contacts to switch.</summary>
        public bool detectCollisions = true;
        // What was added since the last step, by ForceMode: forces, accelerations, impulses, velocity changes.
        Vector3 force, accel, impulse, deltaV, torque, angAccel, angImpulse, deltaW;
        const float MaxAngularVelocity = 7f;

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: accel += f; break;
                case ForceMode.Impulse: impulse += f; break;
                case ForceMode.VelocityChange: deltaV += f; break;
            }
        }

        public void AddTorque(Vector3 t) { AddTorque(t, ForceMode.Force); }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(Vector3 t, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: torque += t; break;
                case ForceMode.Acceleration: angAccel += t; break;
                case ForceMode.Impulse: angImpulse += t; break;
                case ForceMode.VelocityChange: deltaW += t; break;
            }
        }

        /// <summary>A force at a world point: the force, and the torque about the body's position.</summary>
        public void AddForceAtPosition(Vector3 f, Vector3 position) { AddForceAtPosition(f, position, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode)
        {
            AddForce(f, mode);
            AddTorque(Vector3.Cross(position - transform.position, f), mode);
        }

        /// <summary>One scalar moment of inertia from the first collider: a solid sphere or the mean of a box's three axes.</summary>
        float Inertia()
        {
            float m = mass > 0f ? mass : 1f;
            Vector3 s = transform.lossyScale;
            Collider c = GetComponentsInChildren<Collider>().FirstOrDefault();
            if (c is SphereCollider sc)
            {
                float r = sc.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return Math.Max(0.4f * m * r * r, 1e-4f);
            }
            if (c is BoxCollider bc)
            {
                Vector3 z = Vector3.Scale(bc.size, s);
                return Math.Max(m * z.sqrMagnitude / 18f, 1e-4f);
            }
            return 0.1f * m;
        }

        internal override void EngineFixedUpdate(float dt)
        {
            foreach (ConstantForce cf in GetComponents<ConstantForce>())
                if (cf.enabled) AddForce(cf.force);
            if (!isKinematic)
            {
                float m = mass > 0f ? mass : 1f;
                float inertia = torque == Vector3.zero && angImpulse == Vector3.zero ? 1f : Inertia();
                velocity += deltaV + impulse / m + (force / m + accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                velocity *= Mathf.Clamp01(1f - drag * dt);
                angularVelocity += deltaW + angImpulse / inertia + (torque / inertia + angAccel) * dt;
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                if (angularVelocity.magnitude > MaxAngularVelocity) angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
                transform.position += velocity * dt;
                float w = angularVelocity.magnitude;
                if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            force = accel = impulse = deltaV = torque = angAccel = angImpulse = deltaW = Vector3.zero;
        }
    }

    /// <summary>A force (world space) added to the object's Rigidbody every fixed step while enabled.</summary>
    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    /// <summary>
    /// What the host passes with OnCollisionEnter/Stay/Exit: the other collider and its body.
    /// rigidbody follows the collider (its attachedRigidbody).
    /// </summary>
    public class Collision
    {
        public Collision() { }
        public Collision(Collider collider) { this.collider = collider; }

        public Collider collider { get; set; }
        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }
    }
}
