/*
 * Writes "V " plus the manager's version name into this object's Text component at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetVersion : MonoBehaviour
{
    Text Mytext;

    // Use this for initialization
    void Start()
    {
        Mytext = GetComponent<Text>();
        Mytext.text = "V " + VelsaTra.Manager.myInstance.versionName;
    }
}
