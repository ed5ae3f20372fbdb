/*
 * Four numeric kinds: single or double float, int and long.
 */
namespace Garlarel
{
    public enum NumberType
    {
        FloatSingle,
        FloatDouble,
        Integer,
        Long
    }
}
