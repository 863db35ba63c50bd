/*
 * A/B test states and audiences, with zero as NA so that an unset field reads NA.
 */
namespace com.torvinex.cms.model
{
    public enum ABTestState
    {
        NA = 0,
        ABTestDraft = 1,
        ABTestRunning = 2,
        ABTestArchived = 3,
        ABTestLaunching = 4
    }

    public enum ABTestTarget
    {
        NA = 0,
        ABTestNewUsers = 1,
        ABTestAllUsers = 2
    }
}
