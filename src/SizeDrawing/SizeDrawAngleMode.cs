/*
 * Three choices, Outer, Inner and Both, with values 0, 1 and 2.
 */
namespace SizeDrawing
{
    public enum SizeDrawAngleMode
    {
        Outer, Inner, Both
    }
}
