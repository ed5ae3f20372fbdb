/*
 * Exposes the Polygon describing an object's shape.
 */
namespace Garlarel
{
    public interface IShaped
    {
        Polygon Polygon { get; }
    }
}
