/*
 * Fits each camera in Camera.allCameras into a centered 16:9 area once in Awake, then fills the
 * leftover side or top and bottom strips with two cameras made from a prefab through CacheManager.
 * An exactly 16:9 screen is left unchanged.
 */
using UnityEngine;

public class AspectRatioAdjuster : MonoBehaviour 
{
	float idealRatio =16f;
	float ratioHeight = 9f;

	void Awake () 
	{
		
		UpdateResolution ();
	}

	void UpdateResolution()
	{
		Camera[] cams = Camera.allCameras;

		// Screen size in units of the target ratio; the larger quotient shows which axis has
		// surplus.
		float currentRatio = (float)Screen.width / (float)idealRatio;
		float currentRatioHeight = (float)Screen.height / (float)ratioHeight;

		if ( currentRatio > currentRatioHeight)
		{
			// Width fraction per side bar; e.g. 2400x900 gives 150 and 100, so (50*0.5)/150 = 1/6.
			float percent=(currentRatio-currentRatioHeight)*0.5f;
			percent/=currentRatio;
			foreach (Camera cam in cams)
			{
				// Squeezes each viewport into the middle 1-2*percent of width, keeping its
				// relative x and width.
				cam.rect=new Rect(((float)Screen.width*percent)/(float)Screen.width+cam.rect.x*(1f-2*percent),cam.rect.y,cam.rect.width*(1f-2*percent),cam.rect.height);
			}
			GameObject obj1 =  CacheManager.Instance.InstantiateByNoCache("Prefabs/BlinkCameraNoImage", null);
			// The two bars cover the left and right percent of the screen.
			obj1.GetComponent<Camera>().rect=new Rect(0,0,((float)Screen.width*percent)/(float)Screen.width,1);
			GameObject obj2 =  CacheManager.Instance.InstantiateByNoCache("Prefabs/BlinkCameraNoImage", null);
			obj2.GetComponent<Camera>().rect=new Rect(((float)Screen.width-((float)Screen.width*percent))/(float)Screen.width,0,((float)Screen.width*percent)/(float)Screen.width,1);
		}
		else if( currentRatio < currentRatioHeight)
		{
			// Same scheme for taller screens, with bars at top and bottom.
			float percent=(currentRatioHeight-currentRatio)*0.5f;
			percent/=currentRatioHeight;
			foreach (Camera cam in cams)
			{
				cam.rect=new Rect(cam.rect.x,((float)Screen.height*percent)/(float)Screen.height+cam.rect.y*(1f-2*percent),cam.rect.width,cam.rect.height*(1f-2*percent));
			}
			
			GameObject obj1 =  CacheManager.Instance.InstantiateByNoCache("Prefabs/BlinkCameraNoImage", null);
			obj1.GetComponent<Camera>().rect=new Rect(0,0,1,((float)Screen.height*percent)/(float)Screen.height);
			GameObject obj2 =  CacheManager.Instance.InstantiateByNoCache("Prefabs/BlinkCameraNoImage", null);
			obj2.GetComponent<Camera>().rect=new Rect(0,((float)Screen.height-((float)Screen.height*percent))/(float)Screen.height,1,((float)Screen.height*percent)/(float)Screen.height);
		}

	
		
	}
}
