/*
 * Pairs a scene object with its surface for canvas drawing. The mesh comes from the object's
 * MeshFilter, and the input-field handler is looked up on the canvas rect the first time it is
 * asked for.
 */
using Garlarel;
using UnityEngine;

public class CanvasObject : ICanvasDrawable, IMeshContainer
{
    public RectTransform Rect { get; set; }
    public GameObject Object;
    public Surface Surface;
    public MeshFilter Mesh { get; set; }

    private ObjectInputFieldHandler _oifh;
    /// <summary>
    /// Rect must be set before the first read; a missing component is searched for again on every
    /// read.
    /// </summary>
    public ObjectInputFieldHandler OIFH
    {
        get
        {
            if (_oifh == null)
            {
                _oifh = Rect.gameObject.GetComponent<ObjectInputFieldHandler>();
            }
            return _oifh;
        }
    }
    
    public CanvasObject(GameObject obj, Surface surface)
    {
        Object = obj;
        Surface = surface;
        Mesh = obj.GetComponent<MeshFilter>();
    }
}
