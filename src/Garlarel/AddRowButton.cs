/*
 * Button that adds a row of the selected tile to the selected window or surface. Each frame it is
 * interactable only while a tile is selected along with a window or a surface. On click it works
 * out the target: a yellow window maps to its green window, a black window maps to the selectable
 * surface above it, a green window is used as is, and otherwise the selected surface is used. It
 * passes a tile-sized rectangle and the current orientation, direction, alignment, seam and shift
 * settings to the row spawner. A successful spawn on a green window then refreshes the yellow
 * windows under it.
 */
using MeshCore;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class AddRowButton : MonoBehaviour
    {
        private Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }

        // Update is called once per frame
        void Update()
        {
            _button.interactable = TileListView.SelectedTile != null &&
            (SceneSelection.WindowSelector.LocalSelected != null ||
            SceneSelection.SurfaceSelector.LocalSelected != null);
        }

        void OnClick()
        {
            GreenWindow greenWindow = null;
            Surface surface = null;
            var selectableWindow = SceneSelection.WindowSelector.LocalSelected;
            var selectableSurface = SceneSelection.SurfaceSelector.LocalSelected;

            if (selectableWindow != null && selectableWindow.Window != null)
            {
                var window = selectableWindow.Window;
                if (window is YellowWindow yellowWindow)
                {
                    greenWindow = yellowWindow.GreenWindow;
                }
                else if (window is BlackWindow blackWindow)
                {
                    // This replaces any surface that was selected separately with the surface that
                    // holds the black window.
                    selectableSurface = blackWindow.GetComponentInParent<SceneSelection.SelectableSurface>();
                }
                else if (window is GreenWindow green)
                {
                    greenWindow = green;
                }
            }
            // A green window takes priority, so the surface is read only when no green window was
            // found.
            if (greenWindow == null && selectableSurface != null)
            {
                surface = selectableSurface.Surface;
            }
            if (greenWindow == null && surface == null) return;
            
            // This repeats the tile check from Update, so a click never goes on without a selected
            // tile.
            if (TileListView.SelectedTile == null) return;
            
            // The tile's width and height are divided by 1000, so a 300 by 600 tile gives a 0.3 by
            // 0.6 rectangle.
            var tileSize = new Vector2(TileListView.SelectedTile.width, TileListView.SelectedTile.height) / 1000f;
            var polygon = new Polygon(new[]
            {
                Garlarel.Utils.ContourUtils.CreateRectangle(tileSize, Vector2.zero, ContourType.Lines, Garlarel.Utils.UVType.Fill, true)
            });
            
            var success = false;
            
            if (greenWindow != null)
            {
                success = WallEditModule.RowSpawner.TrySpawnRowUsingTile(
                    greenWindow,
                    TileListView.SelectedTileMaterial,
                    polygon,
                    TileAddOrientation.Orientation,
                    TileAddRowDirection.Direction,
                    TileAddHorizontalAlignment.Alingment,
                    TileAddVerticalAlignment.Alignment,
                    TileAddSeam.Seam,
                    TileAddShift.Shift,
                    TileAddShift.Precents);
            }
            else if (surface != null)
            {
                success = WallEditModule.RowSpawner.TrySpawnRowUsingTile(
                    surface,
                    TileListView.SelectedTileMaterial,
                    polygon,
                    TileAddOrientation.Orientation,
                    TileAddRowDirection.Direction,
                    TileAddHorizontalAlignment.Alingment,
                    TileAddVerticalAlignment.Alignment,
                    TileAddSeam.Seam,
                    TileAddShift.Shift,
                    TileAddShift.Precents);
            }
            
            // Only spawns on a green window lead to a refresh; spawns on a surface end here.
            if (success && greenWindow != null)
            {
                var yellowWindows = greenWindow.BlackWindow.GetComponentsInChildren<YellowWindow>();
    
                foreach (var yellowWindow in yellowWindows)
                {
                    // With no settings loaded, the regrow always runs; otherwise it runs only when
                    // the update mode includes OnChange. The combined mesh is updated in both
                    // cases.
                    if (SettingsProvider.Settings == null || SettingsProvider.Settings.YellowWindowUpdateMode.HasFlag(Garlarel.Core.YellowWindowUpdateMode.OnChange))
                    {
                        yellowWindow.GrowAndCut(int.MaxValue, null, false); 
                    }
                    
                    WindowUpdater.Instance.UpdateCombinedMesh(yellowWindow);
                }
            }
        }
    }
}
