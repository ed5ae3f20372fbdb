/*
 * An interface with no members that any class can implement.
 */
namespace SizeDrawing.Interfaces
{
    public interface IDrawDataInput
    {
    }
}
