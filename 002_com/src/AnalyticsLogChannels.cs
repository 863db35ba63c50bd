/// <summary>
/// Constant log-channel name strings for analytics output; member names and values differ, e.g.
/// AnalyticsKinesis holds "Kinesis".
/// </summary>
public static class AnalyticsLogChannels {
    public const string Analytics = "Analytics";
    public const string AnalyticsKinesis = "Kinesis";
    public const string AnalyticsSwrve = "Swrve";
    public const string AnalyticsAwsMobile = "AwsMobile";
    public const string AnalyticsUnitly = "AnalyticsUnity";
}
