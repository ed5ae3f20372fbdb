/*
 * A four-float list converted to and from Vector4 through Vector4Utils.Convert. The source
 * orientation defaults to Z-up right-handed and the Unity side is always YUpLeftHanded.
 * FromUnityVector4 converts back the other way before appending x, y, z and w in order.
 */
using System.Collections.Generic;
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicVector4 : List<float>
	{
		public Vector4 ToUnityVector4(CoordinateSystemOrientation sourceOrientation = CoordinateSystemOrientation.ZUpRightHanded)
		{
			// Only the first four entries are read; fewer than four throw.
			Vector4 unityVector = new(this[0], this[1], this[2], this[3]);
			return Vector4Utils.Convert(unityVector, sourceOrientation, CoordinateSystemOrientation.YUpLeftHanded);
		}

		public static CeramicVector4 FromUnityVector4(Vector4 vector, CoordinateSystemOrientation targetOrientation = CoordinateSystemOrientation.ZUpRightHanded)
		{
			vector = Vector4Utils.Convert(vector, CoordinateSystemOrientation.YUpLeftHanded, targetOrientation);
			CeramicVector4 result = new();
			result.Add(vector.x);
			result.Add(vector.y);
			result.Add(vector.z);
			result.Add(vector.w);

			return result;
		}
	}
}
