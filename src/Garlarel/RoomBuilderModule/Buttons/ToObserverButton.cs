/*
 * Pointer-down handler that switches the camera to observer mode.
 */
using Garlarel.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel.RoomBuilderModule.Buttons
{
    public class ToObserverButton : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            CameraModeHandler.Instance.ToObserverMode();
        }
    }
}
