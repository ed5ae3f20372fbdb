/*
 * Exposes one toggle's state statically through Accept, which reads false until an instance has
 * woken.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class OrthoSnapToggle : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        private static OrthoSnapToggle _instance;

        public static bool Accept
        {
            get
            {
                if (_instance == null) return false;
                return _instance._toggle.isOn;
            }
        }

        private void Awake()
        {
            // Later instances log an error and remove themselves, so the first one is kept.
            if (_instance != null)
            {
                Debug.LogError("More than one ortho check toggle!");
                Destroy(this);
            }
            else
                _instance = this;
        }
    }
}
