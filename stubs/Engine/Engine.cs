// Stand-in for the game engine's player loop: it keeps the live objects, sends the script
// messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) by
// reflection, runs coroutines, Invoke and Destroy, steps the plain physics and animation events,
// and loads the scenes and prefabs that the host program declares in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly HashSet<Component> awake = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        internal static readonly List<WeakReference<ScriptableObject>> scriptableObjects = new List<WeakReference<ScriptableObject>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly List<Tuple<Object, float>> destroyQueue = new List<Tuple<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static readonly List<Tuple<string, Action>> scenes = new List<Tuple<string, Action>>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        internal static bool deferAwake, buildingAsset;
        internal static int currentScene = -1;
        static long tick;
        static readonly HashSet<Tuple<Collider, Collider>> overlaps = new HashSet<Tuple<Collider, Collider>>();

        /// <summary>Exceptions thrown by scripts during messages and coroutines (also logged).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Called once a frame after Update, for the network stand-in.</summary>
        public static event Action OnFrame;

        public static int FrameCount { get; private set; }

        /// <summary>The live, active root objects of the loaded scenes, in creation order.</summary>
        public static GameObject[] Roots
        {
            get { return objects.Where(o => !o.destroyed && o.activeInHierarchy && o.transform.parent == null).ToArray(); }
        }

        // ---- declarations from the host program ----

        public static void AddScene(string name, Action build) { scenes.Add(Tuple.Create(name, build)); }

        /// <summary>Builds an asset GameObject (never awake, not in any scene) and registers it for Resources.Load.</summary>
        public static GameObject AddPrefab(string path, Action<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            try { build(go); }
            finally { buildingAsset = was; }
            resources[path] = go;
            return go;
        }

        public static void AddAsset(string path, Object asset)
        {
            if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            resources[path] = asset;
        }

        /// <summary>Creates objects as a scene file would: every Awake/OnEnable runs after build returns.</summary>
        public static void Build(Action build)
        {
            bool was = deferAwake;
            deferAwake = true;
            int first = objects.Count;
            try { build(); }
            finally { deferAwake = was; }
            if (!was)
                foreach (var go in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                    if (go.activeInHierarchy) Activate(go);
        }

        /// <summary>Forgets every object, scene, prefab and pending work (for tests).</summary>
        public static void Reset()
        {
            DestroyRoots();
            objects.Clear(); components.Clear(); awake.Clear(); started.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); overlaps.Clear();
            scenes.Clear(); resources.Clear(); Errors.Clear(); scriptableObjects.Clear();
            SceneManager.pending = null;
            currentScene = -1; QuitRequested = false; FrameCount = 0; Time.time = 0;
            Input.Clear();
        }

        /// <summary>Application.Quit: the live objects get OnDisable and OnDestroy, then the program ends.</summary>
        internal static void Quit()
        {
            // Unity sends OnApplicationQuit before this teardown, but this stub sends no such
            // message.
            DestroyRoots();
            QuitRequested = true;
        }

        static void DestroyRoots()
        {
            foreach (var go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            Time.time += Time.deltaTime;
            RunStarts();
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times a frame on its fixed timestep.
            Broadcast("FixedUpdate");
            StepPhysics();
            // Animation events fire before Update here, while Unity evaluates animators after
            // Update and before LateUpdate.
            StepAnimators();
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvokes();
            OnFrame?.Invoke();
            Broadcast("LateUpdate");
            foreach (var cam in LiveComponents().OfType<Camera>().Where(c => c.isActiveAndEnabled).ToList())
            {
                cam.owner.SendMessage("OnPreRender");
                cam.owner.SendMessage("OnPostRender");
            }
            ResumeCoroutines(true);
            SceneManager.Step();
            var due = destroyQueue.Where(d => d.Item2 <= Time.time + 1e-4f).ToList();
            foreach (var d in due) { destroyQueue.Remove(d); if (!d.Item1.destroyed) DestroyNow(d.Item1); }
            Input.EndFrame();
        }

        // ---- objects and messages ----

        internal static IEnumerable<Component> LiveComponents()
        {
            return components.Where(c => !c.destroyed && !c.owner.isAsset).ToList();
        }

        internal static void AddComponent(Component c) { components.Add(c); }

        internal static bool IsAwake(Component c) { return awake.Contains(c); }

        internal static void Awaken(Component c)
        {
            if (c.destroyed || !awake.Add(c)) return;
            SendTo(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed && c.owner.activeInHierarchy) SendTo(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (!awake.Contains(c)) Awaken(c);
                else if (c is Behaviour b && b.enabled) SendTo(c, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList())
                if (child.owner.activeInHierarchy) Activate(child.owner);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
            {
                if (c is Behaviour b && b.enabled && awake.Contains(c) && !c.destroyed) SendTo(c, "OnDisable");
                if (c is MonoBehaviour m) StopCoroutines(m, null);
            }
            foreach (var child in go.transform.children.ToList()) Deactivate(child.owner);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (methodCache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message method, whatever its access, if the component has it.</summary>
        internal static void SendTo(Component c, string message, params object[] args)
        {
            var method = FindMethod(c.GetType(), message, args.Length) ?? (args.Length > 0 ? FindMethod(c.GetType(), message, 0) : null);
            if (method == null) return;
            object result = Call(c, method, method.GetParameters().Length == 0 ? null : args);
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, message);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Awake, enabled and on an active object: the scripts that get Start and the updates.</summary>
        static bool Running(MonoBehaviour m)
        {
            return !m.destroyed && m.enabled && m.owner.activeInHierarchy && awake.Contains(m);
        }

        static void Broadcast(string message)
        {
            foreach (var c in LiveComponents())
                if (c is MonoBehaviour m && Running(m) && started.Contains(m)) SendTo(m, message);
        }

        static void RunStarts()
        {
            foreach (var c in LiveComponents())
                if (c is MonoBehaviour m && Running(m) && started.Add(m)) SendTo(m, "Start");
        }

        /// <summary>Sends a message to every live, awake MonoBehaviour (used for network callbacks).</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var c in LiveComponents())
                if (c is MonoBehaviour m && !m.destroyed && m.owner.activeInHierarchy && awake.Contains(m))
                    SendTo(m, message, args);
        }

        internal static void ScheduleDestroy(Object obj, float at) { destroyQueue.Add(Tuple.Create(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                DestroyTree(go);
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.owner.activeInHierarchy && awake.Contains(c)) SendTo(c, "OnDisable");
                if (c is MonoBehaviour m) StopCoroutines(m, null);
                if (awake.Contains(c)) SendTo(c, "OnDestroy");
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>Every component in the tree gets OnDestroy while its siblings still exist; then all go.</summary>
        static void DestroyTree(GameObject go)
        {
            var tree = new List<GameObject>();
            Action<GameObject> collect = null;
            collect = o => { tree.Add(o); foreach (var child in o.transform.children) collect(child.owner); };
            collect(go);
            foreach (var c in tree.SelectMany(o => o.components).ToList())
                if (awake.Contains(c) && !c.destroyed) SendTo(c, "OnDestroy");
            foreach (var o in tree)
            {
                foreach (var c in o.components)
                {
                    if (c is MonoBehaviour m) StopCoroutines(m, null);
                    c.destroyed = true;
                }
                o.destroyed = true;
            }
        }

        internal static void UnloadScene()
        {
            foreach (var go in objects.ToList())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            awake.RemoveWhere(c => c.destroyed);
            started.RemoveWhere(c => c.destroyed);
            overlaps.Clear();
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is Coroutine other && other.done) continue;
                co.waitFor = current;
                co.yieldedAt = ++tick;
                co.yieldedFrame = FrameCount;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            long start = ++tick;
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.yieldedAt >= start) continue;
                bool ready;
                if (co.waitFor is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (co.waitFor is Coroutine other) ready = other.done;
                else if (co.waitFor is AsyncOperation op) ready = op.isDone;
                else ready = co.yieldedFrame < FrameCount;
                if (ready) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && (name == null || c.methodName == name)).ToList())
                Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add(Tuple.Create(owner, name, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.Item3 <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(inv);
                if (!inv.Item1.destroyed) SendTo(inv.Item1, inv.Item2);
            }
        }

        // ---- physics and animation ----

        static void StepPhysics()
        {
            var colliders = LiveComponents().OfType<Collider>().Where(c => c.isActiveAndEnabled).ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    // Any overlapping pair with a trigger counts here, with no Rigidbody needed on
                    // either side as Unity requires, and overlap is tested on axis-aligned bounds.
                    if (a.owner == b.owner || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add(Tuple.Create(a, b));
                }
            foreach (var pair in now)
                Notify(pair, overlaps.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in overlaps.Where(p => !now.Contains(p)).ToList())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed) Notify(pair, "OnTriggerExit");
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static void Notify(Tuple<Collider, Collider> pair, string message)
        {
            SendToObject(pair.Item1.owner, message, pair.Item2);
            SendToObject(pair.Item2.owner, message, pair.Item1);
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour m && !m.destroyed && m.enabled && awake.Contains(m)) SendTo(m, message, args);
        }

        static void StepAnimators()
        {
            foreach (var animator in LiveComponents().OfType<Animator>().Where(a => a.isActiveAndEnabled).ToList())
                animator.StepEvents(Time.deltaTime);
        }
    }
}
