/*
 * Relays a click on this object to its chat panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChannelClickRelay : MonoBehaviour
{

	/// <summary>
	/// Hidden in the Inspector, so code must assign it before clicks.
	/// </summary>
	[HideInInspector]
	public ChatPanel Controller;

	void OnClick()
	{

		Controller.OnClickChannel(gameObject);

	}

}
