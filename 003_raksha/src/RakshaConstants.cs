using System;

namespace raksha
{
/// <summary>
/// The epoch that times in milliseconds count from.
/// </summary>
public static class RakshaConstants
{
	public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}
}
