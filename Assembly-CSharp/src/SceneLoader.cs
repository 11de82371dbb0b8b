/*
 * Shows a localized message with a region-specific font, then after one second loads the Game
 * scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Security.Cryptography;

using UnityEngine.Networking;
using UnityEngine.Advertisements;

public class SceneLoader : MonoBehaviour 
{
	public UILabel Labels;

	void OnEnable()
	{
		Labels.key = GameContext.GetLocalizeString("#MSG_DONTDELETEGAME");

		// Only the _06_China SdVersion gets SourceHanSansJP; every other version uses
		// NanumBarunGothic.
		if(GameContext.Options.SdVersion == SdVersion._06_China)
			Labels.font = ResourceLoader.Instance.Load<Font>("Fonts/SourceHanSansJP-Bold", true);
		else
		 	Labels.font = ResourceLoader.Instance.Load<Font>("Fonts/NanumBarunGothicBold", true);
	}

	IEnumerator CoLoadScene()
	{
		yield return new WaitForSeconds(1.0f);

		AsyncOperation loadingAsync = SceneManager.LoadSceneAsync("Game");
		
		// Checks isDone every half second until the scene load finishes.
		while(loadingAsync.isDone == false)
		{
			yield return new WaitForSeconds(0.5f);
		}
	}

	// Use this for initialization
	void Start () 
	{
		// The coroutine is started by its string name, so renaming CoLoadScene breaks this call
		// without a compile error.
		StartCoroutine("CoLoadScene");
	}

	
}
