/*
 * Wraps a value in a reference object so that several holders can share and replace it through
 * Value. Implicit conversions go both ways, and converting a null Box to T throws.
 */
namespace Garlarel.Utils
{
    public class Box<T>
    {
        public virtual T Value { get; set; }

        public Box(T value)
        {
            Value = value;
        }

        public static implicit operator T(Box<T> box)
        {
            return box.Value;
        }

        public static implicit operator Box<T>(T value)
        {
            return new Box<T>(value);
        }
    }
}
