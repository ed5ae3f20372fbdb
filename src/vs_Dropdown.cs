using UnityEngine.UI;

/// <summary>
/// The font dropdown of the canvas editor.
/// </summary>
public class vs_Dropdown : Dropdown
{
    /// <summary>
    /// Shows the caption for the options just added.
    /// </summary>
    public void CreateData()
    {
        RefreshShownValue();
    }
}
