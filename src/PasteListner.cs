using UnityEngine;

public class PasteListner : MonoBehaviour
{

    void Update()
    {
        // Left Control alone triggers this; Right Control fires only when V goes down in the same
        // frame.
        if (Input.GetKeyDown(KeyCode.LeftControl) || (Input.GetKeyDown(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.V)))
        {
            vs_Control.My_Instance.onPasteListner();
        }

        // The Command keys follow the same rule.
        if (Input.GetKeyDown(KeyCode.LeftCommand) || (Input.GetKeyDown(KeyCode.RightCommand) && Input.GetKeyDown(KeyCode.V)))
        {

            vs_Control.My_Instance.onPasteListner();
        }
    }
}
