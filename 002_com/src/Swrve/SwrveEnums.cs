/*
 * Enums for message button actions, the target app store, screen orientation, how an HTTP response
 * was judged as an error kind, and whether a response body is expected.
 */
namespace Swrve
{
    public enum SwrveActionType
    {
        Install,
        Dismiss,
        Custom,
    }

    public enum SwrveAppStore
    {
        AppleAppStore,
        GooglePlay,
        AmazonAppStore,
        SelectYourAppStore,
    }

    public enum SwrveOrientation
    {
        Portrait,
        Landscape,
        Both,
    }

    public enum WwwDeducedError
    {
        NoError,
        NetworkError,
        ApplicationErrorHeader,
        ApplicationErrorBody,
    }

    public enum WwwExpectedResponse
    {
        BodyExpected,
        NoBodyExpected,
    }
}
