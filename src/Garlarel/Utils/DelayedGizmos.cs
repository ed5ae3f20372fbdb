/*
 * Lets any code queue filled cubes that are drawn as gizmos on the next OnDrawGizmos pass; an
 * entry is requeued only when its keep flag is set. Draw reaches the list through the static
 * instance, so an instance must have run Awake first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.Utils
{
    public class DelayedGizmos : MonoBehaviour
    {
        /// <summary>
        /// Set by each Awake, so the most recently awakened component owns the queue.
        /// </summary>
        private static DelayedGizmos _instance;

        /// <summary>
        /// Tuple order is color, center, size, keep.
        /// </summary>
        private Queue<(Color, Vector3, Vector3, bool)> _list;

        public static void Draw(Color color, Vector3 center, Vector3 size, bool keep)
        {
            _instance._list ??= new Queue<(Color, Vector3, Vector3, bool)>();
            _instance._list.Enqueue((color, center, size, keep));
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDrawGizmos()
        {
            if (_instance?._list == null)
                return;
            // Kept entries are collected and requeued after the loop; enqueueing them inside it
            // would stop the queue from ever emptying.
            List<(Color, Vector3, Vector3, bool)> staying = new List<(Color, Vector3, Vector3, bool)>();
            Color previousColor = Gizmos.color;
            while (_instance._list.Count > 0)
            {
                (Color color, Vector3 center, Vector3 size, bool keep) = _instance._list.Dequeue();
                if (keep)
                    staying.Add((color, center, size, keep));
                Gizmos.color = color;
                Gizmos.DrawCube(center, size);
            }

            // Restores the caller's gizmo color after the per-cube changes.
            Gizmos.color = previousColor;
            foreach (var item in staying) 
                _instance._list.Enqueue(item);
        }
    }
}
