// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.tr;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set
            {
                if (go != null)
                    go.name = value;
                else
                    base.name = value;
            }
        }

        internal virtual void OnAttached()
        {
        }

        internal virtual void OnDetached()
        {
        }

        internal void DestroyNow() => Host.DestroyComponent(this);

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);

        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
    }

    public partial class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled => enabledFlag && !destroyed && go != null && go.activeInHierarchy;

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started, startQueued;

        internal override void OnEnabledChanged()
        {
            if (go == null || destroyed || !go.activeInHierarchy || !awoken)
                return;
            if (enabledFlag && !onEnableCalled)
            {
                onEnableCalled = true;
                Host.CallMessage(this, "OnEnable");
            }
            else if (!enabledFlag && onEnableCalled)
            {
                onEnableCalled = false;
                Host.CallMessage(this, "OnDisable");
            }
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            return Host.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName, null);
            if (m == null || m.GetParameters().Length != 0 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, null);
            return Host.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(this, c => c == routine);

        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, c => c.root == routine);

        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time);

        public void CancelInvoke() => Host.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => Host.CancelInvokes(this, methodName);
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Host.CallMessage(so, "Awake");
            Host.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
