/*
 * Pointer-down handler that switches the camera to edit mode.
 */
using Garlarel.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel.RoomBuilderModule.Buttons
{
    public class BackToEditModeButton : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            CameraModeHandler.Instance.ToEditMode();
        }
    }
}
