/*
 * Adds a floor to the loaded building when pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel
{
    public class FloorAddButton : MonoBehaviour, IPointerDownHandler
    {
        private Building Building;

        private void Start()
        {
            Building = SceneLoader.LoadedBuilding;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Reads the loaded building at press time instead of using the value cached in Start.
            SceneLoader.LoadedBuilding.AddFloor();
        }
    }
}
