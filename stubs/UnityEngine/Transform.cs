// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, local and world pose
// (world = parent.position + parent.rotation * localPosition; scale is not applied to children).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>Moving under a prefab root or out of one moves the object out of or into the scene.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (var t = p; t != null; t = t._parent)
                if (t == this) { Debug.LogError("Cannot parent a transform under itself or its children."); return; }
            Engine.ChangeHierarchy(gameObject, () => AttachSilently(p, worldPositionStays));
        }
        internal void AttachSilently(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position; Quaternion wr = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
        }

        /// <summary>
        /// Root objects have no order here: GetSiblingIndex gives 0 and SetSiblingIndex does
        /// nothing. Unity orders the root objects of a scene.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            var list = _parent._children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 position
        {
            // Parent scale is left out of the world position, unlike Unity, where localPosition is
            // also scaled by the parents' scale.
            get => _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition;
            set => _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);


        internal void SetLocal(Vector3 pos, Quaternion rot, Vector3 scale) { _localPosition = pos; _localRotation = rot; _localScale = scale; }
        internal virtual void CopyLocalFrom(Transform t) => SetLocal(t._localPosition, t._localRotation, t._localScale);

        /// <summary>AddComponent&lt;RectTransform&gt;: the new transform takes this one's place.</summary>
        internal void ReplaceWith(Transform nt)
        {
            nt.CopyLocalFrom(this);
            nt._parent = _parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = nt;
            foreach (var c in _children) { c._parent = nt; nt._children.Add(c); }
            _children.Clear();
            _parent = null;
            var go = gameObject;
            go.Components[0] = nt;
            nt._gameObject = go;
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        internal override void CopyLocalFrom(Transform t)
        {
            base.CopyLocalFrom(t);
            if (t is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
