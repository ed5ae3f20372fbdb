/*
 * Three levels: show nothing, normals only, or everything.
 */
namespace Garlarel
{
    public enum MeshAttributeVisualizationMode { None, NormalsOnly, Everything }
}
