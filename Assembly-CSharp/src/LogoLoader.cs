/*
 * Downloads an image from LogoUrl at start, shows it on the attached UITexture (resized
 * pixel-perfect if enabled), and destroys that texture when this object is destroyed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UITexture))]
public class LogoLoader : MonoBehaviour
{
	public string LogoUrl = "http://www.sample-host.example/logo.png";
	public bool PixelPerfect = true;
	Texture2D mTex;
	
	IEnumerator Start ()
	{
		WWW www = new WWW(LogoUrl);
		yield return www;
		mTex = www.texture;
		
		if (mTex != null)
		{
			UITexture tex = GetComponent<UITexture>();
			tex.mainTexture = mTex;
			
			if (PixelPerfect)
				tex.MakePixelPerfect();
		}
		
		www.Dispose();
	}

	void OnDestroy ()
	{
		// Destroys the texture the download created.
		if (mTex != null) Destroy(mTex);
	}
}
