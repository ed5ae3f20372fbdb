/*
 * Writes Unity vectors to a binary stream as the mirror of BinaryReaderExtension. The 3- and
 * 4-component writers first convert the vector from Unity's Y-up left-handed space to the target
 * orientation, which is Z-up right-handed by default. Each component is then written as a single,
 * or widened to a double, as NumberType selects. Vector2 is written without conversion. Components
 * go out in x, y, z, w order, so a reader given the same NumberType and orientation gets back the
 * values it expects.
 */
using System.IO;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class BinaryWriterExtension
    {
        public static void Write(this BinaryWriter writer, Vector2 vector, NumberType numberType = NumberType.FloatSingle)
        {
            switch (numberType)
            {
                case NumberType.FloatSingle:
                    writer.Write(vector.x);
                    writer.Write(vector.y);
                    break;
                case NumberType.FloatDouble:
                    // Widening float to double is exact, so a double round trip returns the
                    // original float values.
                    writer.Write((double) vector.x);
                    writer.Write((double) vector.y);
                    break;
                default:
                    // Any other NumberType throws before anything is written.
                    throw new System.NotImplementedException();
            }
        }

        public static void Write(this BinaryWriter writer, Vector3 vector, NumberType numberType = NumberType.FloatSingle, CoordinateSystemOrientation targetOrientation = CoordinateSystemOrientation.ZUpRightHanded)
        {
            // Reassigning the parameter changes only the local copy, because Vector3 is a struct,
            // so the caller's vector keeps its Unity-space values.
            vector = Vector3Utils.Convert(vector, CoordinateSystemOrientation.YUpLeftHanded, targetOrientation);
            switch (numberType)
            {
                case NumberType.FloatSingle:
                    writer.Write(vector.x);
                    writer.Write(vector.y);
                    writer.Write(vector.z);
                    break;
                case NumberType.FloatDouble:
                    writer.Write((double) vector.x);
                    writer.Write((double) vector.y);
                    writer.Write((double) vector.z);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }
        
        public static void Write(this BinaryWriter writer, Vector4 vector, NumberType numberType = NumberType.FloatSingle, CoordinateSystemOrientation targetOrientation = CoordinateSystemOrientation.ZUpRightHanded)
        {
            // The conversion runs before the switch, so a Vector4 is reoriented exactly as the
            // reader undoes it, with w passed to Vector4Utils along with x, y and z.
            vector = Vector4Utils.Convert(vector, CoordinateSystemOrientation.YUpLeftHanded, targetOrientation);
            switch (numberType)
            {
                case NumberType.FloatSingle:
                    writer.Write(vector.x);
                    writer.Write(vector.y);
                    writer.Write(vector.z);
                    writer.Write(vector.w);
                    break;
                case NumberType.FloatDouble:
                    writer.Write((double) vector.x);
                    writer.Write((double) vector.y);
                    writer.Write((double) vector.z);
                    writer.Write((double) vector.w);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
