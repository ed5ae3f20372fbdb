/*
 * On press, updates the light grid from the ceiling surface of each room on the displayed floor.
 */
using Garlarel.Lighting;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel
{
    public class GenerateGridLightsButton : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            var currentFloor = SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor];
            if (currentFloor?.Rooms == null)
                return;
            foreach (Room room in currentFloor.Rooms)
            {
                // Rooms without a ceiling surface polygon are skipped, and so is a floor with no
                // room list.
                if(room?.Ceiling?.Surface?.Polygon != null)
                    LightGrid.Instance.UpdateGrid(room.Ceiling.Surface);
            }
        }
    }
}
