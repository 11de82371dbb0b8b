/*
 * Holds an entry's display fields and lazily fetches its texture from IconUrl, keeping whatever
 * the loader's OnLoad callback returns as Icon.
 */
using UnityEngine;

public class IconEntry
{
    public string Name;

    public string Label;

    public string IconUrl;

    public string Tooltip;

    public long Timestamp;

    private Texture2D iconTexture;

    public Texture2D Icon
    {
        get
        {
            return iconTexture;
        }
    }
    
    public void LoadIcon()
    {
        // Icon stays null until the callback fires, so each call made before then starts another
        // loader.
        if (Icon != null)
        {
			return;
        }
        
        WWWTextureLoader wWWTextureLoader = WWWTextureLoader.Create();
        wWWTextureLoader.OnLoad += OnTextureLoaded;
        wWWTextureLoader.LoadTexture(IconUrl);
	}

	private void OnTextureLoaded(Texture2D texture)
	{
		iconTexture = texture;
	}
}
