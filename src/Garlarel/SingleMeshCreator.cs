/*
 * Merges polygons into one Mesh with one submesh per distinct material, grouped by material. Each
 * polygon's vertices go to world space through its own Transform and, when targetTransform is
 * given, into that transform's local space. Its triangle indices are offset by the number of
 * vertices already added. triangleParents maps each polygon to its offset indices in the combined
 * mesh. When inversed is set, each submesh's index list is reversed to flip its faces.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;

namespace Garlarel
{
    public static class SingleMeshCreator
    {
        public static Mesh Combine(List<IPolygonWithMaterial> polygons, out List<Material> subMeshesMaterials,
            out Dictionary<IPolygonWithMaterial, int[]> triangleParents, Transform targetTransform = null, bool inversed = false)
        {
            // Materials are recorded in the order they first appear among the polygons.
            SortByMaterials(polygons, out var sortedPolygons, out subMeshesMaterials);

            List<List<int>> trianglesCollection = new List<List<int>>();
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();

            triangleParents = new Dictionary<IPolygonWithMaterial, int[]>();
            
            foreach (List<IPolygonWithMaterial> materialPolList in sortedPolygons)
            {
                List<int> subMeshesTriangles = new List<int>();

                foreach (IPolygonWithMaterial polMaterial in materialPolList)
                {
                    polMaterial.Polygon.GetMeshData(out int[] triangles, out Vector3[] verts, out Vector2[] uvMap, false);

                    // Adding the same polygon twice makes Dictionary.Add throw ArgumentException.
                    triangleParents.Add(polMaterial, triangles);
                    for (int i = 0; i < triangles.Length; i++)
                    {
                        // The stored array is offset in place: with 8 vertices already added,
                        // triangle 0,1,2 becomes 8,9,10.
                        triangleParents[polMaterial][i] += vertices.Count;
                    }
                    
                    subMeshesTriangles.AddRange(triangleParents[polMaterial]);
                    
                    foreach (Vector3 vertex in verts)
                    {
                        Vector3 globalPoint = polMaterial.Transform.TransformPoint(vertex);
                        if (targetTransform != null)
                        {
                            globalPoint = targetTransform.InverseTransformPoint(globalPoint);
                        }
                        vertices.Add(globalPoint);
                    }

                    // UVs are appended alongside vertices, so each polygon's UV count must equal
                    // its vertex count to keep index i aligned.
                    uvs.AddRange(uvMap);
                }          
                trianglesCollection.Add(subMeshesTriangles);
            }

            Mesh combinedMesh = new Mesh();
            // 16-bit indices reach only 65535 vertices.
            combinedMesh.indexFormat = vertices.Count > 65535 ? IndexFormat.UInt32 : IndexFormat.UInt16;
            combinedMesh.vertices = vertices.ToArray();
            // The submesh count is set before SetTriangles, which needs the submesh index to be
            // below it.
            combinedMesh.subMeshCount = trianglesCollection.Count;
            
            for (int j = 0; j < trianglesCollection.Count; j++)
            {
                if (inversed)
                {
                    // Reversing the flat list also reverses each triangle's vertex order:
                    // [0,1,2,3,4,5] becomes triangles (5,4,3) and (2,1,0), which flips the
                    // winding.
                    trianglesCollection[j].Reverse();
                }
                combinedMesh.SetTriangles(trianglesCollection[j], j);
            }
            
            combinedMesh.SetUVs(0, uvs);
            combinedMesh.RecalculateBounds();
            // Normals follow the final winding, so inversed flips them as well.
            combinedMesh.RecalculateNormals();
            
            return combinedMesh;
        }

        /// <summary>
        /// Groups polygons by material; a null material makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        private static void SortByMaterials(List<IPolygonWithMaterial> polygons, 
            out List<List<IPolygonWithMaterial>> sorted, out List<Material> subMaterials)
        {
            Dictionary<Material, List<IPolygonWithMaterial>> sortDictionary = new Dictionary<Material, List<IPolygonWithMaterial>>();
            subMaterials = new List<Material>();
            
            foreach (IPolygonWithMaterial pol in polygons)
            {
                var material = pol.Material;
                if (!sortDictionary.ContainsKey(material))
                {
                    sortDictionary.Add(material, new List<IPolygonWithMaterial>());
                    subMaterials.Add(material);
                }
                sortDictionary[material].Add(pol);
            }

            sorted = new List<List<IPolygonWithMaterial>>();

            foreach (KeyValuePair<Material, List<IPolygonWithMaterial>> sortPair in sortDictionary)
            {
                sorted.Add(sortPair.Value);
            }
        }
    }
}
