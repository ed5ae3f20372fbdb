/*
 * Serializable pairing of a shader with descriptors that tie abstract shader properties to names.
 * GetPropertyDescriptor returns the first descriptor whose property matches, or null when the
 * array is unset or has no match.
 */
using System;
using UnityEngine;

namespace Garlarel
{
    [Serializable]
    public class ShaderDescriptor
    {
        public Shader Shader;

        public ShaderPropertyDescriptor[] PropertyDescriptors;

        public ShaderPropertyDescriptor GetPropertyDescriptor(ShaderProperty property)
        {
            if (PropertyDescriptors == null)
            {
                return null;
            }

            foreach (var descriptor in PropertyDescriptors)
            {
                if (descriptor.Property == property)
                {
                    return descriptor;
                }
            }

            return null;
        }
    }
}
