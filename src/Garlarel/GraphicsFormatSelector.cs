/*
 * Returns the first preferred graphics format the device can sample, in the caller's order. Falls
 * back to DefaultFormat when none qualifies or the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering;

namespace Garlarel
{
	public class GraphicsFormatSelector : MonoBehaviour
	{
		public GraphicsFormat DefaultFormat;

		public GraphicsFormat SelectSupported(IEnumerable<GraphicsFormat> preferedFormats)
		{
			foreach (var format in preferedFormats)
			{
				if (SystemInfo.IsFormatSupported(format, FormatUsage.Sample))
				{
					return format;
				}
			}

			return DefaultFormat;
		}
	}
}
