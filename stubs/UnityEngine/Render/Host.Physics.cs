// Stand-in for the Unity engine: the host's physics step (velocity integration, trigger enter/exit), the layer collision matrix and physics reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        private static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();

        // The project's layer collision matrix (its physics settings): colliders of the two layers meet in no trigger.
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            Physics.ignoreMasks[layer1] |= 1 << layer2;
            Physics.ignoreMasks[layer2] |= 1 << layer1;
        }

        /// <summary>
        /// Only OnTriggerEnter and OnTriggerExit are sent here; Unity also sends OnTriggerStay on
        /// each physics step and collision messages for non-trigger contacts, which this stub never
        /// produces.
        /// </summary>
        static partial void StepPhysics()
        {
            Physics.Integrate(Time.deltaTime);
            var live = Collider.Live();
            var bodyOf = new Dictionary<Collider, Rigidbody>();
            foreach (var rb in Rigidbody.Live())
                foreach (var c in rb.GetComponentsInChildren<Collider>())
                    if (c.enabled && c.attachedRigidbody == rb) bodyOf[c] = rb;
            var now = new HashSet<(Collider, Collider)>();
            var boundsOf = new Dictionary<Collider, Bounds>();
            Bounds B(Collider c) => boundsOf.TryGetValue(c, out var b) ? b : boundsOf[c] = c.bounds;
            foreach (var d in bodyOf.Keys)
                foreach (var c in live)
                {
                    if (c == d || !(c.isTrigger || d.isTrigger)) continue;
                    bodyOf.TryGetValue(c, out var cb);
                    if (cb == bodyOf[d] || Physics.GetIgnoreLayerCollision(c.gameObject.layer, d.gameObject.layer)) continue;
                    var key = c.GetInstanceID() < d.GetInstanceID() ? (c, d) : (d, c);
                    if (now.Contains(key) || !Overlap(key.Item1, key.Item2, B(key.Item1), B(key.Item2))) continue;
                    now.Add(key);
                }
            var liveSet = new HashSet<Collider>(live);
            var entered = new List<(Collider, Collider)>();
            var exited = new List<(Collider, Collider)>();
            foreach (var p in now) if (!triggerPairs.Contains(p)) entered.Add(p);
            foreach (var p in triggerPairs)
                if (!now.Contains(p) && liveSet.Contains(p.Item1) && liveSet.Contains(p.Item2)) exited.Add(p);
            triggerPairs = now;
            foreach (var (a, b) in exited) Send(a, b, "OnTriggerExit");
            foreach (var (a, b) in entered) Send(a, b, "OnTriggerEnter");
        }

        static partial void ResetPhysics()
        {
            triggerPairs = new HashSet<(Collider, Collider)>();
            Physics.ResetState();
            RenderTexture.active = null;
            Camera.SetupCurrent(null);
        }

        private static void Send(Collider a, Collider b, string message)
        {
            if (a == null || b == null || a.gameObject == null || b.gameObject == null) return;
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (a == null || b == null || a.gameObject == null || b.gameObject == null) return;
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Apart from a sphere against a sphere, box or capsule, two colliders count as touching
        /// whenever their world bounds intersect, whereas Unity tests the actual shapes.
        /// </summary>
        private static bool Overlap(Collider a, Collider b, Bounds ba, Bounds bb)
        {
            if (!ba.Intersects(bb)) return false;
            if (b is SphereCollider) (a, b) = (b, a);
            if (a is SphereCollider s && (b is SphereCollider || b is BoxCollider || b is CapsuleCollider))
            {
                var c = s.transform.TransformPoint(s.center);
                float r = Math.Abs(s.radius) * Collider.MaxAbs(s.transform.lossyScale);
                if (!b.Closest(c, out var q)) return true;
                return Vector3.Dot(q - c, q - c) <= r * r;
            }
            return true;
        }
    }
}
