using System.Globalization;
using UnityEngine;

public static class ColorConverter
{
	/// <summary>
	/// Reads "RRGGBB" or "RRGGBBAA" in hex, with or without a leading '#'. An empty string is
	/// white, which leaves a tinted material as it is.
	/// </summary>
	public static Color StringToColor(string hex)
	{
		if (string.IsNullOrEmpty(hex))
		{
			return Color.white;
		}
		hex = hex.TrimStart('#');
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color32(byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber), byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber), byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber), a);
	}
}
