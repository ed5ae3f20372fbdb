/*
 * Canvas-side view of a Wall. Its Mesh reads and writes the wall's own mesh, and its arrow
 * input-field handler is found on the rect when first needed.
 */
using UnityEngine;
using Garlarel;

public class CanvasWall : ICanvasDrawable, IMeshContainer
{
    public RectTransform Rect { get; set; }
    private ArrowInputFieldHandler _aifh;
    public Wall Source;
    public MeshFilter Mesh
    {
        get { return Source.Mesh; }
        set { Source.Mesh = value; }
    }

    public bool Codirectional;

    public ArrowInputFieldHandler AIFH
    {
        get
        {
            if (_aifh == null)
            {
                // Searches Rect's object and its children; Rect must be set first, and a null
                // result is retried on each read.
                _aifh = Rect.gameObject.GetComponentInChildren<ArrowInputFieldHandler>();
            }

            return _aifh;
        }
    }

    public CanvasWall(Wall wall)
    {
        Source = wall;
    }
}
