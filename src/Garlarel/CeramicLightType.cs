/*
 * Two light kinds, numbered from 1 rather than 0.
 */
namespace Garlarel
{
    public enum CeramicLightType { Point = 1, Directional = 2 }
}
