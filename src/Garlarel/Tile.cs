/*
 * A single tile with a polygon and a material. Init gives it a BoxCollider sized to the polygon's
 * local bounds. All three bounds queries delegate to Polygon with the same Epsilon.Get(3)
 * tolerance, in world, local or caller-supplied coordinates. The gizmo draws three growth vectors
 * and relies on Row, which Row.Init or TilePattern.Init sets.
 */
using UnityEngine;

using Garlarel.Utils;
using Garlarel.Utils.Extensions;

namespace Garlarel
{
    public class Tile : AbstractTile, IPolygonWithMaterial
    {
        private BoxCollider _collider;

        /// <summary>
        /// Assigned by TilePattern.Init when the tile is a child of a pattern; otherwise it stays
        /// unset.
        /// </summary>
        public TilePattern Pattern;

        public Transform Transform => transform;

        public Polygon Polygon { get; set; }
        public Material Material { get; set; }

        public float Rotation
        {
            get => transform.localEulerAngles.z;
            set => transform.Rotate(0, 0, -value - transform.localEulerAngles.z, Space.Self);
        }


        public override void Init()
        {
            // Only a tile with a polygon gets a collider. Its size comes from the polygon's local
            // bounds, while its center is not set here.
            if (Polygon != null)
            {
                _collider = gameObject.GetComponentOrAddInNotExist<BoxCollider>();
                _collider.size = CalculateLocalBounds().size;
            }
        }


        public override Bounds CalculateGlobalBounds()
        {
            // Unlike Init, these bounds methods do not guard against a null Polygon.
            return Polygon.CalculateGlobalBounds(this.GetCoordinateSystem(), Epsilon.Get(3));
        }

        public override Bounds CalculateLocalBounds()
        {
            return Polygon.CalculateLocalBounds(Epsilon.Get(3));
        }

        public override Bounds CalculateTransformedBounds(CoordinateSystem coordinateSystem)
        {
            // Pairs the tile's own coordinate system with the target system, so the polygon goes
            // from tile space into coordinateSystem.
            return Polygon.CalculateTransformedBounds(this.GetCoordinateSystem(), coordinateSystem, Epsilon.Get(3));
        }


        private void OnDrawGizmosSelected()
        {
            Color color;
            Vector3 start, end;

            color = Color.cyan;
            start = transform.position;
            // Cyan shows RealCellGrow from the tile's position. Like the next two arrows, it is a
            // pivot-space vector mapped to world space by the row's yellow window.
            end = start + Row.YellowWindow.Pivot.TransformVector(RealCellGrow);

            Utils.GizmoUtils.DrawGradientLine(start, end, color, color.With(a: 0.25f), 0.1f);
            Gizmos.color = color.With(a: 0.25f);
            Gizmos.DrawLine(end, end + 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
            Gizmos.DrawLine(end, end - 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);

            color = Color.yellow;
            // The yellow RowGrow and green CellGrow arrows both start 0.05 above the tile along
            // world up, so they share an origin distinct from the cyan one.
            start = transform.position + Vector3.up * 0.05f;
            end = start + Row.YellowWindow.Pivot.TransformVector(RowGrow);

            Utils.GizmoUtils.DrawGradientLine(start, end, color, color.With(a: 0.25f), 0.1f);
            Gizmos.color = color.With(a: 0.25f);
            Gizmos.DrawLine(end, end + 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
            Gizmos.DrawLine(end, end - 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);

            color = Color.green;
            start = transform.position + Vector3.up * 0.05f;
            end = start + Row.YellowWindow.Pivot.TransformVector(CellGrow);

            Utils.GizmoUtils.DrawGradientLine(start, end, color, color.With(a: 0.25f), 0.1f);
            Gizmos.color = color.With(a: 0.25f);
            Gizmos.DrawLine(end, end + 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
            Gizmos.DrawLine(end, end - 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
        }
    }
}
