using System.Globalization;
using UnityEngine;

public static class ParsersUtils
{
	// "r g b [a]" with components from 0 to 1, or "#RRGGBB[AA]"
	public static Color ParseColor(string text)
	{
		text = text.Trim();
		if (text.StartsWith("#"))
		{
			int hex = int.Parse(text.Substring(1, 6), NumberStyles.HexNumber);
			float a = text.Length >= 9 ? int.Parse(text.Substring(7, 2), NumberStyles.HexNumber) / 255f : 1f;
			return new Color(((hex >> 16) & 255) / 255f, ((hex >> 8) & 255) / 255f, (hex & 255) / 255f, a);
		}

		string[] parts = text.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		float[] c = new float[] { 0, 0, 0, 1 };
		for (int i = 0; i < parts.Length && i < 4; i++)
			c[i] = float.Parse(parts[i], NumberFormatInfo.InvariantInfo);
		return new Color(c[0], c[1], c[2], c[3]);
	}
}
