// Replacement for the UIGradient plug-in's mesh effect: tints a graphic's vertices from m_color2 to m_color1 along the angle.
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;
    [Range(-180, 180)]
    public float m_angle = 0;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!enabled)
            return;
        var matrix = UIGradientUtils.LocalPositionMatrix(graphic.rectTransform.rect, UIGradientUtils.RotationDir(m_angle));
        var vertex = new UIVertex();
        for (var i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            var local = matrix * new Vector2(vertex.position.x, vertex.position.y);
            vertex.color *= Color.Lerp(m_color2, m_color1, local.y);
            vh.SetUIVertex(vertex, i);
        }
    }
}
