// Stand-in for Unity Ads (UnityEngine.Advertisements) as an unpaid ad service answers: it is
// initialised but has no ad ready, and Show answers at once that the ad was skipped, so no reward
// is earned. Only a test sets Ready or Result to anything else.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>What Show answers.</summary>
        public static ShowResult Result = ShowResult.Skipped;

        public static bool isInitialized { get { return true; } }

        /// <summary>What IsReady answers.</summary>
        public static bool Ready;

        public static bool IsReady() { return Ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null) {
                showOptions.resultCallback(Result);
            }
        }
    }
}
