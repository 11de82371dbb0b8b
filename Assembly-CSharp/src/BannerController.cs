using UnityEngine;
using System.Collections.Generic;

public class BannerController : MonoBehaviour
{

    // AD UNIT ID 1
    public string BannerUnitId;
    public GADBannerSize BannerSize = GADBannerSize.Banner;
    public TextAnchor BannerAnchor = TextAnchor.LowerCenter;

    /// <summary>
    /// Static, so banners outlive the object and scene that created them; no entry is ever removed
    /// here.
    /// </summary>
    private static Dictionary<string, GoogleMobileAdBanner> banners;

    public static Dictionary<string, GoogleMobileAdBanner> BannerMap
    {
        get
        {
            if (banners == null)
            {
                banners = new Dictionary<string, GoogleMobileAdBanner>();
            }
            return banners;
        }
    }

    public string BannerKey
    {
        get{
            // Two objects with the same name in the same scene get the same key, so they share one
            // banner.
            return Application.loadedLevelName + "_" + this.gameObject.name;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Awake runs before Start, so the unit ID is set before ShowBanner creates a banner.
        if (MonoSingleton<AndroidAdMobController>.LegacyInstance.IsInited)
        {
            if (!MonoSingleton<AndroidAdMobController>.LegacyInstance.BannersUunitId.Equals(BannerUnitId))
            {
                MonoSingleton<AndroidAdMobController>.LegacyInstance.SetBannersUnitID(BannerUnitId);
            }
        }
        else
        {
            MonoSingleton<AndroidAdMobController>.LegacyInstance.Init(BannerUnitId);
        }
    }

    void Start()
    {
        ShowBanner();
    }

    void OnDestroy()
    {
        HideBanner();
    }

    // ad banner 1
    public void ShowBanner()
	{
        GoogleMobileAdBanner adBanner;

        // nếu đã tạo ad truớc đó, không tạo lại nữa mà gọi Show lại
        if (BannerMap.ContainsKey (BannerKey))
		{
			adBanner = BannerMap [BannerKey];
		}
		// nếu chưa tạo thì tạo mới ad
		// New
		else 
		{
			adBanner = MonoSingleton<AndroidAdMobController>.LegacyInstance.CreateAdBanner (BannerAnchor, BannerSize);
			BannerMap.Add (BannerKey, adBanner);

		}

        // nếu ad đã được load
        if(adBanner.IsReady && !adBanner.IsShowing)
            adBanner.Show();
        else if(!adBanner.IsReady)
            adBanner.ShowOnLoad = true;
    }

    public void HideBanner()
	{
		// nếu ad đã được Show trước đó thì Ẩn nó đi
		if (BannerMap.ContainsKey (BannerKey))
		{
			// The entry stays in the map after hiding, so a later ShowBanner with this key reuses
			// it.
			GoogleMobileAdBanner adBanner = BannerMap [BannerKey];
			if(adBanner.IsReady)
            {
				if(adBanner.IsShowing)
                {
					adBanner.Hide();
				}
			}
			// chưa load mã set flag set cho nó ẩn khi load xong
			else
			{
				adBanner.AutoRefresh = false;
				adBanner.ShowOnLoad = false;
			}
		}
    }

}
