/*
 * At start, sets the Text's font to the editor font whose name matches the Text's current string;
 * exceptions are only logged.
 */
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class vs_font_Creator : MonoBehaviour
{
 
    void Start()
    {
        try
        {
            GetComponent<Text>().font
               = Vs_Editor.Instance.FontCollection.Find(X => X.name == GetComponent<Text>().text);
        }
        catch
        {
            Debug.Log("vsdbg|| Error Creating Font");
        }
    }
  
}
