/*
 * Base component for a tile laid out in a row on a surface. It holds the tile's origin, its
 * per-cell and per-row growth vectors and the row it belongs to. Initialisation and bound
 * calculations are left to subclasses. RealCellGrow turns the two growth vectors into one step per
 * cell, chosen by the row's layout type.
 */
using Garlarel.Core;
using UnityEngine;

namespace Garlarel
{
    public abstract class AbstractTile : MonoBehaviour, ICeramicIdentifiable, IBounded
    {
        public ObjectOrigin Origin;
        public Vector2 CellGrow;
        public Vector2 RowGrow;
        public Row Row;

        /// <summary>
        /// Returns the position growth per cell.
        /// Abstracted from the specific implementation of the rows and cells distribution over the surface
        /// </summary>
        public Vector2 RealCellGrow
        {
            get
            {
                switch (Row.Type)
                {
                    case RowType.X:
                        return CellGrow;
                    case RowType.Y:
                        return -RowGrow;
                    // Row must be set before this is read. With CellGrow (1,0) and RowGrow (0,1),
                    // Y gives (0,-1), XY gives (1,-1) and XMY gives (1,1). Proc and any unlisted
                    // type fall back to CellGrow.
                    case RowType.XY:
                        return CellGrow - RowGrow;
                    case RowType.XMY:
                        return CellGrow + RowGrow;
                    case RowType.Proc:
                    default:
                        return CellGrow;
                }
            }
        }
        
        public abstract void Init();
        public abstract Bounds CalculateGlobalBounds();
        public abstract Bounds CalculateLocalBounds();
        public abstract Bounds CalculateTransformedBounds(CoordinateSystem coordinateSystem);

        public string CeramicId { get; set; }
    }
}
