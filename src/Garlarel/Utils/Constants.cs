/*
 * Holds shared constants: byte sizes of binary fields (a Vector3 is 12 bytes) and the two
 * coordinate-system orientations, Unity's Y-up left-handed and the application's Z-up
 * right-handed.
 */
namespace Garlarel.Utils
{
    public class Constants
    {
        #region Constants

        public const int IntSize = 4;

        public const int FloatSize = 4;

        public const int Vector3Size = 3 * FloatSize;

        public const CoordinateSystemOrientation UnityCoordinateSystemOrientation = CoordinateSystemOrientation.YUpLeftHanded;

        public const CoordinateSystemOrientation GarlarelCoordinateSystemOrientation = CoordinateSystemOrientation.ZUpRightHanded;

        #endregion
    }
}
