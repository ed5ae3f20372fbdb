/*
 * Writes a Mesh to a binary stream: the UTF-8 signature, then for each submesh six blocks in fixed
 * order, covering vertices, normals, tangents, binormals, UVs and triangles. Every block starts
 * with a header from SaveHeader and then holds one entry per submesh vertex, or one 32-bit int per
 * triangle index. All float data is written in single precision.
 */
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;
using Garlarel.Utils.Extensions;

namespace Garlarel.SceneManagement.Saving
{
  public class CeramicMeshSaver : IResourceSaver<Mesh>
  {
    public string Signature;
    /// <summary>
    /// Bytes written at the start of every block header.
    /// </summary>
    public byte[] Magic;

    public void Save(Stream file, Mesh mesh)
    {
      var numberType = NumberType.FloatSingle;

      // Disposing the writer at the end also closes the passed stream.
      using (var writer = new BinaryWriter(file))
      {
        writer.Write(Encoding.UTF8.GetBytes(Signature));

        // Mesh array properties return a copy on each access, so they are read once here. The mesh
        // needs normals, tangents and UVs for every vertex, as each block indexes them by vertex.
        var vertices = mesh.vertices;
        var normals = mesh.normals;
        var tangents = mesh.tangents;
        var uvs = mesh.uv;

        // Vertex blocks cover only each submesh's range, firstVertex up to firstVertex +
        // vertexCount.
        for (int i = 0; i < mesh.subMeshCount; i++)
        {
          var subMeshDescriptor = mesh.GetSubMesh(i);
          SaveVertices(subMeshDescriptor, vertices, writer, numberType);
          SaveNormals(subMeshDescriptor, normals, writer, numberType);
          SaveTangents(subMeshDescriptor, tangents, writer, numberType);
          SaveBinormals(subMeshDescriptor, normals, tangents, writer, numberType);
          SaveUVs(subMeshDescriptor, uvs, writer, numberType);

          SaveTriangles(subMeshDescriptor, mesh.GetTriangles(i), writer, numberType);
        }

        writer.Flush();
        file.Flush();
      }
    }

    /// <summary>
    /// Header layout: Magic, the attribute code, bytes per element, 1 minus the numberType code,
    /// and the block's byte length.
    /// </summary>
    private void SaveHeader(BinaryWriter writer, MeshAttributes attributes, NumberType numberType, int elementSize,
      int elementCount)
    {
      writer.Write(Magic);
      writer.Write((int)attributes);
      writer.Write(elementSize);
      writer.Write(1 - (int)numberType);
      // Example: 100 vertices at 12 bytes each give 1200; 300 triangle indices at 4 bytes each
      // also give 1200.
      writer.Write(elementCount * elementSize);
    }

    private void SaveVertices(SubMeshDescriptor subMeshDescriptor, Vector3[] vertices, BinaryWriter writer,
      NumberType numberType)
    {
      SaveHeader(writer, MeshAttributes.Vertices, numberType, sizeof(float) * 3, subMeshDescriptor.vertexCount);
      for (int i = subMeshDescriptor.firstVertex;
        i < subMeshDescriptor.firstVertex + subMeshDescriptor.vertexCount;
        i++)
      {
        writer.Write(vertices[i], numberType, CoordinateSystemOrientation.ZUpRightHanded);
      }
    }

    private void SaveNormals(SubMeshDescriptor subMeshDescriptor, Vector3[] normals, BinaryWriter writer,
      NumberType numberType)
    {
      SaveHeader(writer, MeshAttributes.Normals, numberType, sizeof(float) * 3, subMeshDescriptor.vertexCount);
      for (int i = subMeshDescriptor.firstVertex;
        i < subMeshDescriptor.firstVertex + subMeshDescriptor.vertexCount;
        i++)
      {
        writer.Write(normals[i], numberType, CoordinateSystemOrientation.ZUpRightHanded);
      }
    }

    private void SaveTangents(SubMeshDescriptor subMeshDescriptor, Vector4[] tangents, BinaryWriter writer,
      NumberType numberType)
    {
      // Tangents drop w here, so each entry fits the 12-byte element size.
      SaveHeader(writer, MeshAttributes.Tangents, numberType, sizeof(float) * 3, subMeshDescriptor.vertexCount);
      for (int i = subMeshDescriptor.firstVertex;
        i < subMeshDescriptor.firstVertex + subMeshDescriptor.vertexCount;
        i++)
      {
        writer.Write((Vector3)tangents[i], numberType, CoordinateSystemOrientation.ZUpRightHanded);
      }
    }

    private void SaveBinormals(SubMeshDescriptor subMeshDescriptor, Vector3[] normals, Vector4[] tangents,
      BinaryWriter writer, NumberType numberType)
    {
      SaveHeader(writer, MeshAttributes.Binormals, numberType, sizeof(float) * 3, subMeshDescriptor.vertexCount);
      for (int i = subMeshDescriptor.firstVertex;
        i < subMeshDescriptor.firstVertex + subMeshDescriptor.vertexCount;
        i++)
      {
        // Binormal is cross(normal, tangent.xyz) times tangent.w, so its sign follows the
        // tangent's handedness value.
        writer.Write(Vector3.Cross(normals[i], tangents[i]) * tangents[i].w, numberType,
          CoordinateSystemOrientation.ZUpRightHanded);
      }
    }

    private void SaveUVs(SubMeshDescriptor subMeshDescriptor, Vector2[] uvs, BinaryWriter writer, NumberType numberType)
    {
      // UVs are widened to three floats with z = 0 to fit the 12-byte element size, and use
      // YUpLeftHanded rather than the Z-up orientation of the other blocks.
      SaveHeader(writer, MeshAttributes.TexCoords, numberType, sizeof(float) * 3, subMeshDescriptor.vertexCount);
      for (int i = subMeshDescriptor.firstVertex;
        i < subMeshDescriptor.firstVertex + subMeshDescriptor.vertexCount;
        i++)
      {
        writer.Write((Vector3)uvs[i], numberType, CoordinateSystemOrientation.YUpLeftHanded);
      }
    }

    private void SaveTriangles(SubMeshDescriptor subMeshDescriptor, int[] submeshTriangles, BinaryWriter writer,
      NumberType numberType)
    {
      // Triangle indices are written as raw 32-bit ints, not in numberType, relative to the
      // submesh's first vertex as its vertex block is.
      SaveHeader(writer, MeshAttributes.Triangles, numberType, sizeof(int), submeshTriangles.Length);
      for (int k = 0; k < submeshTriangles.Length; k++)
      {
        // Example: with firstVertex 40, index 43 is written as 3.
        writer.Write(submeshTriangles[k] - subMeshDescriptor.firstVertex);
      }
    }
  }
}
