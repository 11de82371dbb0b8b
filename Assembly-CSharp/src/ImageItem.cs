/*
 * Wraps a status record whose image arrives as base64 text, decoding it once at construction into
 * a texture exposed through two getters.
 */
using System;
using UnityEngine;

public class ImageItem : StatusRecord
{
    private Texture2D mImage = null;
    private string mUrl = string.Empty;
    public ImageItem(string a, string b, string c) : base("0", a)
    {
        // An empty string skips decoding and leaves the texture null, so both icon getters return
        // null.
        if (b.Length > 0)
        {
            byte[] value = System.Convert.FromBase64String(b);
            mImage = new Texture2D(1, 1, TextureFormat.DXT5, false);
            mImage.LoadImage(value);
        }
        mUrl = c;
    }

    [Obsolete("image is deprecated, please use Image instead.")]
    public Texture2D LegacyIcon
    {
        get { return mImage; }
    }

    public Texture2D Icon
    {
        get { return mImage; }
    }

    public string Caption
    {
        get { return mUrl; }
    }
}
