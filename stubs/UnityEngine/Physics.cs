// Stand-in for Unity's trigger physics: sphere colliders whose overlaps send OnTriggerEnter/OnTriggerExit
// (checked once per Engine.Step; colliders under one root never trigger each other).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// isTrigger is not read here, so any two overlapping enabled colliders send OnTriggerEnter
        /// and OnTriggerExit. Unity sends trigger messages only when at least one of the pair is a
        /// trigger and a Rigidbody is involved.
        /// </summary>
        public bool isTrigger;

        internal virtual float WorldRadius => 0f;
        internal virtual Vector3 WorldCenter => transform.position;

        static HashSet<(Collider, Collider)> _overlaps = new HashSet<(Collider, Collider)>();

        internal static void StepTriggers()
        {
            // Shapes once per step: (collider, root, world center, world radius).
            var cols = new List<(Collider c, Transform root, Vector3 at, float r)>();
            foreach (var go in Engine.Objects)
                if (go.Live)
                    foreach (var c in go.Components)
                        if (c is Collider col && col.enabled) cols.Add((col, go.transform.root, col.WorldCenter, col.WorldRadius));
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (a, b) = (cols[i], cols[j]);
                    if ((object)a.root == b.root) continue;
                    float r = a.r + b.r;
                    if ((a.at - b.at).sqrMagnitude <= r * r) now.Add((a.c, b.c));
                }
            // A pair that no longer overlaps, or whose collider was destroyed, disabled or deactivated, exits.
            foreach (var (a, b) in _overlaps.Where(p => !now.Contains(p)).ToList()) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            foreach (var (a, b) in now.Where(p => !_overlaps.Contains(p)).ToList()) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
            _overlaps = now;
        }

        static void Send(Collider self, string message, Collider other)
        {
            if (self._destroyed || self.gameObject == null || !self.gameObject.Live) return;
            foreach (var c in self.gameObject.Components.ToArray())
                if (c is Behaviour b && b._awake && !b._destroyed) Engine.Call(b, message, other);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 WorldCenter => transform.position + transform.rotation * center;
        internal override float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }
}
