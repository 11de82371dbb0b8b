/*
 * Keeps bundles in a dictionary keyed by path, '#' and version, so path "a" at version 3 is stored
 * as "a#3". The download coroutine saves the request's error text (empty when there is none) and
 * stores an entry only when that text is empty. getAssetBundle returns null for an unknown key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The project's asset-bundle downloader used by XF_ResourceManager (missing from the sources).
public class AssetBundleDownloader
{
    private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
    private string lastError = string.Empty;

    public AssetBundle getAssetBundle(string path, int version)
    {
        AssetBundle bundle;
        bundles.TryGetValue(path + "#" + version, out bundle);
        return bundle;
    }

    public IEnumerator downloadAssetBundle(string path, int version)
    {
        WWW www = new WWW(path);
        yield return www;
        lastError = www.error ?? string.Empty;
        if (lastError.Length == 0)
            bundles[path + "#" + version] = new AssetBundle();
    }

    public string GetLastError()
    {
        return lastError;
    }
}
