// Stand-in for the game engine's built-in components: Animator (parameters and the animation
// events the host declares), colliders with plain ground, solid-box and trigger physics, and components that only
// keep their state (Camera, Renderer, Light, AudioSource, particle emitter, Rigidbody): no drawing,
// no sound.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public void SetColor(string property, Color color) { values[property] = color; }
        public void SetFloat(string property, float value) { values[property] = value; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    /// <summary>A clip event: Function is sent to the GameObject Delay seconds after Parameter turns on,
    /// once, or every Delay seconds while it stays on when Repeat is set.</summary>
    [Serializable]
    public class AnimationEvent
    {
        public string Parameter;
        public string Function;
        public float Delay;
        public bool Repeat;
        [NonSerialized] internal bool on, fired;
        [NonSerialized] internal float timer;
    }

    [Serializable]
    public class AnimatorParameter
    {
        public string Name;
        public float Value;
    }

    public class Animator : Behaviour
    {
        [SerializeField] List<AnimatorParameter> parameters = new List<AnimatorParameter>();
        [SerializeField] List<AnimationEvent> events = new List<AnimationEvent>();

        /// <summary>
        /// Setting an unknown name adds it as a parameter here, and bool, float and int parameters
        /// share one float, whereas Unity's Animator changes only the parameters its controller
        /// defines and warns on any other name.
        /// </summary>
        void Set(string name, float value)
        {
            var parameter = parameters.Find(p => p.Name == name);
            if (parameter == null) parameters.Add(new AnimatorParameter { Name = name, Value = value });
            else parameter.Value = value;
        }

        public void AddEvent(string parameter, string function, float delay, bool repeat)
        {
            events.Add(new AnimationEvent { Parameter = parameter, Function = function, Delay = delay, Repeat = repeat });
        }

        public void SetBool(string name, bool value) { Set(name, value ? 1 : 0); }
        public bool GetBool(string name) { return GetFloat(name) != 0; }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { var p = parameters.Find(x => x.Name == name); return p == null ? 0f : p.Value; }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return (int)GetFloat(name); }

        internal void StepEvents(float dt)
        {
            foreach (var e in events)
            {
                bool on = GetFloat(e.Parameter) > 0.5f;
                if (on && !e.on) { e.timer = e.Delay; e.fired = false; }
                e.on = on;
                if (!on || e.fired) continue;
                e.timer -= dt;
                if (e.timer > 1e-4f) continue;
                if (e.Repeat) e.timer += Math.Max(e.Delay, dt); else e.fired = true;
                owner.SendMessage(e.Function);
            }
        }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
    }

    public class AudioListener : Behaviour { }

    public class Light : Behaviour { }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [SerializeField] bool m_Enabled = true;
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, spatialBlend, minDistance = 1, maxDistance = 500;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play ignores playOnAwake and the clip's length, so isPlaying stays true until Stop,
        /// whereas Unity clears it when the clip ends and plays on enable when playOnAwake is set.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public float minEnergy = 1, maxEnergy = 1;
        public void ClearParticles() { }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing reads this velocity, so the body never moves or falls, unlike a Unity Rigidbody.
        /// </summary>
        public Vector3 velocity;
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Below = 4, CollidedBelow = 4 }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public class ControllerColliderHit
    {
        public Vector3 point, normal;
        public Collider collider;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.activeInHierarchy; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Rotation and scale are ignored here, whereas Unity's bounds enclose the box as its
        /// transform rotates and scales it.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class CharacterController : Collider
    {
        public float height = 2f, radius = 0.5f, slopeLimit = 45f;
        public Vector3 center;
        public Vector3 velocity { get; private set; }

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2)); }
        }

        /// <summary>Moves by motion over the ground plane y = 0 (landing on it reports Below), not into a solid collider (Sides).</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController, this ignores slopeLimit and steps, drops all
            // horizontal motion on contact instead of sliding, and reports every hit, side ones
            // too, with the ground collider at y = 0.
            var start = transform.position;
            var pos = start + motion;
            var flags = CollisionFlags.None;
            float bottom = pos.y + center.y - height / 2f;
            if (bottom <= 0f)
            {
                pos.y -= bottom;
                flags |= CollisionFlags.Below;
            }
            if (Enters(start, pos))
            {
                pos.x = start.x;
                pos.z = start.z;
                flags |= CollisionFlags.Sides;
            }
            transform.position = pos;
            velocity = Time.deltaTime > 0 ? (pos - start) / Time.deltaTime : Vector3.zero;
            if (flags != CollisionFlags.None)
                Engine.SendToObject(owner, "OnControllerColliderHit", new ControllerColliderHit
                {
                    point = new Vector3(pos.x, 0, pos.z), normal = Vector3.up, collider = Physics.Ground
                });
            return flags;
        }

        /// <summary>Whether moving from start to pos enters an enabled solid (non-trigger) collider that start is clear of.</summary>
        bool Enters(Vector3 start, Vector3 pos)
        {
            Bounds from = new Bounds(start + center, bounds.size), to = new Bounds(pos + center, bounds.size);
            return Engine.LiveComponents().OfType<Collider>().Any(c => c.owner != owner && c.isActiveAndEnabled && !c.isTrigger
                && c.bounds.Intersects(to) && !c.bounds.Intersects(from));
        }
    }

    public static class Physics
    {
        static Collider ground;

        /// <summary>The ground plane's collider (not in any scene).</summary>
        internal static Collider Ground
        {
            get
            {
                if (ground == null)
                {
                    bool was = Engine.buildingAsset;
                    Engine.buildingAsset = true;
                    ground = new GameObject("Ground").AddComponent<BoxCollider>();
                    Engine.buildingAsset = was;
                }
                return ground;
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance);
        }

        /// <summary>Casts against the ground plane and the solid colliders' boxes (grown by radius);
        /// a collider that holds the origin is not hit.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            if (dir.y < 0 && origin.y - radius >= 0)
            {
                float t = (origin.y - radius) / -dir.y;
                if (t <= best) { best = t; found = true; hitInfo = new RaycastHit { point = origin + dir * t - Vector3.up * radius, normal = Vector3.up, distance = t, collider = Ground }; }
            }
            // Triggers are never hit here, while Unity's queries hit triggers by default.
            foreach (var c in Engine.LiveComponents().OfType<Collider>().Where(c => c.isActiveAndEnabled && !c.isTrigger))
            {
                var b = c.bounds;
                if (b.Contains(origin)) continue;
                // A grown box only approximates a swept sphere, and a box the sphere already
                // overlaps is hit at distance 0 with a zero normal, whereas Unity's SphereCast
                // skips such colliders.
                var grown = new Bounds(b.center, b.size + Vector3.one * radius * 2);
                if (Slab(origin, dir, grown, out float t, out Vector3 normal) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                }
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float tHit, out Vector3 normal)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            normal = Vector3.zero;
            tHit = 0;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                float sign = -1;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; sign = 1; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            tHit = tMin;
            return true;
        }
    }
}
