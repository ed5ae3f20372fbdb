/*
 * Rebuilds a tile picker each time the scene loader reports a loaded CeramicScene. It makes one
 * item per tile that has a non-zero width, a material in ObjectsStorage under its guid, and a base
 * colour texture for the active render pipeline. Clicking an item moves the check mark to that
 * item and publishes its tile and material through static properties, which TileReplacer reads.
 * The selection is not reset when the list is rebuilt, and it is null until the first click.
 */
using Garlarel.DataManagement;
using Garlarel.SceneManagement.DTOs;
using Garlarel.SceneManagement.Loading;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileListView : MonoBehaviour
    {
        public GameObject Content;
        public CeramicObjectsStorage ObjectsStorage;
        public GameObject ItemTemplate;
        public CeramicSceneLoader SceneLoader;

        public static CeramicTile SelectedTile { get; private set; }
        public static Material SelectedTileMaterial { get; private set; }

        private void Start()
        {
            // The list is filled only through this event, so it stays unbuilt until the first
            // scene load after Start.
            SceneLoader.SceneLoadedEvent += UpdateView;
        }

        private void UpdateView(CeramicScene ceramicScene)
        {
            foreach (Transform child in Content.transform)
            {
                Destroy(child.gameObject);
            }

            // A missing or empty tile dictionary hides the whole panel after clearing the old
            // items.
            if (ceramicScene.tiles == null || ceramicScene.tiles.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            foreach (var (tileGuid, tile) in ceramicScene.tiles)
            {
                // Tiles with zero width are skipped before any material lookup.
                if (tile.width == 0)
                {
                    continue;
                }

                if (!ObjectsStorage.Materials.TryGetValue(tileGuid, out var material))
                {
                    continue;
                }
                
                Texture tex = null;
                // The base colour property name depends on the pipeline: _BaseColorMap for HDRP
                // and _BaseMap for URP. Under any other pipeline tex stays null and the tile is
                // skipped.
                if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
                {
                    tex = material.GetTexture("_BaseColorMap");
                }
                else if (GraphicsSettings.renderPipelineAsset is UniversalRenderPipelineAsset)
                {
                    tex = material.GetTexture("_BaseMap");
                }

                if (tex == null)
                {
                    continue;
                }

                var itemObj = Instantiate(ItemTemplate, Content.transform);
                // New items start unchecked; only a click turns a check mark on.
                itemObj.transform.Find("Check").gameObject.SetActive(false);

                var image = itemObj.transform.Find("Image").GetComponent<Image>();
                image.sprite = Sprite.Create((Texture2D)tex, new Rect(0.0f, 0.0f, tex.width, tex.height),
                    new Vector2(0.5f, 0.5f));
                image.preserveAspect = true;

                itemObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Every item's check is cleared first, so at most one item shows as selected
                    // after the click.
                    foreach (Transform child in Content.transform)
                    {
                        child.Find("Check").gameObject.SetActive(false);
                    }

                    itemObj.transform.Find("Check").gameObject.SetActive(true);
                    // tile and material are captured per iteration, so each button publishes its
                    // own pair.
                    SelectedTile = tile;
                    SelectedTileMaterial = material;
                });
            }
        }
    }
}
