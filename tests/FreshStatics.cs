/*
 * Records the static state of every script type once, when the test assembly loads, and writes it
 * back after each test. The snapshot first runs each type's static initialisers. It then stores
 * each static field's value together with a copy of its collection contents, and descends into the
 * script-assembly objects those fields hold to record their instance fields the same way. After
 * each test the fields are set back, and each recorded collection is cleared and refilled from its
 * copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Garlarel;
using Xunit.Sdk;

namespace Tests
{
    // Each test ends by putting the scripts' static fields back as they were when the tests started (collections
    // back to their first contents, and the fields of script objects they hold, e.g. a shared builder, back too),
    // so that the next one starts as a new player process would.
    [AttributeUsage(AttributeTargets.Assembly)]
    public class FreshStaticsAttribute : BeforeAfterTestAttribute
    {
        /// <summary>
        /// Owner is null for static fields. Items holds the copied contents, or null for values
        /// that are not enumerable.
        /// </summary>
        static readonly List<(object owner, FieldInfo field, object value, object[] items)> _snapshot = new();
        static readonly Assembly Scripts = typeof(SceneLoader).Assembly;

        [ModuleInitializer]
        internal static void Snapshot()
        {
            // Uses reference equality, so each object is walked once even when it is shared or
            // cyclic, whatever its Equals says.
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            // Open generic types are skipped: they have no statics to read until they are closed.
            foreach (var type in Scripts.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                // Forces static initialisers to run before any field is read, so the snapshot
                // holds their results.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral)
                        Capture(null, field, seen);
            }
        }

        static void Capture(object owner, FieldInfo field, HashSet<object> seen)
        {
            var value = field.GetValue(owner);
            var items = value is IDictionary d
                ? d.Keys.Cast<object>().Select(k => (object)new DictionaryEntry(k, d[k])).ToArray()
                : (value as IEnumerable)?.Cast<object>().ToArray();
            _snapshot.Add((owner, field, value, items));
            var type = value?.GetType();
            // Only script-assembly reference objects are walked. Unity objects and delegates keep
            // just the reference.
            if (type == null || type.IsValueType || type.Assembly != Scripts || value is UnityEngine.Object || value is Delegate || !seen.Add(value))
                return;
            // Because of DeclaredOnly, each base type in the script assembly has to be visited in
            // turn to reach its own private fields.
            for (; type != null && type.Assembly == Scripts; type = type.BaseType)
                foreach (var inner in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    Capture(value, inner, seen);
        }

        public override void After(MethodInfo methodUnderTest)
        {
            foreach (var (owner, field, value, items) in _snapshot)
            {
                // Static readonly fields are not set back, but their collection contents still
                // are.
                if (owner != null || !field.IsInitOnly)
                    field.SetValue(owner, value);
                // Strings are enumerable but are skipped, and so are arrays.
                if (items == null || value is string || value is Array)
                    continue;
                value.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
                var add = value.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
                foreach (var item in items)
                    if (value is IDictionary dictionary)
                        dictionary.Add(((DictionaryEntry)item).Key, ((DictionaryEntry)item).Value);
                    else
                        add?.Invoke(value, new[] { item });
            }
        }
    }
}
