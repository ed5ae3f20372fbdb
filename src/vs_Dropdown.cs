using UnityEngine.UI;

// The font dropdown of the canvas editor.
public class vs_Dropdown : Dropdown
{
    // Shows the caption for the options just added.
    public void CreateData()
    {
        RefreshShownValue();
    }
}
