/*
 * Registers a new layer with Vs_Editor as soon as the object is instantiated: it picks a LayerID
 * not used by any existing layer, gives that ID to both client image components and, for text
 * layers, to every child ResizableImage, then adds the layer to the editor's list and selects it.
 * The layer's original and preview images are then moved under the editor's parents and this
 * helper object is destroyed. All of this runs in Awake, so Vs_Editor.Instance must already be
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
public class Vs_Assign : MonoBehaviour {

    [Header("LayerId clients")]
    public MovableImage CL1;
    public ResizableImage CL2;
    [Header("Parents")]
    public Vs_Editor.vs_Layer My_Layer;
    public int LayerID,ViewID;
    public bool isText;
    // Use this for initialization
    void Awake () {
        My_Layer.ViewID = Vs_Editor.Instance.SelectedView;

        // Ticks is a long. The unchecked cast keeps only the low 32 bits, so the ID can be
        // negative. A layer made within the same tick takes the next free ID.
        LayerID = (int)System.DateTime.Now.Ticks;
        while (Vs_Editor.Instance.AllLayers.Exists(X => X.LayerID == LayerID))
        {
            LayerID++;
        }
        My_Layer.LayerID = LayerID;
        CL1.LayerID = LayerID;
        CL2.LayerID = LayerID;

        // Text layers have ResizableImage children besides CL2, and each of them needs the ID.
        if (isText)
        {
            foreach (ResizableImage g in this.gameObject.GetComponentsInChildren<ResizableImage>())
            {
                g.LayerID = LayerID;
            }
        }

        Vs_Editor.Instance.AllLayers.Add(My_Layer);
        Vs_Editor.Instance.SelectedLayerID = LayerID;
        MoveHelper(Vs_Editor.Instance.Orignal_Image_Parent, My_Layer.Layer_Origal_Img_Gameobject);
        MoveHelper(Vs_Editor.Instance.Preview_Image_Parent, My_Layer.Layer_Preview_Image);

        // The two layer images were moved to other parents first, so they survive this Destroy.
        Object.Destroy(this.gameObject);
    }
	
    /// <summary>
    /// Reparents a layer image, then gives it a 250 by 250 size, unit scale, zero anchored position
    /// and a world z of 0.
    /// </summary>
    public void MoveHelper(Transform Parent, GameObject Object)
    {
        Object.transform.SetParent(Parent);
        Object.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 250);
        Object.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        Object.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        Object.GetComponent<RectTransform>().position = new Vector3(Object.GetComponent<RectTransform>().position.x, Object.GetComponent<RectTransform>().position.y, 0);
    }

}
