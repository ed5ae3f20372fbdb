/*
 * Six material shader properties, from base map to layer count.
 */
namespace Garlarel
{
    public enum ShaderProperty{BaseMap, BaseColor, NormalMap, Metalness, Smoothness, LayerCount}
}
