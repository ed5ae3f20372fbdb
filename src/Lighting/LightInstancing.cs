/*
 * Spawns a light from a prefab in Resources and sets its light intensity, range and sphere
 * collider radius.
 */
using UnityEngine;

namespace Lighting {
    public class LightInstancing : MonoBehaviour {
        public static void InstantiateLight(float intensity, float range, float colliderSize = 0.5f)
        {
            // The prefab must hold a Light and a SphereCollider, and the new instance is not
            // returned to the caller.
            var light = (GameObject) Instantiate(Resources.Load("Light/LightPrefab"));
            var lightComponent = light.GetComponent<Light>();
            lightComponent.intensity = intensity;
            lightComponent.range = range;
            var collider = light.GetComponent<SphereCollider>();
            collider.radius = colliderSize;
        } 

    }
}
