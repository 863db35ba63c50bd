/// <summary>
/// Defines error codes shared by both Unity and other clients.
/// All are positive, Unity-only codes are negative.
/// </summary>
public static class SharedErrorCodes {
    /// <summary>
    /// Negative, marking it Unity-only per the rule above.
    /// </summary>
    public const int UNITY_ERROR = -1;
    public const int BASE_64_CONVERSION = 20000;
    public const int LOGGING_ERROR = 20001;
    public const int RAND_ERROR = 20002;
    public const int SIGNAL = 20003;
}

/// <summary>
/// Defines error codes from Unity which could be sent to the backend.
/// Needed so that if we add new Unity-only error codes, we know which ones to subtract in order to match the backend codes.
/// </summary>
public static class UnityErrorCodes {
    public const int NotCritical = 21001;
    public const int LightmapCanister = 21002;
}
