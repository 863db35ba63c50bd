/// <summary>
/// Gives the section name for each analytics area. Every field is "attributes", the same section
/// that the OrcaAnalyticParams attribute keys put before their colon.
/// </summary>
public static class OrcaAnalyticSections
{
	public static readonly string Player = "attributes";
	public static readonly string Application = "attributes";
	public static readonly string Race = "attributes";
	public static readonly string Economy = "attributes";
	public static readonly string IAP = "attributes";
	public static readonly string Tutorial = "attributes";
	public static readonly string Video = "attributes";
	public static readonly string UserProps = "attributes";
}
