/*
 * Welds near-duplicate vertices: a vertex is merged into the first kept vertex whose position,
 * normal and UV each differ by less than the matching epsilon on every component. Triangle indices
 * are remapped to the kept vertices and returned with the submesh starts in a MeshData.
 */
using UnityEngine;

namespace Garlarel.SceneManagement
{
  public class MeshOptimizer : MonoBehaviour
  {
    public float VertexEpsilon;
    public float NormalEpsilon;
    public float UVEpsilon;

    /// <summary>
    /// normals and uvs must be at least as long as vertices. Each vertex is compared with every
    /// kept one, so the cost grows with the square of the vertex count.
    /// </summary>
    public MeshData Optimize(Vector3[] vertices, Vector3[] normals, Vector2[] uvs, int[] triangles, int[] subMeshFirstIndexes)
    {
      var time = System.DateTime.Now;

      // Maps each original vertex index to its merged index.
      var mergedIndices = new int[vertices.Length];

      var data = new MeshData();
      data.SetVertexCount(vertices.Length);

      for (int i0 = 0; i0 < vertices.Length; i0++)
      {
        int target = -1;
        for (int i = 0; i < data.Vertices.Count; i++)
        {
          // Comparisons are strict, so an epsilon of zero never merges; with VertexEpsilon 0.001,
          // positions (0,0,0) and (0.0005,0,0) with equal normal and UV share index 0.
          if (Mathf.Abs(vertices[i0].x - data.Vertices[i].x) < VertexEpsilon &&
              Mathf.Abs(vertices[i0].y - data.Vertices[i].y) < VertexEpsilon &&
              Mathf.Abs(vertices[i0].z - data.Vertices[i].z) < VertexEpsilon &&
              Mathf.Abs(normals[i0].x - data.Normals[i].x) < NormalEpsilon &&
              Mathf.Abs(normals[i0].y - data.Normals[i].y) < NormalEpsilon &&
              Mathf.Abs(normals[i0].z - data.Normals[i].z) < NormalEpsilon &&
              Mathf.Abs(uvs[i0].x - data.UVs[i].x) < UVEpsilon &&
              Mathf.Abs(uvs[i0].y - data.UVs[i].y) < UVEpsilon)
          {
            target = i;
            break;
          }
        }

        if (target >= 0)
        {
          mergedIndices[i0] = target;
        }
        else
        {
          mergedIndices[i0] = data.Vertices.Count;
          data.Vertices.Add(vertices[i0]);
          data.Normals.Add(normals[i0]);
          data.UVs.Add(uvs[i0]);
        }
      }

      // The triangle list keeps its length and order, so submesh start offsets stay valid
      // unchanged.
      foreach (var subMeshFirstIndex in subMeshFirstIndexes)
        data.SubMeshIndices.Add(subMeshFirstIndex);

      data.SetIndexCount(triangles.Length);

      foreach (int index in triangles)
        data.Triangles.Add(mergedIndices[index]);

      // Koef is original over kept vertex count: 300 vertices welded to 100 logs 3.
      Debug.LogFormat(gameObject, "Optimized from {0} vertices to {1} vertices in {2}. Koef: {3}.", vertices.Length,
        data.Vertices.Count, System.DateTime.Now - time, (float)vertices.Length / data.Vertices.Count);

      return data;
    }
  }
}
