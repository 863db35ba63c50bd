/// <summary>
/// Integer error codes for analytics failures, with a separate Kinesis code.
/// </summary>
public static class AnalyticsErrorCodes {
    public const int Error = 30;
    public const int KinesisError = 31;
}
