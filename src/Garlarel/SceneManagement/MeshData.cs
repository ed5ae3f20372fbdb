/*
 * Collects vertex attributes, one triangle index list and submesh start offsets, then writes them
 * into a Unity Mesh. SetVertexCount and SetIndexCount create the lists and must run before they
 * are filled or SetToMesh is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Garlarel.SceneManagement
{
  public class MeshData
  {
    private const int _defaultMaxVertexCount = 65532;
    
    public List<Vector3> Vertices;
    public List<Vector3> Normals;
    public List<Vector2> UVs;
    
    public List<int> Triangles;
    /// <summary>
    /// Each entry is the offset in Triangles where a submesh starts, in ascending order.
    /// </summary>
    public List<int> SubMeshIndices;

    public MeshData()
    {
      SubMeshIndices = new List<int>();
    }

    public void SetVertexCount(int count)
    {
      Vertices = new List<Vector3>(count);
      Normals = new List<Vector3>(count);
      UVs = new List<Vector2>(count);
    }

    public void SetIndexCount(int count)
    {
      Triangles = new List<int>(count);
    }

    public void SetToMesh(Mesh mesh)
    {
      mesh.SetVertices(Vertices);
      mesh.SetNormals(Normals);
      mesh.SetUVs(0, UVs);
      
      // Above 65532 vertices the index buffer switches to 32-bit, as 16-bit indices cannot reach
      // them all.
      if (Vertices.Count > _defaultMaxVertexCount)
        mesh.SetIndexBufferParams(Triangles.Count, IndexFormat.UInt32);

      mesh.subMeshCount = SubMeshIndices.Count;
      try
      {
        for (int i = 0; i < SubMeshIndices.Count; i++)
        {
          // Each submesh runs up to the next start, the last one to the end of Triangles; with 30
          // indices and starts [0, 12], submesh 0 gets 12 and submesh 1 gets 18.
          var count = i == SubMeshIndices.Count - 1 ? Triangles.Count - SubMeshIndices[i] : SubMeshIndices[i + 1] - SubMeshIndices[i];
          mesh.SetIndices(Triangles, SubMeshIndices[i], count, MeshTopology.Triangles, i, true);
        }
      }
      catch (Exception e)
      {
        // A failure in one submesh is logged and ends the loop, leaving later submeshes unset;
        // tangents are still recalculated.
        Debug.Log(e);
      }

      mesh.RecalculateTangents();
    }
  }
}
