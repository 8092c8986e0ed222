/*
 * Interpolates linearly between evenly spaced colour stops for a fraction from 0 to 1. It needs at
 * least two colours unless precent is at least 1. With three colours each segment is 0.5 wide, so
 * precent 0.75 lands in segment 1 with blend 0.5, halfway between colors[1] and colors[2].
 */
using UnityEngine;

namespace SydaTia.Game
{
	public class ColorGradientHelper
	{
		public static Color CalcualteColor(Color[] colors, float precent)
		{
			if (precent >= 1f)
			{
				return colors[colors.Length - 1];
			}
			float segmentWidth = 1f / (colors.Length - 1);
			int segment = (int)(precent / segmentWidth);
			// Guards against float rounding that would push segment past the last stop, where
			// segment + 1 would be out of range.
			if (segment >= colors.Length - 1)
			{
				return colors[colors.Length - 1];
			}
			float segmentStart = segmentWidth * segment;
			float blend = (precent - segmentStart) / segmentWidth;
			Color fromColor = colors[segment];
			Color toColor = colors[segment + 1];
			float keep = 1f - blend;
			float r = fromColor.r * keep + toColor.r * blend;
			float g = fromColor.g * keep + toColor.g * blend;
			float b = fromColor.b * keep + toColor.b * blend;
			float a = fromColor.a * keep + toColor.a * blend;
			return new Color(r, g, b, a);
		}
	}
}
