/*
 * Shows the current floor's zero-based index in a UI Text and keeps the same index in the static
 * CurrFloor. Instance and Text are set only in Start, so UpdateText cannot be called before then.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FloorDisplayer : MonoBehaviour
{
    public static FloorDisplayer Instance;
    public static int CurrFloor;
    
    Text Text;
    
    void Start()
    {
        Instance = this;
        Text = GetComponent<Text>();
    }

    public void UpdateText(int floorIndex)
    {
        Text.text = floorIndex.ToString();
        CurrFloor = floorIndex;
    }
}
