/*
 * Turns a room's lights on when any collider enters its trigger box and off when any collider
 * leaves. Events are not counted, so each exit switches every light off.
 */
using Garlarel.SceneManagement.DTOs;
using UnityEngine;

namespace Garlarel.LightManagement
{
    [RequireComponent(typeof(Collider))]
    public class RoomLightTrigger : MonoBehaviour
    {
        private Light[] _lights;

        /// <summary>
        /// Builds a trigger box the size of the room's world bounds, centred on the room (shifted by
        /// the scene offset), as a child of parent.
        /// </summary>
        public static RoomLightTrigger Create(Transform parent, CeramicRoom room, Light[] lights)
        {
            var go = new GameObject("Light trigger: " + room.name);
            go.transform.SetParent(parent);
            // Layer 21 and the project's layer collision settings decide which colliders produce
            // trigger events here.
            go.layer = 21;
            var bounds = room.world_aabb.ToUnityBounds();
            go.transform.position = bounds.center - SceneLoader.SceneOffset;
            var boxCollider = go.AddComponent<BoxCollider>();
            boxCollider.size = bounds.size;
            boxCollider.center = Vector3.zero;
            boxCollider.isTrigger = true;

            // Added after the BoxCollider, so the RequireComponent(Collider) attribute is already
            // satisfied.
            var comp = go.AddComponent<RoomLightTrigger>();
            comp._lights = lights;
            return comp;
        }

        private void OnTriggerEnter(Collider other)
        {
            SetLightActive(true);
        }

        private void OnTriggerExit(Collider other)
        {
            SetLightActive(false);
        }

        public void SetLightActive(bool value)
        {
            for (int i = 0; i < _lights.Length; i++)
            {
                _lights[i].enabled = value;
            }
        }
    }
}
