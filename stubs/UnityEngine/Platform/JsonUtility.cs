// Stand-in for the Unity engine: JsonUtility with Unity's rules (public or [SerializeField] fields of serializable types; no properties or dictionaries).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            // Types derived from Object are created like any other here; Unity refuses new
            // MonoBehaviour or ScriptableObject instances and throws ArgumentException.
            object target = CreateInstance(type);
            return ReadObject(ParseRoot(json), type, target);
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var writer = new StringWriter(CultureInfo.InvariantCulture);
            using (var json = new JsonTextWriter(writer))
            {
                json.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                json.Indentation = 4;
                WriteObject(obj, obj.GetType()).WriteTo(json);
            }
            return writer.ToString();
        }

        private static JObject ParseRoot(string json)
        {
            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            return token as JObject ?? throw new ArgumentException("JSON must represent an object type.");
        }

        private static object CreateInstance(Type type) => type == typeof(string) ? "" : Activator.CreateInstance(type, true);

        private static bool IsUnityStruct(Type t) => t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly && !t.IsEnum;

        private static bool IsComposite(Type t) =>
            !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum
            && t != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || IsUnityStruct(t));

        private static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
                return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        private static bool IsSimple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        private static bool IsSerializable(Type t)
        {
            if (IsSimple(t) || IsComposite(t))
                return true;
            Type element = ElementType(t);
            return element != null && (IsSimple(element) || IsComposite(element));
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains('<'))
                        continue;
                    if (!f.IsPublic && !f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField"))
                        continue;
                    if (IsSerializable(f.FieldType))
                        yield return f;
                }
        }

        private static JToken WriteValue(object value, Type type)
        {
            if (type == typeof(string))
                return new JValue((string)value ?? "");
            if (type.IsEnum)
                return new JValue(Convert.ToInt64(value));
            if (IsSimple(type))
                return new JValue(value);
            Type element = ElementType(type);
            if (element != null)
            {
                var array = new JArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value)
                        array.Add(WriteValue(item, element));
                return array;
            }
            return WriteObject(value ?? CreateInstance(type), type);
        }

        private static JObject WriteObject(object obj, Type type)
        {
            var result = new JObject();
            foreach (FieldInfo f in Fields(type))
                result[f.Name] = WriteValue(f.GetValue(obj), f.FieldType);
            return result;
        }

        private static object ReadValue(JToken token, Type type, object existing)
        {
            if (token.Type == JTokenType.Null)
                return type == typeof(string) ? "" : existing;
            if (type.IsEnum)
                return Enum.ToObject(type, token.ToObject<long>());
            if (IsSimple(type))
                return token.ToObject(type);
            Type element = ElementType(type);
            if (element != null)
            {
                if (token is not JArray array)
                    return existing;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JToken item in array)
                    list.Add(ReadValue(item, element, IsSimple(element) ? null : CreateInstance(element)));
                if (!type.IsArray)
                    return list;
                Array result = Array.CreateInstance(element, list.Count);
                list.CopyTo(result, 0);
                return result;
            }
            return token is JObject obj ? ReadObject(obj, type, existing ?? CreateInstance(type)) : existing;
        }

        private static object ReadObject(JObject obj, Type type, object target)
        {
            foreach (FieldInfo f in Fields(type))
            {
                object current = f.GetValue(target);
                if (obj.TryGetValue(f.Name, out JToken token))
                {
                    try
                    {
                        current = ReadValue(token, f.FieldType, current);
                    }
                    catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                    {
                        continue;
                    }
                }
                else if (current == null && !IsSimple(f.FieldType))
                    current = ElementType(f.FieldType) != null ? ReadValue(new JArray(), f.FieldType, null) : CreateInstance(f.FieldType);
                else
                    continue;
                f.SetValue(target, current);
            }
            return target;
        }
    }
}
