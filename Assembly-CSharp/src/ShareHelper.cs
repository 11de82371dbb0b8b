using System;
using UnityEngine;

/// <summary>
/// Social api options.
/// </summary>
/// <remarks>These options are available depending on the minimum API</remarks>
public class ShareHelper
{
	/// <summary>
	/// Start a Share intent providing link.
	/// </summary>
	/// <param name="pTitle">Title shown at the top of our share intent.</param>
	/// <param name="pTextBody">Text body our Social API user would like to share.</param>
	/// <param name="pLink">Link our Social API user would like to share.</param>
	/// <remarks>API minimum: All</remarks>
	public static void StartShareIntent(string pTitle, string pTextBody, string pLink = "")
	{
		// An empty subject means the share carries no email subject.
		StartShareIntentWithSubject(pTitle, pTextBody, string.Empty, pLink);
	}

	/// <summary>
	/// Start a Share intent providing link.
	/// </summary>
	/// <param name="pTitle">Title shown at the top of our share intent</param>
	/// <param name="pTextBody">Text body our Social API user would like to share.</param>
	/// <param name="pLink">Link our Social API user would like to share.</param>
	/// <param name="pSubject">Email subject, parameter only used when sharing with Email.</param>
	/// <remarks>API minimum: All</remarks>
	public static void StartShareIntentWithSubject(string pTitle, string pTextBody, string pSubject, string pLink = "")
	{
		SocialGateBridge.StartShareIntent(pTitle, pTextBody, pSubject, pLink);
	}

	/// <summary>
	/// Start a Share intent providing an image.
	/// </summary>
	/// <param name="pTitle">Title shown at the top of our share intent.</param>
	/// <param name="pTextBody">Text body our Social API user would like to share.</param>
	/// <param name="pTexture">Texture our Social API user would like to share.</param>
	/// <param name="pSubject">Email subject.</param>
	/// <param name="pIsOverlayImageOnlyInFb">for Facebook share. If false, the image + the text on the share is shown on the FB page. If true, only image is shown.</param>
	/// <remarks>API minimum: All</remarks>
	public static void StartShareIntentWithSubject(string pTitle, string pTextBody, string pSubject, Texture2D pTexture, string pIsOverlayImageOnlyInFb = "")
	{
		// pTexture must be non-null and readable from script, because EncodeToPNG reads its pixels
		// on the CPU. Unlike SendMail and StartGooglePlusShare, this overload has no null check.
		var pBytes = pTexture.EncodeToPNG();
		// The bridge takes only strings, so the PNG is sent as Base64. That makes it about 4/3 the
		// size: 30,000 PNG bytes become 40,000 characters.
		var base64Str = Convert.ToBase64String(pBytes);
		// The Base64 picture goes where the other overload passes the link, and the Facebook flag
		// is passed on as a string.
		SocialGateBridge.StartShareIntent(pTitle, pTextBody, pSubject, base64Str, pIsOverlayImageOnlyInFb, false);
	}

	/// <summary>
	/// Start a Share intent providing an image.
	/// </summary>
	/// <param name="pTitle">Title shown at the top of our share intent.</param>
	/// <param name="pTextBody">Text body our Social API user would like to share.</param>
	/// <param name="pTexture">Texture our Social API user would like to share.</param>
	/// <param name="pIsOverlayImageOnlyInFb">for Facebook share. If false, the image + the text on the share is shown on the FB page. If true, only image is shown.</param>
	/// <remarks>API minimum: All</remarks>
	public static void StartShareIntent(string pTitle, string pTextBody, Texture2D pTexture, string pIsOverlayImageOnlyInFb = "")
	{
		// This shares the picture without an email subject.
		StartShareIntentWithSubject(pTitle, pTextBody, string.Empty, pTexture, pIsOverlayImageOnlyInFb);
	}

	/// <summary>
	/// Opens a pre-populated intent to create an email message.
	/// </summary>
	/// <param name="pRecipient">Email recipient.</param>
	/// <param name="pSubject">Email subject.</param>
	/// <param name="pBody">Email body.</param>
	/// <param name="pChooserTitle">The title of the chooser dialog.</param>
	/// <remarks>API minimum: All</remarks>
	public static void SendMail(string pRecipient, string pSubject, string pBody, string pChooserTitle, Texture2D pTexture = null)
	{
		// With no texture, the plain mail call is used instead of sending an empty attachment.
		if (pTexture != null)
		{
			var pBytes = pTexture.EncodeToPNG();
			var base64Str = Convert.ToBase64String(pBytes);
			SocialGateBridge.SendMailWithImage(pRecipient, pSubject, pBody, pChooserTitle, base64Str, false);
		}
		else
		{
			SocialGateBridge.SendMail(pRecipient, pSubject, pBody, pChooserTitle);
		}
	}

	/// <summary>
	/// Starts the share intent for Google Plus.
	/// </summary>
	/// <param name="pTextBody">Text body.</param>
	/// <param name="pTexture">Texture.</param>
	/// <remarks>API minimum: API 14+</remarks>
	public static void StartGooglePlusShare(string pTextBody, Texture2D pTexture = null)
	{
		// An empty string tells the bridge there is no picture, so a null texture is never
		// encoded.
		SocialGateBridge.StartGooglePlusShareIntent(pTextBody, pTexture == null ? string.Empty : Convert.ToBase64String(pTexture.EncodeToPNG()));
	}
}
