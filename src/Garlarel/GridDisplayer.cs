/*
 * Builds a flat square grid mesh whenever GridDisplayingToggle.OnToggleChanged fires, listening
 * from Awake until OnDestroy. Each change destroys the old Grid, and a true value then builds a
 * new one: CellsPerSide cells of GridDisplayingToggle.CellSize on a side, placed on the loaded
 * building's plane, or at the origin when no building is loaded.
 */
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Shows a grid of GridDisplayingToggle.CellSize cells on the current floor's plane while the toggle is on.
    /// </summary>
    public class GridDisplayer : MonoBehaviour
    {
        public int CellsPerSide = 40;
        public GameObject Grid;

        private void Awake()
        {
            GridDisplayingToggle.OnToggleChanged += ToggleChanged;
        }

        private void OnDestroy()
        {
            GridDisplayingToggle.OnToggleChanged -= ToggleChanged;
        }

        private void ToggleChanged(bool value)
        {
            if (Grid != null)
            {
                Destroy(Grid);
            }
            if (!value)
            {
                return;
            }
            float cell = GridDisplayingToggle.CellSize;
            // n cells need n + 1 vertices per side, so n = 40 gives 41 × 41 = 1681 vertices and 40
            // × 40 × 6 = 9600 triangle indices.
            int n = CellsPerSide, row = n + 1;
            var vertices = new Vector3[row * row];
            var uvs = new Vector2[vertices.Length];
            var triangles = new int[n * n * 6];
            for (int i = 0, t = 0; i < vertices.Length; i++)
            {
                int x = i % row, z = i / row;
                // Subtracting n / 2 centres the grid, so n = 40 spans -20 to 20 cells. An odd n
                // shifts it half a cell, so n = 3 spans -1 to 2.
                vertices[i] = new Vector3((x - n / 2) * cell, 0, (z - n / 2) * cell);
                uvs[i] = new Vector2(x, z);
                // Vertices in the last column or row only close cells, so they start none.
                if (x == n || z == n)
                {
                    continue;
                }
                foreach (var k in new[] { 0, row, 1, 1, row, row + 1 })
                {
                    triangles[t++] = i + k;
                }
            }
            var mesh = new Mesh { vertices = vertices, uv = uvs, triangles = triangles };
            mesh.RecalculateNormals();
            Grid = new GameObject("Grid");
            Grid.AddComponent<MeshFilter>().mesh = mesh;
            Grid.AddComponent<MeshRenderer>().material = MaterialsContainer.GridMaterial;
            var building = SceneLoader.LoadedBuilding;
            Grid.transform.position = building == null ? Vector3.zero : building.Plane.ClosestPointOnPlane(Vector3.zero);
        }
    }
}
