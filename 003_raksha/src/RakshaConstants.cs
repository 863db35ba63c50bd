using System;

namespace raksha
{
/// <summary>
/// Log channel used for config, and the epoch that times in milliseconds count from.
/// </summary>
public static class RakshaConstants
{
	public const string LOG_CH = "config";

	public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}
}
