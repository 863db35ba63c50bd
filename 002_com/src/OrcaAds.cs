/*
 * Wraps Unity Ads video playback. Show calls App.Instance.ViewingVideoAd at the start of every
 * attempt, and each path through Show or its result callback ends with FinishedViewingVideoAd. The
 * static Finished event is raised, through OnFinished, only when the ad plays to the end.
 */
using System;
using UnityEngine.Advertisements;
using UnityEngine;

public static class OrcaAds
{
    public static event Action Finished;

    public static void Show()
    {
        App.Instance.ViewingVideoAd();
        if (IsInitialized())
        {
            ShowOptions showOptions = new ShowOptions();

            // Skipped or failed results only call FinishedViewingVideoAd, so Finished subscribers
            // are not notified.
            showOptions.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    OnFinished();
                }
                else
                {
                    App.Instance.FinishedViewingVideoAd();
                }
            };

            Advertisement.Show(null, showOptions);
        }
        else
        {
            // The not-initialized path still calls FinishedViewingVideoAd, which pairs it with the
            // ViewingVideoAd call above.
            GenericDialog.Show("Error", "Advertisements not available right now");
            App.Instance.FinishedViewingVideoAd();
        }
    }

    public static void OnFinished()
    {
        App.Instance.FinishedViewingVideoAd();
        if (Finished != null)
        {
            Finished();
        }
    }

    public static bool IsInitialized()
    {
        return Advertisement.isInitialized;
    }

    public static bool IsAdAvailble()
    {
        return Advertisement.IsReady();
    }
}
