/*
 * Horizontal alignment options, declared as Right, Center, Left in that order.
 */
namespace Garlarel
{
    public enum HorizontalAlignment { Right, Center, Left}
}
