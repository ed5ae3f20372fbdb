/*
 * On a pointer press, clears the light selection and deletes the light that was selected; it does
 * nothing more when none was selected.
 */
using SceneSelection;
using UnityEngine;
using UnityEngine.EventSystems;
using Garlarel.Lighting;

namespace Garlarel
{
    public class DeleteLightButton : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            var selected = LightSelector.LocalSelected;
            LightSelector.ForceDeselect();
            if(selected != null)
            {
                LightManager.DeleteLight(selected.Light);
            }
            
        }
    }

}
