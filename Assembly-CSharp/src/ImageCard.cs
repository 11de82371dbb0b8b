/*
 * Holds a card's text and metadata fields and fetches its icon and banner images on demand. Each
 * Load method creates a WWWTextureLoader for the matching URL and stores the texture in its
 * property when OnLoad fires. Until that callback runs, the texture properties stay null.
 */
using UnityEngine;
using System.IO;

public class ImageCard
{
  public string Title;
  public string Subtitle;
  public string Description;
  public string IconUrl;
  public string BannerUrl;
  public Priority Source;
  public long Width;
  public long Height;
  public long Size;
  public byte[] Data;
  public long Timestamp;
  public long Length;

  public void LoadBanner()
  {
    // Once a banner texture is stored, later calls return without starting another load.
    if (BannerTexture != null)
    {
      return;
    }

    WWWTextureLoader loader = WWWTextureLoader.Create();
    loader.OnLoad +=
      delegate(Texture2D texture)
      {
        this.BannerTexture = texture;
      };
    loader.LoadTexture(this.BannerUrl);
  }

  public void LoadIcon()
  {
    if (IconTexture != null)
    {
      return;
    }

    WWWTextureLoader loader = WWWTextureLoader.Create();
    loader.OnLoad +=
      delegate(Texture2D texture)
      {
        this.IconTexture = texture;
      };
    loader.LoadTexture(this.IconUrl);
  }

  private Texture2D iconTexture;
  private Texture2D bannerTexture;
  public Texture2D IconTexture
  {
    get {
        return iconTexture;
      }
    private set
    {
      this.iconTexture = value;
    }
  }

  public Texture2D BannerTexture
  {
    get {
        return bannerTexture;
      }
    private set
    {
      this.bannerTexture = value;
    }
  }
}
