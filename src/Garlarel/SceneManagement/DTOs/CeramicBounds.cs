/*
 * Turns a min/max box from scene data into a Unity Bounds. For example, min (0,0,0) and max
 * (2,4,6) give center (1,2,3) and size (2,4,6).
 */
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicBounds
	{
		public CeramicVector3 min;
		public CeramicVector3 max;

		public Bounds ToUnityBounds()
		{
			Vector3 minUnityVector = min.ToUnityVector3();
			Vector3 maxUnityVector = max.ToUnityVector3();

			Vector3 center = (minUnityVector + maxUnityVector) / 2;
			Vector3 size = maxUnityVector - minUnityVector;

			return new Bounds(center, size);
		}
	}
}
