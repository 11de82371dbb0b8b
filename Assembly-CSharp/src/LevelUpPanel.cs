/*
 * Shows a level-up popup. OnParam sets the level text, its colour and the frame art. Enabling the
 * panel plays its tween and starts a coroutine that blocks closing for four seconds. If the
 * auto-close flag is set, the coroutine then closes the panel itself.
 */
using System.Collections;
using UnityEngine;

public class LevelUpPanel : UiPanel
{
    public UIPlayTween playTween;

    public UISprite topFrame;

    public UISprite bottomFrame;

    public UILabel levelLabel;

    private bool autoClose;

    private bool isPlaying;

    public override void OnParam(object param1, object param2, object param3)
    {
        // param1 must be a boxed int and param2 a boxed bool, or these casts throw.
        int theLevel = (int)param1;
        this.autoClose = (bool)param2;
        // The format groups thousands, so 12000 shows as "12,000" under a comma-separator culture.
        levelLabel.Value = theLevel.ToString("#,0");
        levelLabel.Color = GameDataTables.Instance.GetPlayerLevelColor(theLevel);
        topFrame.spriteName = GameDataTables.Instance.GetPlayerLevelFrameName(theLevel);
        bottomFrame.spriteName = topFrame.spriteName;
        // Levels below 550 use 256-pixel frames, and 550 and above use 512.
        if (theLevel < 550)
        {
            topFrame.Width = 256;
            topFrame.Height = 256;
            bottomFrame.Width = 256;
            bottomFrame.Height = 256;
        }
        else
        {
            topFrame.Width = 512;
            topFrame.Height = 512;
            bottomFrame.Width = 512;
            bottomFrame.Height = 512;
        }
    }

    private void OnEnable()
    {
        playTween.gameObject.SetActive(true);
        playTween.resetOnPlay = true;
        playTween.Play(true);
        base.StartCoroutine("CoRelease");
    }

    public void OnClickCloseBtn()
    {
        // Clicks are ignored during the four-second window that CoRelease holds.
        if (this.isPlaying)
        {
            return;
        }
        base.Hide();
    }

    private IEnumerator CoRelease()
    {
        SoundManager.Instance.PlaySND("LevelUp", 0f);
        this.isPlaying = true;
        yield return new WaitForSeconds(4f);
        this.isPlaying = false;
        if (this.autoClose)
        {
            this.OnClickCloseBtn();
        }
    }

    public LevelUpPanel()
    {
    }
}
