// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject): the members the scripts call, run by Engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Models the engine's object model on plain C# objects. A destroyed flag makes == and the bool
    /// conversion treat dead objects as null. Each GameObject holds a component list whose first
    /// entry is its Transform. Destruction, awakening, messages, coroutines and invokes are handed
    /// to Engine.
    /// </summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        [SerializeField] string m_Name = "";
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get { return this is Component c && c.owner != null ? c.owner.name : m_Name; }
            set { if (this is Component c && c.owner != null) c.owner.name = value; else m_Name = value; }
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, null, null);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.owner;
            if (go != null) go.transform.root.owner.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>Components on active objects, and ScriptableObjects in memory.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return Resources.FindObjectsOfTypeAll<T>();
            return Engine.LiveComponents().Where(c => c.owner.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { Engine.scriptableObjects.Add(new WeakReference<ScriptableObject>(this)); }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed.");
                return owner;
            }
        }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (owner != null && owner.activeInHierarchy && Engine.IsAwake(this))
                    Engine.SendTo(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.activeInHierarchy; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal long yieldedAt;
        internal int yieldedFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        [SerializeField] internal bool m_Active = true;
        internal bool isAsset;
        internal bool dontDestroy;
        string m_Tag = "Untagged";

        /// <summary>
        /// Unity's layer setter rejects values outside 0 to 31 with an error; this plain field
        /// accepts any int.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.buildingAsset;
            Engine.objects.Add(this);
            AddComponentInternal(typeof(Transform));
        }

        /// <summary>
        /// Unity throws when a tag is not defined in its tag list; this setter stores any string.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !m_Active) return false;
                var parent = transform.parent;
                return parent == null || parent.owner.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            if (!value) { if (was) Engine.Deactivate(this); m_Active = false; return; }
            m_Active = true;
            if (!was && activeInHierarchy) Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = AddComponentInternal(type);
            if (activeInHierarchy && !Engine.deferAwake) Engine.Awaken(c);
            return c;
        }

        internal Component AddComponentInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            Engine.AddComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            Collect(this, result, true);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> result, bool root)
        {
            if (!root && !go.activeSelf) return;
            result.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children) Collect(child.owner, result, false);
        }

        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour m && !c.destroyed) Engine.SendTo(m, methodName);
        }

        /// <summary>
        /// Unity throws for a tag that is not defined; here an unknown tag just matches no objects
        /// and gives an empty array.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == tag).ToArray();
        }
    }
}
