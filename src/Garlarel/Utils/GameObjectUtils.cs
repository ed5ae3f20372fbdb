/*
 * Walks a GameObject hierarchy breadth-first to overwrite layers and returns the previous layers
 * in that same order, so a list from one call can be replayed by the other to restore them.
 * CalculateGlobalBounds merges the world bounds of every renderer under an object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.Utils
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// Order is root, then its children, then their children. For a root with children A and B,
        /// where A has child C, the returned list is root, A, B, C.
        /// </summary>
        public static List<int> SetLayerRecursively(this GameObject gameObject, int layer)
        {
            List<int> layers = new List<int>();
            Queue<GameObject> queue = new Queue<GameObject>();
            queue.Enqueue(gameObject);

            while (queue.Count > 0)
            {
                GameObject current = queue.Dequeue();
                foreach (Transform transform in current.transform)
                    queue.Enqueue(transform.gameObject);
                layers.Add(current.layer);
                current.layer = layer;
            }

            return layers;
        }
        
        /// <summary>
        /// Layers are taken in the same breadth-first order, and extra values are ignored. When
        /// values run out, the remaining objects keep their layer. If quietIfNotEnough is false,
        /// the method throws instead, after the earlier objects have already changed.
        /// </summary>
        public static List<int> SetLayersRecursively(this GameObject gameObject, IEnumerable<int> layers, bool quietIfNotEnough = true)
        {
            List<int> result = new List<int>();
            IEnumerator<int> enumerator = layers.GetEnumerator();
            Queue<GameObject> queue = new Queue<GameObject>();
            queue.Enqueue(gameObject);

            while (queue.Count > 0)
            {
                GameObject current = queue.Dequeue();
                foreach (Transform transform in current.transform) 
                    queue.Enqueue(transform.gameObject);
                result.Add(current.layer);
                if (enumerator.MoveNext())
                    current.layer = enumerator.Current;
                else if (!quietIfNotEnough)
                    throw new System.IndexOutOfRangeException();
            }

            return result;
        }
        
        public static Bounds CalculateGlobalBounds(this GameObject gameObject)
        {
            // Starting from a zero-size box at the object's position means the result always
            // contains that position, even when there are no renderers.
            Bounds bounds = new Bounds(gameObject.transform.position, Vector3.zero);
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers) 
                bounds.Encapsulate(renderer.bounds);
            return bounds;
        }
    }
}
