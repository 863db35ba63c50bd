using System.Globalization;

/// <summary>
/// Number formatting for display: thousands separated by commas, and English ordinals.
/// </summary>
public static class StringUtils
{
	public static string AddCommasToInt(int value)
	{
		return value.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// With the given number of decimals: 1234.5f and 1 give "1,234.5".
	/// </summary>
	public static string AddCommasToFloat(float value, int decimals)
	{
		return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The number with its ordinal suffix: 1 gives "1st", 12 "12th", 23 "23rd".
	/// </summary>
	public static string AddOrdinalLoc(int number)
	{
		return number + GetOrdinalLoc(number);
	}

	/// <summary>
	/// The ordinal suffix alone: "st", "nd", "rd" or "th".
	/// </summary>
	public static string GetOrdinalLoc(this int number)
	{
		int lastTwo = number % 100;
		if (lastTwo >= 11 && lastTwo <= 13)
		{
			return "th";
		}
		switch (number % 10)
		{
			case 1: return "st";
			case 2: return "nd";
			case 3: return "rd";
			default: return "th";
		}
	}
}
