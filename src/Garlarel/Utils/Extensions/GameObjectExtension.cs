/*
 * Returns the T component already on a game object, or adds one when TryGetComponent finds none,
 * so one call adds at most one component.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static  class GameObjectExtension
    {
        public static T GetComponentOrAddInNotExist<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.TryGetComponent<T>(out var component) ? component : gameObject.AddComponent<T>();
        }
    }
}
