/*
 * A two-float list converted to and from Vector2 with no axis conversion, unlike the three- and
 * four-component types. Reading it needs at least two entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicVector2 : List<float>
	{
		public Vector2 ToUnityVector2()
		{
			return new Vector2(this[0], this[1]);
		}

		public static CeramicVector2 FromUnityVector2(Vector2 vector)
		{
			CeramicVector2 result = new();
			result.Add(vector.x);
			result.Add(vector.y);

			return result;
		}
	}
}
