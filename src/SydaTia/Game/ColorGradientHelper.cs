using UnityEngine;

namespace SydaTia.Game
{
	public class ColorGradientHelper
	{
		/// <summary>
		/// The colours are evenly spaced. With 3 colours and 0.75, the segment is 1 at 0.5 width,
		/// giving a half mix of colors[1] and colors[2]. The array must not be empty.
		/// </summary>
		public static Color CalcualteColor(Color[] colors, float precent)
		{
			if (precent >= 1f)
			{
				return colors[colors.Length - 1];
			}
			float num = 1f / (float)(colors.Length - 1);
			int num2 = (int)(precent / num);
			if (num2 >= colors.Length - 1)
			{
				return colors[colors.Length - 1];
			}
			float num3 = num * (float)num2;
			float num4 = (precent - num3) / num;
			Color color = colors[num2];
			Color color2 = colors[num2 + 1];
			float num5 = 1f - num4;
			float r = color.r * num5 + color2.r * num4;
			float g = color.g * num5 + color2.g * num4;
			float b = color.b * num5 + color2.b * num4;
			float a = color.a * num5 + color2.a * num4;
			return new Color(r, g, b, a);
		}
	}
}
