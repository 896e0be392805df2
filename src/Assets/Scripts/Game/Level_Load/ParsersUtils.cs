/*
 * Parses colour text of "r g b [a]" split on spaces or commas, with invariant-culture floats;
 * missing parts stay 0 with alpha 1, and parts past four are ignored.
 */
using System.Globalization;
using UnityEngine;

public static class ParsersUtils
{
	// "r g b [a]" with components from 0 to 1
	public static Color ParseColor(string text)
	{
		string[] parts = text.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		float[] c = new float[] { 0, 0, 0, 1 };
		for (int i = 0; i < parts.Length && i < 4; i++)
			c[i] = float.Parse(parts[i], NumberFormatInfo.InvariantInfo);
		return new Color(c[0], c[1], c[2], c[3]);
	}
}
