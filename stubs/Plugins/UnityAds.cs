// Stand-in for Unity Ads (namespace UnityEngine.Advertisements) and its sample helper script UnityAdsHelper:
// showing an ad reports a finished view.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}

public static class UnityAdsHelper
{
    public static int Shown;
    public static bool ShowAd(string zoneId, System.Action<UnityEngine.Advertisements.ShowResult> handleFinishCallback)
    {
        Shown++;
        if (handleFinishCallback != null) handleFinishCallback(UnityEngine.Advertisements.ShowResult.Finished);
        return true;
    }
    public static bool ShowAd(string zoneId, bool rewarded) => ShowAd(zoneId, null);
}
