// Stand-in for UnityEngine.Object: names, ids, Unity's "fake null" for destroyed objects,
// Instantiate (a serializer-like deep copy of a hierarchy) and Destroy (at the end of the frame).
using System;
using System.Collections.Generic;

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

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        static Object Clone(Object original)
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
            root.transform.SetLocal(src.transform.position, src.transform.rotation, src.transform.localScale);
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
