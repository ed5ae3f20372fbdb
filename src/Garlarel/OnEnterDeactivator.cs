/*
 * Clears the UI selection whenever either Enter key is pressed, so a focused element such as an
 * input field gives up focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel
{
    public class OnEnterDeactivator : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}
