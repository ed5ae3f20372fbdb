/*
 * A three-float list converted to and from Unity vectors through Vector3Utils.Convert. The source
 * orientation defaults to Z-up right-handed, while the Unity side is always YUpLeftHanded.
 * FromUnityVector3 runs the same conversion in the opposite direction before writing x, y and z.
 */
using System.Collections.Generic;
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicVector3 : List<float>
	{
		public Vector3 ToUnityVector3(CoordinateSystemOrientation sourceOrientation = CoordinateSystemOrientation.ZUpRightHanded)
		{
			// Only the first three entries are read; extra entries are ignored and fewer than
			// three throw.
			Vector3 unityVector = new(this[0], this[1], this[2]);
			return Vector3Utils.Convert(unityVector, sourceOrientation, CoordinateSystemOrientation.YUpLeftHanded);
		}

		public static CeramicVector3 FromUnityVector3(Vector3 vector, CoordinateSystemOrientation targetOrientation = CoordinateSystemOrientation.ZUpRightHanded)
		{
			vector = Vector3Utils.Convert(vector, CoordinateSystemOrientation.YUpLeftHanded, targetOrientation);
			CeramicVector3 result = new();
			result.Add(vector.x);
			result.Add(vector.y);
			result.Add(vector.z);

			return result;
		}
	}
}
