/*
 * Exposes a settable MeshFilter; the center-line builders require it.
 */
using UnityEngine;

namespace Garlarel
{
    public interface IMeshContainer
    {
        MeshFilter Mesh { get; set; }
    }
}
