/// <summary>
/// What an analytics backend is given when the backend session is up. The backends of this build
/// need nothing from it.
/// </summary>
public class AnalyticsLoggerSettings
{
}
