/*
 * Vertical alignment options: Top, Middle and Bottom.
 */
namespace Garlarel
{
    public enum VerticalAlignment { Top, Middle, Bottom }
}
