using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;
    [Range(-180, 180)]
    public float m_angle = 0;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!this.enabled)
            return;
        var rect = graphic.rectTransform.rect;

        var dir = UIGradientUtils.RotationDir(m_angle);

        // Calculate the local position of each vertex regarding the gradient direction.
        var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0,0,1,1), dir);

        UIVertex vertex = new UIVertex();
        for (var vertexIndex = 0; vertexIndex < vh.currentVertCount; vertexIndex++)
        {
            vh.PopulateUIVertex(ref vertex, vertexIndex);
            // Get the vertex position from the array of vertices regarding its index.
            Vector2 position = UIGradientUtils.VerticePositions[vertexIndex % 4];

            // The localPosition is the position of the vertex regarding the direction.
            var localPosition = localPositionMatrix * position;

            // The colour is multiplied into the existing vertex colour. Local y of 0 gives
            // m_color2 and 1 gives m_color1.
            vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);

            // Apply the new vertex at the specified index.
            vh.SetUIVertex(vertex, vertexIndex);
        }
    }
}
