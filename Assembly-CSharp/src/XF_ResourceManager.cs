/*
 * Loads Unity assets from Resources with per-path caching, or from asset bundles supplied by a
 * downloader. Single loads and LoadAll results use separate caches that Reset empties, and bundle
 * loads bypass both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class XF_ResourceManager : MonoBehaviour {
	private AssetBundleDownloader mng = new AssetBundleDownloader();
	
	private Dictionary<string, Object> m_dicResources = new Dictionary<string, Object>();
	private Dictionary<string, Object[]> m_dicResourcesEx = new Dictionary<string, Object[]>();
	
	public XF_ResourceManager()
	{ 
	}
	
	public T Load<T>(string path, bool bCache = true) where T : Object
	{
		Object obj = null;
    	// The cache is keyed by path alone, so a path first cached as another type returns null
    	// when the cast to T fails.
    	if (!m_dicResources.TryGetValue(path, out obj))
    	{
	    	obj = Resources.Load (path, typeof(T));
        	// Missing assets are not cached, so a later call retries Resources.Load.
        	if ((null != obj) && (bCache))
	    	{
	        	m_dicResources.Add(path, obj);
	    	}
    	} 
	    return obj as T;
	}
	
	public T[] LoadAll<T>(string path) where T : Object
	{
		Object[] objs = null;
    	if (!m_dicResourcesEx.TryGetValue(path, out objs))
    	{
	    	objs = Resources.LoadAll<T>(path) as T[];
        	if (objs != null)
	    	{
	        	m_dicResourcesEx.Add(path, objs);
	    	}
    	} 
	    return objs as T[];
	}
	
	// 用asset bundle 加载 后面那个参数是要找的东西名称
	public T Load<T>(string path, int version, string file) where T : Object
	{
		AssetBundle assetBundle = mng.getAssetBundle(path, version);

		if (null != assetBundle)
			return assetBundle.LoadAsset(file) as T;

		return null;
	}
	
	public void Reset()
	{
		m_dicResources.Clear();
		m_dicResourcesEx.Clear();
	}
	
	//ab下载IEnumerator接口返回值类型
	protected IEnumerator DownloadAssetBundle(string path, int version)
	{
		yield return StartCoroutine( mng.downloadAssetBundle (path, version));
	}
	
	// 判断错误函数
	protected bool IsError()
	{
		// Any last error from the downloader other than an empty string counts as an error.
		return !(0 == mng.GetLastError().CompareTo(string.Empty));
	}
}
