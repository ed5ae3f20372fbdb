/*
 * Builds a clickable thumbnail list of object sets. Each call clears the old items and hides the
 * panel when there are no sets; otherwise it gets a preview texture for each set from PreviewCache
 * or renders one. The set's objects are switched on only while the preview is produced, then
 * returned to their recorded state. Clicking an item asks ObjectSetManager to show the set at that
 * item's index.
 */
using Garlarel.Preview;
using Garlarel.Utils.Extensions;
using ObjectsSets;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class ObjectSetView : MonoBehaviour
    {
        public GameObject Content;
        public GameObject ItemTemplate;
        public PreviewGenerator PreviewGenerator;

        private void Awake()
        {
            // The panel starts hidden and only becomes visible when UpdateView receives at least
            // one set.
            Hide();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void UpdateView(ObjectSet[] objectSets)
        {
            // Destroy is deferred to the end of the frame, so the old items are still children
            // while the new ones are added.
            foreach (Transform child in Content.transform)
            {
                Destroy(child.gameObject);
            }

            if (objectSets.Length == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            foreach (var (index, objectSet) in objectSets.Enumerate())
            {
                // Each object's activeInHierarchy is recorded so the restore step further down can
                // put it back after the forced SetActive(true) below.
                var wasActive = new bool[objectSet.Objects.Length];
                for (var i = 0; i < wasActive.Length; i++)
                {
                    wasActive[i] = objectSet.Objects[i].activeInHierarchy;
                    objectSet.Objects[i].SetActive(true);
                }

                // Renders a 200x200 preview on a white background only on a cache miss, so
                // repeated calls with the same object array reuse the stored texture.
                if (!PreviewCache.Instance.TryGetPreview(objectSet.Objects, out var preview))
                {
                    preview = PreviewGenerator.MakePreview(
                        objectSet.Objects, new Vector3(1, 1, -1), 200, 200, Color.white, Vector3.zero, 0, 0);

                    PreviewCache.Instance.PutPreview(objectSet.Objects, preview);
                }

                for (var i = 0; i < wasActive.Length; i++)
                {
                    objectSet.Objects[i].SetActive(wasActive[i]);
                }

                var itemObj = Instantiate(ItemTemplate, Content.transform);

                var image = itemObj.transform.Find("Image").GetComponent<Image>();
                // The sprite spans the whole texture with a centred pivot, and preserveAspect
                // keeps it from stretching in the item's Image.
                image.sprite = Sprite.Create(preview, new Rect(0.0f, 0.0f, preview.width, preview.height),
                    new Vector2(0.5f, 0.5f));
                image.preserveAspect = true;

                itemObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // index comes from the deconstructed loop variable, so each button's lambda
                    // refers to its own set's position in the array.
                    ObjectSetManager.Instance.SetVisible(index);
                });
            }
        }
    }
}
