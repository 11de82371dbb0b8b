/*
 * Points the shared ad controller at this object's interstitial unit when the scene loads,
 * initializing the controller if needed, then starts an interstitial on Start.
 */
using UnityEngine;

public class AdInterstitialTrigger : MonoBehaviour
{
    public string AdUnitId;

    void Awake()
    {
        if (MonoSingleton<AndroidAdMobController>.LegacyInstance.IsInited)
        {
            // Switches the unit only when it differs from the current one.
            if (!MonoSingleton<AndroidAdMobController>.LegacyInstance.InterstisialUnitId.Equals(AdUnitId))
                MonoSingleton<AndroidAdMobController>.LegacyInstance.SetInterstisialsUnitID(AdUnitId);
        }
        else
        {
            MonoSingleton<AndroidAdMobController>.LegacyInstance.Init(AdUnitId);
        }
    }

    void Start()
    {
        // Awake has already set the unit, so this starts an ad on that unit.
        ShowBanner();
    }

    public void ShowBanner()
    {
        MonoSingleton<AndroidAdMobController>.LegacyInstance.StartInterstitialAd();
    }

    public string LevelObjectKey
    {
        get
        {
            // Scene "Level1" and object "Ad" give "Level1_Ad".
            return Application.loadedLevelName + "_" + gameObject.name;
        }
    }
}
