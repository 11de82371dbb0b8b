/*
 * Wraps Unity's PlayerPrefs to save, read and delete int, float and string values by key, and
 * wraps Resources.Load for typed asset lookups. Callers reach one shared component through
 * Instance, which finds or creates it on first use.
 */
using UnityEngine;

public class ResourceLoader : XF_ResourceManager
{
    private static ResourceLoader instance;

    private float value;

    public void LoadAssetBundle(AssetBundleProgress bundleType)
    {
    }

    public void SaveFloat(string key, float val)
    {
        PlayerPrefs.SetFloat(key, val);
    }

    public float Value
    {
        get
        {
            return this.value;
        }
    }

    public static ResourceLoader Instance
    {
        get
        {
            // A scene search runs before creating a new object, so a component already placed in a
            // scene is reused rather than duplicated.
            if (ResourceLoader.instance == null)
            {
                ResourceLoader.instance = (Object.FindObjectOfType(typeof(ResourceLoader)) as ResourceLoader);
                if (ResourceLoader.instance == null)
                {
                    GameObject singleton = new GameObject("ResourceManager");
                    ResourceLoader.instance = singleton.AddComponent<ResourceLoader>();
                }
            }
            return ResourceLoader.instance;
        }
    }

    public void DelKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Returns null when nothing is found at the key or the found asset is not a T.
    /// </summary>
    public T Load_Info<T>(string key) where T : Object
    {
        return Resources.Load(key, typeof(T)) as T;
    }

    public float LoadFloat(string key)
    {
        // A stored 0 and an absent key both return 0, so callers cannot tell them apart.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetFloat(key);
        }
        return 0f;
    }

    public void SaveString(string key, string val)
    {
        PlayerPrefs.SetString(key, val);
    }

    public int LoadInt(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        return 0;
    }

    public string LoadString(string key)
    {
        // A missing key yields an empty string, the same as a stored empty string.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        return string.Empty;
    }

    public void SaveInt(string key, int val)
    {
        PlayerPrefs.SetInt(key, val);
    }

    public enum AssetBundleProgress { }

    public ResourceLoader()
    {
    }
}
