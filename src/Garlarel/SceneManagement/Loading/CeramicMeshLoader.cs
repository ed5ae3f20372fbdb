/*
 * Parses a binary mesh file into a list of CeramicMultiMesh. After a signature, the file is a
 * sequence of blocks: a magic marker, four Int32 header fields (attribute, element size, data
 * format, data size), then the payload. Each Vertices block starts a new CeramicMultiMesh, and
 * later Normals, Tangents and TexCoords blocks apply to the most recent one. Binormal,
 * material-index and object-ID payloads are skipped by seeking. Every failure inside parsing
 * reaches the caller as a CeramicMeshLoadingException wrapping the original error.
 */
using Garlarel.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using Garlarel.Utils;
using UnityEngine;
using UnityEngine.Rendering;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicMeshLoader : AbstractBufferedResourceLoader<List<CeramicMultiMesh>>
    {
		public string Signature;

        public byte[] Magic;

		public override List<CeramicMultiMesh> Load(Stream file)
        {
            var cerMeshes = new List<CeramicMultiMesh>();
            CeramicMultiMesh cerMesh = null;

            try
            {
                // Disposing the BufferedStream also disposes the passed stream, so the caller's
                // stream is closed once Load returns.
                using (var bufferedStream = new BufferedStream(file, BufferSize))
                {
                    using (var reader = new BinaryReader(bufferedStream))
                    {
                        // Read the signature.
                        if (!BinaryUtils.CheckSignature(reader, Signature))
                            throw new CeramicMeshLoadingException("Wrong file type. Signature not found.");

                        int materialIndex = 0;

                        // Reading stops only when the position lands exactly on the stream length,
                        // so each block's payload must be fully consumed or skipped.
                        while (reader.BaseStream.Position != reader.BaseStream.Length)
                        {
                            if (!BinaryUtils.CheckMagic(reader, Magic))
                            {
                                // The reported position is rewound by the magic length so it
                                // points at the start of the bad marker.
                                throw new CeramicMeshLoadingException($"Magic not exist! Position: {reader.BaseStream.Position - Magic.Length}.");
                            }

                            var attr = reader.ReadInt32();
                            var elemSize = reader.ReadInt32();
                            var dataFormat = reader.ReadInt32();
                            // Any data format other than 1 or 2 aborts the whole load.
                            if (dataFormat != 1 && dataFormat != 2)
                                throw new CeramicMeshLoadingException("Unsupported data format. Only 32-bit float and 32-bit integer supported supported.");

                            var dataSize = reader.ReadInt32();
                            // A zero element size would divide by zero below, so such a block is
                            // logged and the loop goes straight on to read the next magic.
                            if (elemSize == 0)
                            {
                                Debug.LogWarning(
                                    $"Found zero-sized attribute: {(MeshAttributes)attr}.");
                                continue;
                            }

                            // Example: a 120-byte payload of 12-byte elements gives 10 elements.
                            // Any remainder from the integer division is dropped.
                            var elemCount = dataSize / elemSize;
                            switch ((MeshAttributes)attr)
                            {
                                case MeshAttributes.Vertices:
                                    // Each mesh gets MaterialIndex equal to its position among the
                                    // Vertices blocks: 0 for the first, 1 for the second, and so
                                    // on.
                                    cerMesh = new CeramicMultiMesh(@"Mesh");//default value
                                    cerMesh.MaterialIndex = materialIndex;
                                    materialIndex++;
                                    cerMeshes.Add(cerMesh);
                                    BuildVerticesAndTriangles(cerMesh, reader, elemCount, elemSize);
                                    break;
                                case MeshAttributes.Normals:
                                    BuildNormals(cerMesh, reader, elemCount, elemSize);
                                    break;
                                case MeshAttributes.Tangents:
                                    BuildTangents(cerMesh, reader, elemCount, elemSize);
                                    break;
                                case MeshAttributes.Binormals:
                                    BuildBinormals(reader, elemCount, elemSize);
                                    break;

                                case MeshAttributes.TexCoords:
                                    BuildUVs(cerMesh, reader, elemCount, elemSize);
                                    break;

                                case MeshAttributes.MatIndices:
                                    BuildMaterials(reader, elemCount, elemSize);
                                    break;

                                case MeshAttributes.ObjectIDs:
                                    BuildObjectIds(reader, elemCount, elemSize);
                                    break;
                                default:
                                    throw new CeramicMeshLoadingException(
                                        $"Unknown attribute type: {attr}.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch also wraps CeramicMeshLoadingExceptions thrown above, so the detailed
                // message sits in InnerException.
                throw new CeramicMeshLoadingException("Inner exception.", ex);
            }

            return cerMeshes;
        }

        private void BuildVerticesAndTriangles(CeramicMultiMesh multiMesh, BinaryReader reader,
            int elementCount, int elementSize)
        {
            // Positions must be three 4-byte floats, that is 12 bytes per element. Any other size
            // throws before anything is read.
            if (elementSize != sizeof(float) * 3)
            {
                throw new CeramicMeshLoadingException(
                    $"Unsupported vertex format: {elementSize}. Use (x, y, z) of {sizeof(float)}-byte float. Position: {reader.BaseStream.Position}.");
            }

            multiMesh.ReadVerticesAndTriangles(reader, elementCount);
        }

        private void BuildNormals(CeramicMultiMesh multiMesh, BinaryReader reader, int elementCount, int elementSize)
        {
            if (elementSize != sizeof(float) * 3)
            {
                throw new CeramicMeshLoadingException(
                    $"Unsupported normal format: {elementSize}. Use (x, y, z) of {sizeof(float)}-byte float. Position: {reader.BaseStream.Position}.");
            }

            multiMesh.ReadNormals(reader, elementCount);
        }

        private void BuildTangents(CeramicMultiMesh multiMesh, BinaryReader reader, int elementCount, int elementSize)
        {
            if (elementSize != sizeof(float) * 3)
            {
                throw new CeramicMeshLoadingException(
                    $"Unsupported tangent format: {elementSize}. Use (x, y, z) of {sizeof(float)}-byte float. Position: {reader.BaseStream.Position}.");
            }
            // Tangent data in the file is not used: it is skipped by seeking, and the mesh
            // computes its own tangents from its current state.
            reader.BaseStream.Seek(elementCount * elementSize, SeekOrigin.Current);

            multiMesh.CalculateTangents();
        }

        private void BuildBinormals(BinaryReader reader, int elementCount, int elementSize)
        {
            if (elementSize != sizeof(float) * 3)
            {
                throw new CeramicMeshLoadingException(
                    $"Unsupported binormal format: {elementSize}. Use (x, y, z) of {sizeof(float)}-byte float. Position: {reader.BaseStream.Position}.");
            }

            // Skip binormals.
            reader.BaseStream.Seek(elementCount * elementSize, SeekOrigin.Current);
        }

        private void BuildUVs(CeramicMultiMesh multiMesh, BinaryReader reader, int elementCount, int elementSize)
        {
            // Texture coordinates must also arrive as 12-byte elements.
            if (elementSize != sizeof(float) * 3)
            {
                throw new CeramicMeshLoadingException(
                    $"Unsupported texture coordinates format: {elementSize}. Use (x, y, _) of {sizeof(float)}-byte float. Position: {reader.BaseStream.Position}.");
            }

            multiMesh.ReadUVs(reader, elementCount);
        }

        private void BuildMaterials(BinaryReader reader, int elementCount, int elementSize)
        {
            // Skip materials.
            reader.BaseStream.Seek(elementCount * elementSize, SeekOrigin.Current);
        }

        private void BuildObjectIds(BinaryReader reader, int elementCount, int elementSize)
        {
            // Object IDs are skipped by seeking past elementCount × elementSize bytes.
            reader.BaseStream.Seek(elementCount * elementSize, SeekOrigin.Current);
        }
	}
}
