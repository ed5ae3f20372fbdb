using PlanarReflections;
using UnityEngine;

namespace Garlarel
{
    public class PlanarReflectionUpdater : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
