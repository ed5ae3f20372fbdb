/*
 * Read-only lookup of loaded contours, textures, materials and meshes keyed by string; contours
 * and meshes map each key to a list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.DataManagement
{
    public interface IResourceStorage
    {
        IReadOnlyDictionary<string, List<Contour>> Contours { get; }
        IReadOnlyDictionary<string, Texture> Textures { get; }
        IReadOnlyDictionary<string, Material> Materials { get; }
        IReadOnlyDictionary<string, List<CeramicMultiMesh>> Meshes { get; }
    }
}
