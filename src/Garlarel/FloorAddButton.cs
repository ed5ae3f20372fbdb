using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel
{
    /// <summary>
    /// Adds a floor to the building that was loaded when this object started.
    /// </summary>
    public class FloorAddButton : MonoBehaviour, IPointerDownHandler
    {
        private Building Building;

        private void Start()
        {
            // The building is cached in Start, so a building loaded later is not seen here.
            Building = SceneLoader.LoadedBuilding;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Building.AddFloor();
        }
    }
}
