/// <summary>
/// Holds the log channel name "config" for raksha code.
/// </summary>
public static class RakshaConsts
{
	public const string LOG_CH = "config";
}
