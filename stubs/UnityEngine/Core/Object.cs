// Stand-in for the Unity engine: Object with destroyed-is-null equality, Instantiate, Destroy, FindObject(s)OfType and MissingReferenceException.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId;
        internal int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value ?? "";
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null)
                return b is null || b.destroyed;
            if (b is null)
                return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        internal virtual Object InstantiateSelf()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            copy.destroyed = false;
            return copy;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            Host.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c)
                c.DestroyNow();
            else
                obj.destroyed = true;
        }

        public static Object Instantiate(Object original)
        {
            Check(original);
            return Cloner.Clone(original, null, true, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            Check(original);
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Check(original);
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        static void Check(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
        }

        /// <summary>
        /// Unlike Unity's FindObjectOfType&lt;T&gt;, T is not limited to Object here, so an
        /// interface type compiles, and only what Host.LiveComponents yields is searched.
        /// </summary>
        public static T FindObjectOfType<T>()
        {
            foreach (var c in Host.LiveComponents())
                if (c is T t)
                    return t;
            return default;
        }

        public static T[] FindObjectsOfType<T>()
        {
            var list = new List<T>();
            foreach (var c in Host.LiveComponents())
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
