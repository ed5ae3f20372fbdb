/*
 * On a left click in tile edit mode, when the pointer is not over UI, this casts a ray into the
 * CombinedMesh layer and gathers Tile colliders in a small sphere around the hit point. It tries
 * to apply the selected tile to each Tile in turn. The first Tile that accepts it triggers a
 * rebuild of the combined mesh of the YellowWindow above the hit collider. A change is accepted
 * only when the new tile's size matches the existing tile's local bounds. If the material is the
 * same, the tile is rotated; otherwise its material is swapped.
 */
using Garlarel.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel
{
    public class TileReplacer : MonoBehaviour
    {
        public float RaycastDistance;
        
        void Update()
        {
            // Clicks over UI elements never reach the scene raycast.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            
            if (Input.GetKeyDown(KeyCode.Mouse0) && TileEditToggle.TileEditMode)
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                // Also ignores the click when the selected UI-layer object is anything other than
                // the object named Canvas.
                if (EventSystem.current.currentSelectedGameObject != null &&
                    EventSystem.current.currentSelectedGameObject.layer == LayerMask.NameToLayer("UI") &&
                    EventSystem.current.currentSelectedGameObject.name != "Canvas")
                {
                    return;
                }
                
                if (Physics.Raycast(
                    ray, out var hit, RaycastDistance, LayerMask.GetMask("CombinedMesh")))
                {
                    var yellowWindow = hit.collider.GetComponentInParent<YellowWindow>();

                    // The sphere radius is Epsilon.Get(2), so only tiles right at the hit point
                    // are considered.
                    foreach (var hitCollider in Physics.OverlapSphere(hit.point, Epsilon.Get(2)))
                    {
                        var tile = hitCollider.GetComponent<Tile>();
                        // The loop returns on the first Tile that accepts the change, so at most
                        // one tile changes per click.
                        if (tile != null && TryChangeTileMaterial(tile, TileListView.SelectedTile, TileListView.SelectedTileMaterial))
                        {
                            WindowUpdater.Instance.UpdateCombinedMesh(yellowWindow);
                            return;
                        }
                    }
                }
                
            }
        }
        
        public bool TryChangeTileMaterial(Tile tile, SceneManagement.DTOs.CeramicTile newTile, Material newMaterial)
        {
            // Width and height are divided by 1000 to compare with local bounds, e.g. 300x600
            // gives (0.3, 0.6).
            var newSize = new Vector2(newTile.width, newTile.height) / 1000f;

            var oldBound = tile.Polygon.CalculateLocalBounds();
            
            // Both x and y sizes must match within Epsilon.Get(3); otherwise nothing changes and
            // the method returns false.
            if (Mathf.Abs(oldBound.size.x - newSize.x) <= Epsilon.Get(3)
                && Mathf.Abs(oldBound.size.y - newSize.y) <= Epsilon.Get(3))
            {
                // Choosing the same material again rotates the tile in place instead of swapping
                // it.
                if (tile.Material == newMaterial)
                {
                    if (tile.Polygon.Contours.Count == 1)
                    {
                        var contour = tile.Polygon.Contours[0];
                        if (contour.Vertices.Count < 3)
                        {
                            return false;
                        }

                        // A regular contour turns by 360 divided by its distinct vertex count in
                        // integer degrees: 4 gives 90, 6 gives 60, and 7 gives 51.
                        if (contour.IsRegular())
                        {
                            var vertexCount = contour.GetDifferentVertexCount();
                            var angle = 360 / vertexCount;
                            tile.transform.Rotate(0, 0, angle);
                        }
                        else if (contour.IsRectangle())
                        {
                            // A rectangle that is not regular turns a half turn, which keeps the
                            // same footprint.
                            tile.transform.Rotate(0, 0, 180);
                        }
                    }
                }
                else
                {
                    tile.Material = newMaterial;
                }

                // Returns true whenever the size matched, even if a multi-contour or irregular
                // tile was neither rotated nor re-materialed.
                return true;
            }

            return false;
        }
    }
}
