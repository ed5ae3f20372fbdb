/*
 * Gives static access to one ground object set in the inspector. Awake stores the last instance,
 * so Enable and Disable need it to have run.
 */
using UnityEngine;

namespace Garlarel
{
    public class GlobalGroundSwitcher : MonoBehaviour
    {
        public GameObject GlobalGround;
        public static GlobalGroundSwitcher Instance;
        
        private void Awake() =>  Instance = this;

        public static void Enable(float height)
        {
            Instance.GlobalGround.SetActive(true);
            Instance.GlobalGround.transform.position = new Vector3(0, height, 0);
        }

        public static void Disable() => Instance.GlobalGround.SetActive(false);
    }
}
