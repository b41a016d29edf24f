// Stand-in for Unity's player loop (not Unity API): the scene, lifecycle calls found by name through
// reflection, the frame step, and Time. The example drives it with LoadScene, Step and Run.
// Scripts on a live scene object wake as soon as they are added, so build a prefab by parenting its
// objects under Engine.CreatePrefab's root before adding scripts, or build it inside LoadScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled seconds per frame.</summary>
        public static float FrameLength = 1f / 30f;
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static bool Loading;
        internal static double TimeNow, DeltaTime;
        internal static float Scale = 1f;

        /// <summary>Live scene objects (active or not), in creation order; prefabs are not listed.</summary>
        public static IEnumerable<GameObject> SceneObjects => Objects.Where(o => !o._destroyed && o.InScene).ToList();

        /// <summary>A root outside the scene: it and everything under it get no calls and no triggers.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go._prefabRoot = true;
            return go;
        }

        /// <summary>Like a scene load: no calls while <paramref name="build"/> runs; then Awake for every object
        /// active in hierarchy (creation order), then OnEnable; Start comes before each one's first Update.</summary>
        public static void LoadScene(Action build)
        {
            Loading = true;
            try { build(); }
            finally { Loading = false; }
            Wake(SceneObjects.ToList());
        }

        /// <summary>Steps until <paramref name="seconds"/> of unscaled time passed (or Application.Quit).</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameLength - 1e-3);
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        /// <summary>One frame: time, Start, Update, coroutines and Invokes, triggers, LateUpdate, Destroys.</summary>
        public static void Step()
        {
            Frame++;
            DeltaTime = FrameLength * Scale;
            TimeNow += DeltaTime;
            var all = LiveBehaviours();
            foreach (var b in all)
                if (b._onEnabled && !b._started && !b._destroyed)
                {
                    b._started = true;
                    if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
                }
            foreach (var b in all) if (b._onEnabled && b._started && !b._destroyed) Call(b, "Update");
            MonoBehaviour.RunCoroutinesAndInvokes();
            Collider.StepTriggers();
            foreach (var b in all) if (b._onEnabled && b._started && !b._destroyed) Call(b, "LateUpdate");
            while (PendingDestroy.Count > 0)
            {
                var list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var o in list)
                    if (o is GameObject go) DestroyNow(go);
                    else if (o is Component c) DestroyNow(c);
                    else o._destroyed = true;
            }
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in Objects.ToArray())
                if (go.Live) foreach (var c in go.Components) if (c is Behaviour b) list.Add(b);
            return list;
        }

        // ---- lifecycle ----

        /// <summary>Awake for every live, never awake component of <paramref name="objects"/>, then OnEnable
        /// for every enabled one not yet enabled.</summary>
        internal static void Wake(IList<GameObject> objects)
        {
            foreach (var go in objects)
                foreach (var c in go.Components.ToArray())
                    if (c is Behaviour b && !b._awake && !b._destroyed && go.Live) { b._awake = true; Call(b, "Awake"); }
            foreach (var go in objects)
                foreach (var c in go.Components.ToArray())
                    if (c is Behaviour b && b._awake && b.enabled && !b._onEnabled && !b._destroyed && go.Live) { b._onEnabled = true; Call(b, "OnEnable"); }
        }
        internal static void Wake(Behaviour b)
        {
            b._awake = true;
            Call(b, "Awake");
            if (b.enabled && !b._onEnabled && !b._destroyed && b.gameObject.Live) { b._onEnabled = true; Call(b, "OnEnable"); }
        }
        static void Sleep(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
            {
                if (c is Behaviour b && b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
        }

        /// <summary>Runs a change of activity or parent, then OnDisable / Awake and OnEnable for the objects
        /// under <paramref name="go"/> that stopped or started being live.</summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            var objs = go.Subtree();
            var before = objs.Where(o => o.Live).ToList();
            change();
            foreach (var o in before) if (!o.Live) Sleep(o);
            Wake(objs.Where(o => o.Live && !before.Contains(o)).ToList());
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go._destroyed) return;
            var objs = go.Subtree();
            foreach (var o in objs) Sleep(o);
            foreach (var o in objs)
                foreach (var c in o.Components.ToArray())
                    if (c is Behaviour b && b._awake && !b._destroyed) Call(b, "OnDestroy");
            foreach (var o in objs)
            {
                o._destroyed = true;
                foreach (var c in o.Components) c._destroyed = true;
            }
            go.transform.AttachSilently(null, false);
            Objects.RemoveAll(o => o._destroyed);
        }

        internal static void DestroyNow(Component c)
        {
            if (c._destroyed || c is Transform) return;
            if (c is Behaviour b)
            {
                if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                if (b is MonoBehaviour m) m.StopAllCoroutines();
                if (b._awake) Call(b, "OnDestroy");
            }
            c._destroyed = true;
            c.gameObject?.Components.Remove(c);
        }

        // ---- reflection ----
        static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>An instance method by name with the given parameter count, any visibility, inherited too.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            lock (Methods)
            {
                if (Methods.TryGetValue((type, name, paramCount), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.ContainsGenericParameters);
                return Methods[(type, name, paramCount)] = m;
            }
        }

        /// <summary>Calls a script method by name if it has one; an exception is printed as Unity does.</summary>
        internal static object Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args?.Length ?? 0);
            return m == null ? null : Call(target, m, args);
        }
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.TimeNow;
        public static float deltaTime => (float)Engine.DeltaTime;
        public static float unscaledDeltaTime => Engine.FrameLength;
        /// <summary>Frames times FrameLength: deterministic, not the wall clock.</summary>
        public static float realtimeSinceStartup => Engine.Frame * Engine.FrameLength;
        public static float timeScale { get => Engine.Scale; set => Engine.Scale = Math.Max(0f, value); }
    }
}
