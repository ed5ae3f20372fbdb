// Stand-in for the Unity engine: GameObject with components, active state, layers and messages.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(typeof(Transform), name)
        {
        }

        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.go = this;
            this.components.Add(tr);
            Host.RegisterObject(this);
            tr.OnAttached();
        }

        public Transform transform => tr;

        public GameObject gameObject => this;

        /// <summary>
        /// This stub stores any int, unlike Unity, which logs an error when the layer is outside 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// This stub accepts any string, unlike Unity, which throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => activeFlag && !isAsset && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }

        public void SetActive(bool value)
        {
            if (destroyed)
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (activeFlag == value)
                return;
            var was = activeInHierarchy;
            activeFlag = value;
            var now = activeInHierarchy;
            if (was != now)
                Host.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // This stub throws InvalidOperationException on a destroyed GameObject, where Unity
            // throws MissingReferenceException.
            if (destroyed)
                throw new InvalidOperationException("AddComponent on a destroyed GameObject " + name);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType != typeof(Transform) && !componentType.IsInstanceOfType(tr))
                    ReplaceTransform(componentType);
                return tr;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("Cannot add component of type " + componentType.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != componentType && !req.IsAbstract && GetComponent(req) == null)
                        AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                Host.RegisterBehaviour(mb);
            c.OnAttached();
            if (activeInHierarchy && !c.destroyed)
                Host.Wake(c);
        }

        void ReplaceTransform(Type type)
        {
            var old = tr;
            var nt = (Transform)Activator.CreateInstance(type, true);
            nt.go = this;
            nt.CopyLocal(old);
            nt.parentT = old.parentT;
            if (old.parentT != null)
                old.parentT.children[old.parentT.children.IndexOf(old)] = nt;
            foreach (var child in old.children)
            {
                child.parentT = nt;
                nt.children.Add(child);
            }
            old.children.Clear();
            old.destroyed = true;
            components[0] = nt;
            tr = nt;
            Transform.Changed();
            nt.OnAttached();
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default;
            var own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (var child in tr.children)
            {
                var found = child.go.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            foreach (var child in tr.children)
                child.go.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parentT)
            {
                if (!includeInactive && !t.go.activeInHierarchy)
                    continue;
                var c = t.go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy)
                return false;
            var any = Host.Send(this, methodName, parameter);
            foreach (var child in tr.children.ToArray())
                any |= child.go.Broadcast(methodName, parameter);
            return any;
        }

        internal void DestroyNow() => Host.DestroyGameObject(this);
    }
}
