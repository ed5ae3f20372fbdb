/*
 * A 4x4 matrix stored as a list of four CeramicVector4 entries, converted to and from Unity's
 * Matrix4x4 through Matrix4x4Utils.Convert. ToUnityMatrix uses each entry as a column, since this
 * Matrix4x4 constructor takes columns. It reads the entries with YUpLeftHanded as their source, so
 * the axis change is left entirely to Convert. FromUnityMatrix4x4 runs Convert first and then
 * writes out the columns the same way. The list needs at least four entries.
 */
using System.Collections.Generic;
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicMatrix4x4 : List<CeramicVector4>
	{
		public Matrix4x4 ToUnityMatrix(CoordinateSystemOrientation sourceOrientation = CoordinateSystemOrientation.ZUpRightHanded, CoordinateSystemOrientation? sourceVectorOrientation = null)
		{
			// Without a separate vector orientation, vectors are treated as having the matrix's
			// own orientation.
			sourceVectorOrientation ??= sourceOrientation;
			Matrix4x4 correctedOrientationMatrix = new(
				this[0].ToUnityVector4(CoordinateSystemOrientation.YUpLeftHanded),
				this[1].ToUnityVector4(CoordinateSystemOrientation.YUpLeftHanded),
				this[2].ToUnityVector4(CoordinateSystemOrientation.YUpLeftHanded),
				this[3].ToUnityVector4(CoordinateSystemOrientation.YUpLeftHanded));
			return Matrix4x4Utils.Convert(correctedOrientationMatrix, sourceOrientation, CoordinateSystemOrientation.YUpLeftHanded, sourceVectorOrientation);
		}

		public static CeramicMatrix4x4 FromUnityMatrix4x4(Matrix4x4 matrix, CoordinateSystemOrientation targetOrientation = CoordinateSystemOrientation.ZUpRightHanded, CoordinateSystemOrientation? targetVectorOrientation = null)
		{
			targetVectorOrientation ??= targetOrientation;
			// Converts from Unity's YUpLeftHanded to the target, leaving the source-vector slot
			// null and passing the target vector orientation last.
			matrix = Matrix4x4Utils.Convert(matrix, CoordinateSystemOrientation.YUpLeftHanded, targetOrientation, null, targetVectorOrientation);

			CeramicMatrix4x4 result = new()
			{
				CeramicVector4.FromUnityVector4(matrix.GetColumn(0), CoordinateSystemOrientation.YUpLeftHanded),
				CeramicVector4.FromUnityVector4(matrix.GetColumn(1), CoordinateSystemOrientation.YUpLeftHanded),
				CeramicVector4.FromUnityVector4(matrix.GetColumn(2), CoordinateSystemOrientation.YUpLeftHanded),
				CeramicVector4.FromUnityVector4(matrix.GetColumn(3), CoordinateSystemOrientation.YUpLeftHanded)
			};

			return result;
		}
	}
}
