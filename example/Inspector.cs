using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    // The host's part of the scene: objects are built inactive, their inspector fields set, then activated,
    // as Unity wires a scene before Awake runs.
    public static class Inspector
    {
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            Set(component, fields);
            return component;
        }

        // A listener set in the inspector (a target and its public method, with a fixed argument or none): Instantiate keeps
        // it in copies, pointed at the copy's own objects.
        public static void Listen(UnityEventBase e, UnityEngine.Object target, string method, object argument = null) =>
            StandIn.Host.AddPersistentListener(e, target, method, argument);

        public static void Set(object target, params (string field, object value)[] fields)
        {
            foreach (var (name, value) in fields)
            {
                FieldInfo field = null;
                for (var type = target.GetType(); field == null && type != null; type = type.BaseType)
                    field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (field == null)
                    throw new MissingFieldException(target.GetType().Name, name);
                field.SetValue(target, value);
            }
        }
    }
}
