/*
 * Reads Unity vectors from a binary stream. Each component is read as a 4-byte single or an 8-byte
 * double, as NumberType selects, and doubles are narrowed to float. The 3- and 4-component readers
 * then pass the vector through Vector3Utils or Vector4Utils.Convert, from the given source
 * orientation (Z-up right-handed by default) into Unity's Y-up left-handed space. The 2-component
 * reader does no conversion. Components are read in x, y, z, w order, the same order
 * BinaryWriterExtension writes them, so both sides must agree on NumberType and orientation.
 */
using System.IO;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class BinaryReaderExtension
    {
        public static Vector2 ReadVector2(this BinaryReader reader, NumberType numberType = NumberType.FloatSingle)
        {
            switch (numberType)
            {
                case NumberType.FloatSingle:
                    // C# evaluates constructor arguments left to right, so the first value read
                    // becomes x and the second becomes y.
                    return new Vector2(reader.ReadSingle(), reader.ReadSingle());
                case NumberType.FloatDouble:
                    // The cast to float can lose precision, and a double outside float range
                    // becomes infinity.
                    return new Vector2((float) reader.ReadDouble(), (float) reader.ReadDouble());
                default:
                    // Any other NumberType throws before anything is read, so the stream position
                    // is left unchanged.
                    throw new System.NotImplementedException();
            }
        }

        public static Vector3 ReadVector3(this BinaryReader reader, NumberType numberType = NumberType.FloatSingle, CoordinateSystemOrientation sourceOrientation = CoordinateSystemOrientation.ZUpRightHanded)
        {
            Vector3 vector;
            switch (numberType)
            {
                case NumberType.FloatSingle:
                    vector = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    break;
                case NumberType.FloatDouble:
                    vector = new Vector3((float) reader.ReadDouble(), (float) reader.ReadDouble(), (float) reader.ReadDouble());
                    break;
                default:
                    throw new System.NotImplementedException();
            }
            // The raw values are in the source orientation until this call, and the target space
            // is always YUpLeftHanded.
            return Vector3Utils.Convert(vector, sourceOrientation, CoordinateSystemOrientation.YUpLeftHanded);
        }
        
        public static Vector4 ReadVector4(this BinaryReader reader, NumberType numberType = NumberType.FloatSingle, CoordinateSystemOrientation sourceOrientation = CoordinateSystemOrientation.ZUpRightHanded)
        {
            Vector4 vector;
            switch (numberType)
            {
                case NumberType.FloatSingle:
                    vector = new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    break;
                case NumberType.FloatDouble:
                    vector = new Vector4((float) reader.ReadDouble(), (float) reader.ReadDouble(), (float) reader.ReadDouble(), (float) reader.ReadDouble());
                    break;
                default:
                    throw new System.NotImplementedException();
            }
            return Vector4Utils.Convert(vector, sourceOrientation, CoordinateSystemOrientation.YUpLeftHanded);
        }
    }
}
