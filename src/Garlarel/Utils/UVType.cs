namespace Garlarel.Utils
{
    /// <summary>
    /// Tile uses positions as UVs; Fill stretches the outline's box over 0..1.
    /// </summary>
    public enum UVType { Tile, Fill }
}
