/*
 * Lists every BlackWindow in the scene that holds at least one Tile as a thumbnail item, and shows
 * the panel only if one or more qualify. Previews are cached per window GameObject and rendered at
 * 100x100, looking along the window's forward direction. Each item gets a WallChangeButton that
 * carries the window's Guid as a lowercase string, together with the scene and window loaders.
 */
using Garlarel.Preview;
using Garlarel.SceneManagement.Loading;
using Garlarel.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Garlarel
{
    public class PanelListView : MonoBehaviour
    {
        public GameObject Content;
        public GameObject ItemTemplate;
        public PreviewGenerator PreviewGenerator;
        public CeramicSceneLoader SceneLoader;
        public CeramicWindowLoader WindowLoader;
     
        public void UpdateView()
        {
            foreach (Transform child in Content.transform)
            {
                // Destroy is deferred, so the old items stay in Content until the end of the
                // frame.
                Destroy(child.gameObject);
            }

            var needShow = false;
            var blackWindows = FindObjectsOfType<BlackWindow>();
            foreach (var window in blackWindows)
            {
                // Windows without a Tile anywhere in their children get no item and do not count
                // toward showing the panel.
                if (window.GetComponentInChildren<Tile>() == null)
                {
                    continue;
                }
                
                needShow = true;
                if (!PreviewCache.Instance.TryGetPreview(window.gameObject, out var preview))
                {
                    preview = PreviewGenerator.MakePreview(
                        window.gameObject, window.transform.forward, 100, 100, Color.white, Vector3.zero, 0, 0);
                    
                    PreviewCache.Instance.PutPreview(window.gameObject, preview);
                }
                
                var itemObj = GameObject.Instantiate(ItemTemplate, Content.transform);
                
                var image = itemObj.transform.Find("Image").GetComponent<Image>();
                image.sprite = Sprite.Create(preview, new Rect(0.0f, 0.0f, preview.width, preview.height),
                    new Vector2(0.5f, 0.5f));
                image.preserveAspect = true;

                var wallChangeButton = itemObj.AddComponent<WallChangeButton>();
                wallChangeButton.DraggingWindowGuid = window.Guid.ToString().ToLower();
                wallChangeButton.SceneLoader = SceneLoader;
                wallChangeButton.WindowLoader = WindowLoader;
            }
            
            // needShow stays false when every window was skipped, which hides the panel even
            // though the old items were cleared.
            gameObject.SetActive(needShow);
        }
    }
}
