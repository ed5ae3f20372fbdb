/*
 * Shortcuts on a MonoBehaviour. One builds a CoordinateSystem from its transform. The other
 * applies the same get-or-add component lookup as GameObjectExtension to its game object.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class MonoBehaviourExtension
    {
        public static CoordinateSystem GetCoordinateSystem(this MonoBehaviour monoBehaviour)
        {
            return CoordinateSystem.FromTransform(monoBehaviour.transform);
        }
        
        public static T GetComponentOrAddInNotExist<T>(this MonoBehaviour monoBehaviour) where T : Component
        {
            return monoBehaviour.gameObject.TryGetComponent<T>(out var component) ? component : monoBehaviour.gameObject.AddComponent<T>();
        }
    }
}
