/// <summary>
/// Plain data holder grouping a level number with unsigned skin and tint values.
/// </summary>
public class KartLevelInfo
{
	public int level;
	public uint skin;
	public uint tint;
}
