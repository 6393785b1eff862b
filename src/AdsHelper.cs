/*
 * Shows Unity Ads placements and decides when an ad is due. ShowInterstitial and ShowRewardedAd
 * only choose the placement name and pass everything to ShowAd. ShowAd shows the ad if the
 * placement is ready and sends the result to the caller's callback, or to a built-in logging
 * handler when none is given. If the placement is not ready, it calls the caller's no-ad callback
 * or logs a warning. IsItAdTime works only from a show count stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Prime31;
using System;

public static class AdsHelper
{
    private static Action<ShowResult> ShowResultHandler;
    public static bool HasRewardedVideo
    {
        get { return Advertisement.IsReady("rewardedVideo"); }
    }

    /// <summary>
    /// Every adTimePeriod-th value of the stored count counts as an ad turn.
    /// </summary>
    private static int adTimePeriod = 3;

    public static bool IsItAdTime()
    {
        int showedAdsNo = PlayerPrefs.GetInt("SHOWED_ADS", 0);
        // With a period of 3, counts 0, 3 and 6 return true and 1, 2 and 4 return false; a missing
        // key reads as 0, so it also returns true.
        if (showedAdsNo % adTimePeriod == 0)
        { 
            return true;
        }
        return false;
    }

    public static void ShowInterstitial(Action<ShowResult> ShowResultHandler = null, Action NoAdHandler = null)
    {
        ShowAd("video", ShowResultHandler, NoAdHandler);
    }

    public static void ShowRewardedAd(Action<ShowResult> ShowResultHandler = null, Action NoAdHandler = null)
    {
        ShowAd("rewardedVideo", ShowResultHandler, NoAdHandler);
    }

    public static void ShowAd(string placement, Action<ShowResult> ShowResultHandler = null, Action NoAdHandler = null)
    {
        // Check if an ad is available for this placement
        if (Advertisement.IsReady(placement))
        {
            // Without a caller callback the result goes to HandleShowResult, which only writes to
            // the log.
            var resultHandler = ShowResultHandler == null ? HandleShowResult : ShowResultHandler;

            // Define options (optional)
            var options = new ShowOptions
            {
                resultCallback = resultHandler
            };

            // Ask the ads manager to show it
            Advertisement.Show(placement, options);
        }
        else
        {
            // A caller's NoAdHandler replaces the warning, so supplying one silences it.
            if (NoAdHandler != null)
            {
                NoAdHandler();
            }
            else
            {
                Debug.LogWarning("Rewarded video is not available. Please check it before using by calling HasRewardedVideo method.");
            }
        }
    }

    private static void HandleShowResult(ShowResult result)
    {
        Debug.LogWarning("PLEASE PROVIDE HANDLER FOR ADS. THIS IS ONLY INTERNAL TEST HANDLER");
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
