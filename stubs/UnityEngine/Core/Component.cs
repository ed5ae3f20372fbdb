// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;

        /// <summary>
        /// After the component is destroyed, this stub still returns its GameObject, unlike Unity,
        /// which throws MissingReferenceException when a destroyed component is accessed.
        /// </summary>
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

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);

        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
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
        internal bool awoken, onEnableCalled, started;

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

        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(this, c => c == routine);

        public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time);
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
