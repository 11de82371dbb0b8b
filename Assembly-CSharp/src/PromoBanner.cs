/*
 * Each time the object is enabled, one of two promoted games is picked at random and its sprite
 * and localized text are shown; a click then opens that game's store page. All three lookups
 * switch on the same stored index, so the sprite, text and link always match.
 */
using UnityEngine;

public class PromoBanner : MonoBehaviour
{
    public UISprite Display;
    public UILabel InfoText;
    private int gameIndex;

    private void OnEnable()
    {
        // The integer overload of Random.Range excludes its upper bound, so the index is only ever
        // 1 or 2.
        this.gameIndex = Random.Range(1, 3);
        this.Display.spriteName = this.GetIconName();
        this.InfoText.text = this.GetDesc();
    }

    public void OnClickUrl()
    {
        // The click sound is played before the store page is opened.
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);
        Application.OpenURL(this.GetUrl());
    }

    private string GetDesc()
    {
        switch (this.gameIndex)
        {
            case 1:
                // Case 1 adds a second localized line and a coupon code, coloured green by the
                // [00ff00]…[-] label markup.
                return GameContext.GetLocalizeString("#DEVELOPERS_GAME") + "\n" + GameContext.GetLocalizeString("#DEVELOPERS_COUPON") + " : [00ff00]Clash Of Icons[-]";
            case 2:
                return GameContext.GetLocalizeString("#DEVELOPERS_GAME");
            default:
                return string.Empty;
        }
    }

    private string GetIconName()
    {
        switch (this.gameIndex)
        {
            case 1:
                return "icon_everyrun";
            case 2:
                return "icon_goldduck";
            default:
                return string.Empty;
        }
    }

    private string GetUrl()
    {
        switch (this.gameIndex)
        {
            case 1:
                return "https://play.google.com/store/apps/details?id=com.caldano.everyrun";
            case 2:
                return "https://play.google.com/store/apps/details?id=com.BrivoLia.GoldDuckBattle";
            default:
                return string.Empty;
        }
    }
}
