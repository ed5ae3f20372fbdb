// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent and UnityAction).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // A listener set in the inspector: a target object and one of its public methods, called with a fixed
        // argument, with the event's own argument, or with none.
        private sealed class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object argument;
        }

        private List<Delegate> calls;
        private List<PersistentCall> persistentCalls;
        private List<Delegate> listeners => calls ??= new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal virtual Type ArgumentType => null;

        internal void AddPersistentListener(Object target, string methodName, object argument)
        {
            var methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName && m.ReturnType == typeof(void));
            var method = argument != null
                ? methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(argument))
                : methods.FirstOrDefault(m => m.GetParameters().Length == 1 && ArgumentType != null && m.GetParameters()[0].ParameterType.IsAssignableFrom(ArgumentType))
                    ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no public method " + methodName + " that this event can call");
            }
            (persistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        // The copy that Instantiate makes: the inspector-set listeners stay, their targets mapped into the copy; runtime
        // listeners are not copied.
        internal UnityEventBase CopyPersistent(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = null;
            copy.persistentCalls = persistentCalls?.Select(p => new PersistentCall { target = map(p.target), method = p.method, argument = p.argument }).ToList();
            return copy;
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        protected void InvokeEach<TDelegate>(Action<TDelegate> call, params object[] args) where TDelegate : Delegate
        {
            foreach (var p in persistentCalls?.ToArray() ?? Array.Empty<PersistentCall>())
            {
                if (p.target == null)
                {
                    continue;
                }
                try
                {
                    p.method.Invoke(p.target, p.argument != null ? new[] { p.argument } : p.method.GetParameters().Length == 1 ? args : null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            foreach (var d in listeners.ToArray())
            {
                try
                {
                    call((TDelegate)d);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void Invoke() => InvokeEach<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type ArgumentType => typeof(T0);
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void Invoke(T0 arg0) => InvokeEach<UnityAction<T0>>(a => a(arg0), arg0);
    }
}
