/*
 * Requests package details through ContactService, then parses the pipe-separated text passed to
 * OnPackageInfoLoaded into the single shared CurrentPackageInfo and raises PackageInfoLoaded.
 */
using UnityEngine;

public class PackageInfoLoader : MonoSingleton<PackageInfoLoader>
{
    /// <summary>
    /// Each parse overwrites this same instance, so a listener that keeps it sees later loads.
    /// </summary>
    public AN_PackageInfo CurrentPackageInfo = new AN_PackageInfo();
    /// <summary>
    /// The empty default handler lets Invoke run with no subscribers.
    /// </summary>
    public static event System.Action<AN_PackageInfo> PackageInfoLoaded = delegate { };

    public void LoadPackageInfo()
    {
        ContactService.LoadPackageInfo();
    }

    private void OnPackageInfoLoaded(string source)
    {
        // The native text needs at least six '|' fields; fewer throws IndexOutOfRangeException
        // and listeners are never told.
        string[] result = source.Split('|');
        CurrentPackageInfo.versionName = result[0];
        CurrentPackageInfo.versionCode = result[1];
        CurrentPackageInfo.packageName = result[2];
        // A non-numeric fourth field throws FormatException here.
        CurrentPackageInfo.lastUpdateTime = System.Convert.ToInt64(result[3]);
        CurrentPackageInfo.sharedUserId = result[4];
        CurrentPackageInfo.sharedUserLabel =result[5];
        PackageInfoLoaded.Invoke(CurrentPackageInfo);
    }

}
