/*
 * Scene component that sets itself as the static instance on Awake, so with several managers the
 * last to wake is used. GetDescriptor scans for a shader's descriptor, skipping null entries, and
 * returns the first match or null.
 */
using UnityEngine;

namespace Garlarel
{
    public class ShaderManager : MonoBehaviour
    {
        public static ShaderManager Instance;

        public ShaderDescriptor[] ShaderDescriptors;

        private void Awake()
        {
            Instance = this;
        }

        public ShaderDescriptor GetDescriptor(Shader shader)
        {
            if (ShaderDescriptors == null)
            {
                return null;
            }

            foreach (var descriptor in ShaderDescriptors)
            {
                if (descriptor != null && descriptor.Shader == shader)
                {
                    return descriptor;
                }
            }

            return null;
        }
    }
}
