// Stand-in for UnityEngine.Object: names, ids, Unity's "fake null" for destroyed objects,
// Instantiate (a serializer-like deep copy of a hierarchy) and Destroy (at the end of the frame).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public int GetInstanceID() => _id;
        public HideFlags hideFlags { get; set; }
        /// <summary>There is only one scene, so nothing to keep across loads.</summary>
        public static void DontDestroyOnLoad(Object target) { }
        public override string ToString() => name + " (" + GetType().Name + ")";

        // A destroyed object equals null and is false, as in Unity.
        static bool IsNull(Object o) => (object)o == null || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => _id;

        // ---- Destroy ----
        /// <summary>Takes effect at the end of the current (or next) Engine.Step.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            Engine.PendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) Engine.DestroyNow(go);
            else if (obj is Component c) Engine.DestroyNow(c);
            else obj._destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.SceneObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go.Components) if (c is T t && !c._destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Assets (Material, Sprite...): a shallow field copy.
                var copy = (Object)Serialization.Create(original.GetType());
                Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(src, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    Serialization.CopyFields(from, pair.Value, map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            t.SetLocal(src.transform.position, src.transform.rotation, src.transform.localScale);
            if (pose.HasValue) t.SetLocal(pose.Value.Item1, pose.Value.Item2, t.localScale);
            if (parent != null)
            {
                if (worldStays) t.AttachSilently(parent, true);
                else { t.AttachSilently(parent, false); if (!pose.HasValue) t.SetLocal(src.transform.localPosition, src.transform.localRotation, t.localScale); }
            }
            // A clone of an active original wakes at once: Awake for all, then OnEnable for all.
            if (root.Live) Engine.Wake(root.Subtree());
            return map[original];
        }

        // Creates the GameObjects and blank components of the copy (no lifecycle calls yet).
        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.layer = src.layer;
            go.tag = src.tag;
            go.SetActiveSilently(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocalFrom(src.transform);
            foreach (var c in src.Components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Serialization.Create(c.GetType());
                go.Attach(nc);
                map[c] = nc;
            }
            for (int i = 0; i < src.transform.childCount; i++)
            {
                var child = CopyObjects(src.transform.GetChild(i).gameObject, map);
                child.transform.AttachSilently(go.transform, false);
            }
            return go;
        }
    }
}
