/*
 * Four coordinate field kinds, X, Y, D and A, numbered 0 to 3.
 */
namespace SizeDrawing
{
    public enum CoordinateFieldType
    {
        X, Y, D, A
    }
}
