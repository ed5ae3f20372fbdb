// Stand-in for the Unity engine: Instantiate's deep clone of a hierarchy with serialized-field copy and reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CloneAsset(original);
            if (parent is not null && parent.destroyed)
                parent = null;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (src, dst) in pairs)
                CopyComponent(src, dst, map);
            var rt = root.tr;
            var st = source.tr;
            if (parent != null)
            {
                rt.parentT = parent;
                parent.children.Add(rt);
            }
            Transform.Changed();
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent == null || worldStays)
            {
                var ws = st.lossyScale;
                var ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
                rt.position = st.position;
                rt.rotation = st.rotation;
                rt.localScale = new Vector3(ps.x == 0f ? ws.x : ws.x / ps.x, ps.y == 0f ? ws.y : ws.y / ps.y, ps.z == 0f ? ws.z : ws.z / ps.z);
            }
            foreach (var (_, dst) in pairs)
                if (dst is not Transform && !dst.destroyed)
                    dst.OnAttached();
            if (root.activeInHierarchy)
                Host.ActivationChanged(root, true);
            return original is Component c ? (Object)map[c] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.tr.GetType(), src.name) { layer = src.layer, tag = src.tag };
            g.activeFlag = src.activeFlag;
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c.destroyed)
                    continue;
                Component d;
                if (c is Transform)
                    d = g.tr;
                else
                {
                    d = (Component)Activator.CreateInstance(c.GetType(), true);
                    d.go = g;
                    g.components.Add(d);
                    if (d is MonoBehaviour mb)
                        Host.RegisterBehaviour(mb);
                }
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var child in src.tr.children)
            {
                if (child.go.destroyed)
                    continue;
                var cg = CloneTree(child.go, map, pairs);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static Object CloneAsset(Object original)
        {
            if (original is not ScriptableObject)
            {
                var copy = original.InstantiateSelf();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var so = (ScriptableObject)Create(original.GetType());
            CopyFields(original, so, typeof(ScriptableObject), new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            so.name = original.name + "(Clone)";
            Host.CallMessage(so, "Awake");
            Host.CallMessage(so, "OnEnable");
            return so;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st)
            {
                ((Transform)dst).CopyLocal(st);
                return;
            }
            if (src is Behaviour sb)
                ((Behaviour)dst).enabledFlag = sb.enabledFlag;
            var stop = src is MonoBehaviour ? typeof(MonoBehaviour) : src is Behaviour ? typeof(Behaviour) : typeof(Component);
            CopyFields(src, dst, stop, map, 0);
        }

        static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                var all = t.Assembly == engine;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || (all ? typeof(Delegate).IsAssignableFrom(f.FieldType) : !Serialized(f)))
                        continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, all, depth));
                }
            }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t) || IsEvent(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == engine)
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Events.UnityEventBase")
                    return true;
            return false;
        }

        static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, bool all, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate)
                return v;
            if (IsEvent(t))
                return ((Events.UnityEventBase)v).CopyPersistent(x => map.TryGetValue(x, out var y) ? y : x);
            if (depth > 10)
                return all ? v : null;
            if (v is Array a)
            {
                if (t.GetArrayRank() != 1)
                    return a.Clone();
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++)
                    r.SetValue(Copy(a.GetValue(i), map, all, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Create(t);
                foreach (var item in (IList)v)
                    list.Add(Copy(item, map, all, depth + 1));
                return list;
            }
            if (t.IsValueType && t.Assembly == engine)
                return v;
            var deep = t.Assembly == engine ? !t.IsValueType : SerializableType(t);
            if (!deep)
                return v;
            var copy = t.IsValueType ? v : Create(t);
            if (t.IsValueType)
                copy = RuntimeHelpers.GetObjectValue(v);
            CopyFields(v, copy, typeof(object), map, depth + 1);
            return copy;
        }
    }
}
