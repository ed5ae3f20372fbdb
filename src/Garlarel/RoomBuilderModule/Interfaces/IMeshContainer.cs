/*
 * Exposes a settable MeshFilter, separate from the Garlarel namespace's same-named interface.
 */
using UnityEngine;

namespace Garlarel.RoomBuilderModule.Interfaces
{
    public interface IMeshContainer
    {
        MeshFilter Mesh { get; set; }
    }
}
