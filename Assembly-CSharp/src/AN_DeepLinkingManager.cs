/*
 * Relays a deep-link id to subscribers of the static OnDeepLinkReceived event, while
 * GetLaunchDeepLinkId only asks SocialGateBridge for the launch link.
 */
using System;
using UnityEngine;

public class AN_DeepLinkingManager : MonoBehaviour
{
	public static event Action<String> OnDeepLinkReceived;

	public static void GetLaunchDeepLinkId()
	{
		SocialGateBridge.GetLaunchDeepLinkId();
	}

	private void DeepLinkReceived(String linkId)
	{
		// Copying to a local keeps the null check and the call on the same delegate.
		Action<String> handler = AN_DeepLinkingManager.OnDeepLinkReceived;
		if (handler != null)
		{
			handler(linkId);
		}
	}
}
