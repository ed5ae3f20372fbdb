using UnityEngine;

public class PasteListner : MonoBehaviour
{

    void Update()
    {
        // V going down while either Control key is held pastes.
        if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.V))
        {
            vs_Control.My_Instance.onPasteListner();
        }

        // The Command keys follow the same rule.
        if ((Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKeyDown(KeyCode.V))
        {

            vs_Control.My_Instance.onPasteListner();
        }
    }
}
