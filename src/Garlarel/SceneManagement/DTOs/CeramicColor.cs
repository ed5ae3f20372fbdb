/*
 * A color stored as a JSON float list. ToUnityColor reads entries 0 to 2 as RGB and takes alpha
 * from its argument, so a list shorter than three throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicColor : List<float>
	{
		public Color ToUnityColor(float alpha = 1f)
		{
			return new Color(this[0], this[1], this[2], alpha);
		}
	}
}
