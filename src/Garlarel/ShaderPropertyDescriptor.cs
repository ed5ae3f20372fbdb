/*
 * Serializable pair of a shader property value and the name it is bound to.
 */
using System;

namespace Garlarel
{
    [Serializable]
    public class ShaderPropertyDescriptor
    {
        public ShaderProperty Property;
        public string PropertyName;
    }
}
