/*
 * Declares RowUtils, an empty static class in Garlarel.Utils with no members.
 */
namespace Garlarel.Utils
{
    public static class RowUtils
    {
    }
}
