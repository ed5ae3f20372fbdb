/*
 * Gives a light a small sphere icon that is shown only while light edit mode is on. Start creates
 * the icon before applying the current mode, and the mode-switch handler is removed on destroy.
 * CreatePrimitive also gives the sphere a collider.
 */
using Garlarel;
using UnityEngine;

namespace SceneSelection
{
    public class LightSelectable : MonoBehaviour
    {
        public Light Light;
        public float MinIntencity;
        public float MaxIntencity;
        public GameObject Icon;

        public void Start()
        {
            LightEditToggle.LineEditSwtiched += SwitchIconRender;
            CreateIcon();
            SwitchIconRender(LightEditToggle.LightEditMode);
        }

        public void SwitchIconRender(bool isOn)
        {
            Icon.SetActive(isOn);
        }

        void CreateIcon()
        {
            Icon = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            Icon.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            Icon.transform.position = Light.transform.position;
            Icon.transform.SetParent(Light.transform);
            Icon.name = "LightIcon";
        }

        private void OnDestroy()
        {
            LightEditToggle.LineEditSwtiched -= SwitchIconRender;
        }
    }
}
