// Stand-in for the Unity engine: Resources, script attributes and the object-model enums.
using System;
using StandIn;

namespace UnityEngine
{
    public static partial class Resources
    {
        /// <summary>
        /// Unlike Unity's HeaderAttribute, RangeAttribute and TooltipAttribute, which keep their
        /// arguments as public fields (header; min and max; tooltip), these attributes drop what
        /// they are given.
        /// </summary>
        public static Object Load(string path) => Host.LoadPrefab(path);

        public static T Load<T>(string path) where T : Object
        {
            var o = Host.LoadPrefab(path);
            return o as T ?? (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null);
        }
    }

    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public abstract class PropertyAttribute : Attribute;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null) : Attribute
    {
        public Type m_Type0 = requiredComponent, m_Type1 = requiredComponent2, m_Type2 = requiredComponent3;
    }

    public sealed class ExecuteAlways : Attribute;

    public sealed class ExecuteInEditMode : Attribute;

    public sealed class AddComponentMenu(string menuName, int order = 0) : Attribute;

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute;

    public sealed class HideInInspector : Attribute;

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute(string header) : PropertyAttribute;

    public sealed class RangeAttribute(float min, float max) : PropertyAttribute;

    public class TooltipAttribute(string tooltip) : PropertyAttribute;

    public sealed class CreateAssetMenuAttribute : Attribute;

    public sealed class ColorUsageAttribute(bool showAlpha, bool hdr = false, float minBrightness = 0f, float maxBrightness = 8f, float minExposureValue = 0.125f, float maxExposureValue = 3f) : PropertyAttribute;
}
