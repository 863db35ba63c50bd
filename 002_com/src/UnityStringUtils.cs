using UnityEngine;

/// <summary>
/// Unity values read from strings.
/// </summary>
public static class UnityStringUtils
{
	/// <summary>
	/// A colour of the config, as the game reads its notification colours.
	/// </summary>
	public static Color GetColorFromHexString(this string hex)
	{
		return OrcaNotifications.GetColor32FromHexString(hex);
	}
}
