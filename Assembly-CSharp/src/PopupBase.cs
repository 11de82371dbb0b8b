/*
 * Shows a game-over dialog that either offers a revive (by a rewarded ad or for 50 gems) or only
 * offers a return to the lobby, depending on the state given to OnParam. When auto-play is running
 * mid-round in hunt, ice dungeon or boss mode, OnParam schedules CoAfterStart, which after a delay
 * records the run, restarts the matching auto-play mode and hides the dialog. Each button handler
 * stops that coroutine first, so a manual choice cancels the automatic restart. When the restart
 * is not scheduled, the screen may sleep while the dialog is shown; closing it forbids sleep
 * again.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

public class PopupBase : UiPanel
{
    public enum PopupState
    {
        StateOne = 1,
        StateTwo = 2,
        // The first revive offers the free (ad) choice too; later ones are paid only.
        Free = StateOne,
        Paid = StateTwo
    }

    public UILabel MessageLabel;
    public UILabel StatusLabel;
    public UIGrid PanelGrid;
	public GameObject PrimaryButton;
	public GameObject SecondaryButton;
	public GameObject ExtraButton;
	public UILabel TitleLabel;

    /// <summary>
    /// Started only by name in OnParam, so the string-based StopCoroutine calls can cancel it; the
    /// delay is 10 seconds for the revive state and 5 otherwise.
    /// </summary>
    IEnumerator CoAfterStart(float delay = 1)
    {
        yield return new WaitForSeconds(delay);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AddHuntResultInfo(GameContext.ClientHandler.RunStats, false);
        }
        if (GameContext.ClientHandler.IsHuntMode())
        {
            AutoPlayManager.Instance.PlayHuntByAuto();
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            AutoPlayManager.Instance.PlayIceDungeonByAuto();
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            AutoPlayManager.Instance.PlayBossByAuto();
        }
        Hide();
    }

    public override void Awake()
    {
        base.Awake();
        // Shows the gem price of a revive, the same 50 that OnClickGemBtn checks and deducts.
        StatusLabel.text = 50.ToString("#,0");
    }

    /// <summary>
    /// Escape acts exactly like the lobby button, including stopping auto-play.
    /// </summary>
    void Update()
    {
        if (IsEscape())
        {
            OnClickOutBtn();
        }
    }

    void OnEnable()
    {
    }

    public override void OnParam(object a, object b, object c)
    {
        // The first argument must be a boxed PopupState; the other two are ignored.
        PopupState eA = (PopupState)a;
        float delay = 0f;
        SoundManager.Instance.PlaySND("GameOver", 0f);

        if (eA == PopupState.StateOne)
        {
            TitleLabel.text = GameContext.GetLocalizeString("#TITLE_REVIVE");
            MessageLabel.text = GameContext.GetLocalizeString("#MSG_ASK_REVIVE");
            PrimaryButton.SetActive(true);
            SecondaryButton.SetActive(true);
            delay = 10f;
        }
        else
        {
            TitleLabel.text = GameContext.GetLocalizeString("#MSG_TITLE");
            MessageLabel.text = GameContext.GetLocalizeString("#MSG_RETRY");
            PrimaryButton.SetActive(true);
            SecondaryButton.SetActive(false);
            delay = 5f;
        }
        // Re-lays out the grid after the buttons' visibility has changed.
        PanelGrid.Reposition();

        if (AutoPlayManager.Instance.isRunning && AutoPlayManager.Instance.isRoundComplete == false)
        {
            if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsBossMode())
            {
                StopCoroutine("CoAfterStart");
                StartCoroutine("CoAfterStart", delay);
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    void OnDisable()
    {
        // Undoes the SystemSetting applied in OnParam each time the popup closes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void OnClickOutBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);
        StopCoroutine("CoAfterStart");

        AutoPlayManager.Instance.Stop(true);

        EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
        Hide();
    }

    public void OnClickADBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);
        StopCoroutine("CoAfterStart");

        RewardedAds.ShowAd(OnAdResult, false);
    }

    void OnAdResult(ShowResult result)
    {
        // A skipped or failed ad does nothing, and the popup stays open; the auto-play coroutine
        // was already stopped, so the player must choose again.
        if (result == ShowResult.Finished)
        {
			MessageDef.Send_Msg_C_Revive msg = new MessageDef.Send_Msg_C_Revive ();
			// Type 2 marks an ad revive and type 1 a gem revive; both send the current gem
			// balance.
			msg.type = 2;
			msg.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send (msg);

            GameContext.ClientHandler.RevivePlayer(1.5f);
            Hide();
        }
    }

    public void OnClickGemBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);
        StopCoroutine("CoAfterStart");

        if (GameContext.Options.GemBalance < 50)
        {

            // Below 50 gems, a message is shown and the popup stays open with no revive.
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
            return;

        }
        else
        {
            MessageDef.Send_Msg_C_Revive msg = new MessageDef.Send_Msg_C_Revive();
            msg.type = 1;
            msg.gem = GameContext.Options.GemBalance;
            GameContext.LoginNetwork.Send(msg);

            // The balance was sent before this deduction; with 120 gems the message carries 120,
            // and the local balance becomes 70.
            GameContext.Options.GemBalance = GameContext.Options.GemBalance - 50;

            GameContext.ClientHandler.RevivePlayer(1.5f);
            Hide();
        }
    }
}
