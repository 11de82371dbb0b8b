/*
 * Shows rewarded video ads in the "rewardedVideoZone" placement through UnityAdsHelper and passes
 * the result to a callback held in one shared static field, which each show call overwrites.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public static class RewardedAds
{
    static bool bSetuped = false;

    static System.Action<ShowResult> unityAdsFinishCallback = null;

    static bool bResultFail = false;

    static System.Action<ShowResult> unityAdsFinishCallbackRewarded = null;
    static System.Action<ShowResult> unityAdsFinishCallbackRewarded1 = null;

    public static void Init()
    {
        if (bSetuped)
        {
            return;
        }
        bSetuped = true;
    }

    public static void ShowAdForUnityAds(System.Action<ShowResult> a)
    {
        unityAdsFinishCallback = a;
        if (!UnityAdsHelper.ShowAd("rewardedVideoZone", OnUnityAdsResult))
        {
            // When the helper reports it could not show an ad, the caller still receives Finished
            // right away.
            unityAdsFinishCallback(ShowResult.Finished);
        }
    }

    public static bool ShowAd(System.Action<ShowResult> a,bool b=false)
    {
        unityAdsFinishCallback = a;
      
        if (UnityAdsHelper.ShowAd("rewardedVideoZone", OnUnityAdsResult))
        {
            return  true;
        }

        // Unlike ShowAdForUnityAds, a failed show invokes no callback and just returns false.
        return false;
    }

    public static bool ShowAd()
    {
       return UnityAdsHelper.ShowAd("rewardedVideoZone",true);
    }
    static void OnUnityAdsResult(ShowResult a)
    {
        // Reads the field when the result arrives, so the most recently set callback receives it.
        unityAdsFinishCallback(a);
    }

}
