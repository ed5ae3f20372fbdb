using UnityEngine;

/// <summary>
/// Also runs in the Editor, so the sizes update without Play mode.
/// </summary>
[ExecuteInEditMode]
public class vs_CamHelper : MonoBehaviour
{
    public int Cam_Height,Cam_Width;
    // Start is called before the first frame update
    void Start()
    {        
    }
    /// <summary>
    /// Copies the pixel size each frame; a Camera must be on this object.
    /// </summary>
    private void LateUpdate()
    {
        Cam_Height=this.gameObject.GetComponent<Camera>().pixelHeight;              
        Cam_Width=this.gameObject.GetComponent<Camera>().pixelWidth;
    }
}
