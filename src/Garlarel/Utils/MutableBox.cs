/*
 * A Box whose Value can be reassigned, with implicit conversions to and from T.
 */
namespace Garlarel.Utils
{
    public class MutableBox<T> : Box<T>
    {
        public override T Value { get; set; }

        public MutableBox(T value) : base(value)
        {
        }
        
        public static implicit operator T(MutableBox<T> box) => box.Value;
        
        /// <summary>
        /// Each implicit conversion from T builds a new box, so assigning a T to a MutableBox
        /// variable replaces the box instead of changing its Value.
        /// </summary>
        public static implicit operator MutableBox<T>(T value) => new MutableBox<T>(value);
    }
}
