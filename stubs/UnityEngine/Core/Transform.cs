// Stand-in for the Unity engine: Transform hierarchy with local/world TRS maths, and RectTransform.
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp = new Vector3(0f, 0f, 0f);
        internal Quaternion lr = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 ls = new Vector3(1f, 1f, 1f);
        static int version;
        int cacheVersion = -1, inverseVersion = -1;
        Affine world, worldInverse;
        Quaternion worldRotation;

        internal static void Changed() => version++;

        internal virtual void CopyLocal(Transform source)
        {
            lp = source.lp;
            lr = source.lr;
            ls = source.ls;
            Changed();
        }

        void Refresh()
        {
            if (cacheVersion == version)
                return;
            var local = Affine.TRS(lp, lr, ls);
            if (parentT == null)
            {
                world = local;
                worldRotation = lr;
            }
            else
            {
                world = Affine.Multiply(parentT.World, local);
                worldRotation = parentT.rotation * lr;
            }
            cacheVersion = version;
        }

        internal Affine World
        {
            get
            {
                Refresh();
                return world;
            }
        }

        internal Affine WorldInverse
        {
            get
            {
                if (inverseVersion != version)
                {
                    worldInverse = World.Inverse();
                    inverseVersion = version;
                }
                return worldInverse;
            }
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 localPosition { get => lp; set { lp = value; Changed(); } }

        public Quaternion localRotation { get => lr; set { lr = value; Changed(); } }

        public Vector3 localScale { get => ls; set { ls = value; Changed(); } }

        public Vector3 position { get => World.Point(new Vector3(0f, 0f, 0f)); set => localPosition = parentT == null ? value : parentT.WorldInverse.Point(value); }

        public Quaternion rotation
        {
            get
            {
                Refresh();
                return worldRotation;
            }
            set => localRotation = parentT == null ? value : Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 lossyScale
        {
            get
            {
                var m = World;
                var r = Affine.TRS(new Vector3(0f, 0f, 0f), rotation, new Vector3(1f, 1f, 1f));
                return new Vector3(r.m00 * m.m00 + r.m10 * m.m10 + r.m20 * m.m20, r.m01 * m.m01 + r.m11 * m.m11 + r.m21 * m.m21,
                    r.m02 * m.m02 + r.m12 * m.m12 + r.m22 * m.m22);
            }
        }

        public Vector3 forward { get => rotation * new Vector3(0f, 0f, 1f); set => rotation = Quaternion.LookRotation(value); }

        public Vector3 up { get => rotation * new Vector3(0f, 1f, 0f); set => rotation = FromTo(new Vector3(0f, 1f, 0f), value); }

        public Vector3 right { get => rotation * new Vector3(1f, 0f, 0f); set => rotation = FromTo(new Vector3(1f, 0f, 0f), value); }

        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            var axis = Vector3.Cross(from, to);
            if (axis.magnitude < 1e-6f)
                axis = Vector3.Dot(from, to) >= 0f ? from : (Mathf.Abs(from.x) < 0.9f ? Vector3.Cross(from, new Vector3(1f, 0f, 0f)) : Vector3.Cross(from, new Vector3(0f, 1f, 0f)));
            return Quaternion.AngleAxis(Vector3.Angle(from, to), axis);
        }

        public Matrix4x4 localToWorldMatrix => World.ToMatrix();

        public Matrix4x4 worldToLocalMatrix => WorldInverse.ToMatrix();

        public Vector3 TransformPoint(Vector3 point) => World.Point(point);

        public Vector3 InverseTransformPoint(Vector3 point) => WorldInverse.Point(point);

        public Vector3 TransformVector(Vector3 vector) => World.Vector(vector);

        public Vector3 InverseTransformVector(Vector3 vector) => WorldInverse.Vector(vector);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = lr * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo) =>
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);

        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, new Vector3(0f, 1f, 0f));

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.magnitude > 1e-6f)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is not null && p.destroyed)
                p = null;
            if (ReferenceEquals(p, parentT))
                return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of " + name + " to its own child.");
                return;
            }
            var wp = position;
            var wr = rotation;
            var ws = lossyScale;
            var was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            Changed();
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            var now = go.activeInHierarchy;
            if (was != now)
                Host.ActivationChanged(go, now);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentT != null)
                    t = t.parentT;
                return t;
            }
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentT)
                if (ReferenceEquals(t, p))
                    return true;
            return false;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            // Unity throws a UnityException with this message for an index out of range; this stub
            // throws ArgumentOutOfRangeException instead.
            if (index < 0 || index >= children.Count)
                throw new System.ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < children.Count; i++)
                yield return children[i];
        }

        public Transform Find(string n)
        {
            if (n == null)
                return null;
            var current = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var child in current.children)
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        /// <summary>
        /// For a transform with no parent, Unity gives its place among the scene's root objects;
        /// this stub always gives 0.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // Unity reorders a root transform among the scene's root objects; this stub leaves a
            // transform with no parent where it is.
            if (parentT == null)
                return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(index < 0 ? 0 : index > list.Count ? list.Count : index, this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    }

    public partial class RectTransform : Transform
    {
        Vector2 size, min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), pivotValue = new Vector2(0.5f, 0.5f);

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            if (source is RectTransform r)
            {
                size = r.size;
                min = r.min;
                max = r.max;
                pivotValue = r.pivotValue;
            }
        }

        public Vector2 sizeDelta { get => size; set => Keep(() => size = value); }

        public Vector2 anchorMin { get => min; set => Keep(() => min = value, true); }

        public Vector2 anchorMax { get => max; set => Keep(() => max = value, true); }

        public Vector2 pivot { get => pivotValue; set => Keep(() => pivotValue = value, true); }

        // The pivot's place measured from the anchors' reference point (see Reference).
        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y) - Reference;
            set => anchoredPosition3D = new Vector3(value.x, value.y, lp.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => (Vector3)anchoredPosition + new Vector3(0f, 0f, lp.z);
            set => localPosition = (Vector3)Reference + value;
        }

        public Rect rect
        {
            get
            {
                var s = Size;
                return new Rect(-pivotValue.x * s.x, -pivotValue.y * s.y, s.x, s.y);
            }
        }

        // The parent rect's part between the anchors, grown by sizeDelta.
        Vector2 Size => parentT is RectTransform p ? Vector2.Scale(p.Size, max - min) + size : size;

        // In the parent's space: the point of the parent's rect between the anchors that the pivot names.
        Vector2 Reference
        {
            get
            {
                if (!(parentT is RectTransform p))
                    return new Vector2(0f, 0f);
                var r = p.rect;
                return new Vector2(r.x + r.width * (min.x + (max.x - min.x) * pivotValue.x), r.y + r.height * (min.y + (max.y - min.y) * pivotValue.y));
            }
        }

        // As a layout does: a change of anchors, pivot or size keeps the anchored positions (this one's, when its own
        // reference moves, and those of the rects below), so the transforms move to their new reference points.
        void Keep(System.Action change, bool own = false)
        {
            var kept = new List<(RectTransform t, Vector2 at)>();
            if (own)
                kept.Add((this, Reference));
            Below(this, kept);
            change();
            foreach (var (t, at) in kept)
                if (!t.Reference.Equals(at))
                    t.localPosition = t.lp + (Vector3)(t.Reference - at);
        }

        static void Below(Transform t, List<(RectTransform t, Vector2 at)> kept)
        {
            foreach (var c in t.children)
                if (c is RectTransform r)
                {
                    kept.Add((r, r.Reference));
                    Below(r, kept);
                }
        }
    }

    internal struct Affine
    {
        public float m00, m01, m02, m10, m11, m12, m20, m21, m22, tx, ty, tz;

        public static Affine TRS(Vector3 p, Quaternion q, Vector3 s)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w, f = n > 0f ? 2f / n : 0f;
            float xx = q.x * q.x * f, yy = q.y * q.y * f, zz = q.z * q.z * f, xy = q.x * q.y * f, xz = q.x * q.z * f, yz = q.y * q.z * f;
            float wx = q.w * q.x * f, wy = q.w * q.y * f, wz = q.w * q.z * f;
            return new Affine
            {
                m00 = (1f - yy - zz) * s.x, m01 = (xy - wz) * s.y, m02 = (xz + wy) * s.z,
                m10 = (xy + wz) * s.x, m11 = (1f - xx - zz) * s.y, m12 = (yz - wx) * s.z,
                m20 = (xz - wy) * s.x, m21 = (yz + wx) * s.y, m22 = (1f - xx - yy) * s.z,
                tx = p.x, ty = p.y, tz = p.z
            };
        }

        public static Affine Multiply(Affine a, Affine b) => new Affine
        {
            m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20, m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21, m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22,
            m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20, m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21, m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22,
            m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20, m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21, m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22,
            tx = a.m00 * b.tx + a.m01 * b.ty + a.m02 * b.tz + a.tx, ty = a.m10 * b.tx + a.m11 * b.ty + a.m12 * b.tz + a.ty, tz = a.m20 * b.tx + a.m21 * b.ty + a.m22 * b.tz + a.tz
        };

        public Vector3 Vector(Vector3 v) => new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);

        public Vector3 Point(Vector3 v) => new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + tx, m10 * v.x + m11 * v.y + m12 * v.z + ty, m20 * v.x + m21 * v.y + m22 * v.z + tz);

        public Affine Inverse()
        {
            float c00 = m11 * m22 - m12 * m21, c01 = m02 * m21 - m01 * m22, c02 = m01 * m12 - m02 * m11;
            float det = m00 * c00 + m10 * c01 + m20 * c02;
            if (det == 0f)
                return default;
            var d = 1f / det;
            var r = new Affine
            {
                m00 = c00 * d, m01 = c01 * d, m02 = c02 * d,
                m10 = (m12 * m20 - m10 * m22) * d, m11 = (m00 * m22 - m02 * m20) * d, m12 = (m02 * m10 - m00 * m12) * d,
                m20 = (m10 * m21 - m11 * m20) * d, m21 = (m01 * m20 - m00 * m21) * d, m22 = (m00 * m11 - m01 * m10) * d
            };
            r.tx = -(r.m00 * tx + r.m01 * ty + r.m02 * tz);
            r.ty = -(r.m10 * tx + r.m11 * ty + r.m12 * tz);
            r.tz = -(r.m20 * tx + r.m21 * ty + r.m22 * tz);
            return r;
        }

        public Matrix4x4 ToMatrix() => new Matrix4x4(new Vector4(m00, m10, m20, 0f), new Vector4(m01, m11, m21, 0f), new Vector4(m02, m12, m22, 0f), new Vector4(tx, ty, tz, 1f));
    }
}
