using UnityEngine;

/// <summary>
/// Unity values read from strings.
/// </summary>
public static class UnityStringUtils
{
	/// <summary>
	/// "RRGGBB" or "RRGGBBAA", with or without a leading '#'; white when the text is not a colour.
	/// </summary>
	public static Color GetColorFromHexString(this string hex)
	{
		hex = (hex ?? string.Empty).TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value))
		{
			return Color.white;
		}
		if (hex.Length == 6)
		{
			value = (value << 8) | 0xff;
		}
		return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
	}
}
