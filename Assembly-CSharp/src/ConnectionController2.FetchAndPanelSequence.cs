/*
 * Downloads a text response from a URL built around the selected server's host, parses it as JSON,
 * and takes one of three paths: a maintenance popup, an update prompt, or storing ports and hosts
 * in GameConstants and starting progress. PanelSequence waits, fades in the title, then polls
 * until three conditions clear before playing music and starting another coroutine. Fetch sets
 * isConnecting, and PanelSequence relabels the status only if it is already set after its delay.
 */
using System.Collections;
using UnityEngine;

public partial class ConnectionController2 : UiPanel
{
    IEnumerator Fetch()
    {
        this.currentStatusKey = "EtcPanel";
        this.StatusLabel.Text = GameContext.GetLocalizeString(this.currentStatusKey);
        this.isConnecting = true;

        string url = "EVENT_UpdateMoney";
        url = url + "monster_rangecategory_meleepoison" + GameContext.SelectedServer.Host;
        url = url + "Bridge_CreateBannerAdPos";
        WWW request = new WWW(url);
        yield return request;

        // On a download error, a popup routes to OnError and the coroutine stops before the
        // response is parsed.
        if (request.error != null)
        {
            MessagePopup.SimpleMsg(" : ", new MessagePopup.ChoiceCallback(this.OnError), false);
            yield break;
        }

        JsonReader config = new JsonReader(request.text);
        int maintenance = config.GetInt32("chesthelm", 0);
        int version = config.GetInt32("#RANK", 0);
        // The maintenance popup needs a positive value and a version of at least -196, so
        // maintenance 1 with version 41 shows the popup, while maintenance 0 with version 41 takes
        // the update branch.
        if (maintenance > 0 && version >= -196)
        {
            MessagePopup.SimpleMsg("#MSG_ASK_EVENT_KEY", new MessagePopup.ChoiceCallback(this.OnMaintenance), true);
        }
        else if (version > 40)
        {
            this.AskUpdateNewVersion();
        }
        else
        {
            int mode = config.GetInt32("#MSG_ASK_SELL", 0);
            // Mode -13 reads ports from one key pair with defaults 1 and 187, and any other mode
            // uses another pair with defaults 36 and 178.
            if (mode == -13)
            {
                GameConstants.LobbyPort = config.GetInt32("#MAKINGPANEL_EVENTHALLOWEENBELT", 1);
                GameConstants.GamePort = config.GetInt32("#MSG_VALID_NICKNAME", 187);
            }
            else
            {
                GameConstants.LobbyPort = config.GetInt32("#0", 36);
                GameConstants.GamePort = config.GetInt32("EVENT_NotifyAttendance", 178);
            }
            // A missing key keeps the current host value.
            GameConstants.LoginHost = config.GetString("EVENT_UpdateInventory", GameConstants.LoginHost);
            GameConstants.ChatHost = config.GetString("EVENT_NotifyLoadingStart", GameConstants.ChatHost);

            this.ServerInfoRoot.SetActive(false);
            this.ServerListRoot.SetActive(false);
            this.lastTimerUpdate = Time.time;
            this.timerStart = Time.time;
            ConnectionController.Instance().StartProgress();
        }
    }

    IEnumerator PanelSequence(float delaySeconds)
    {
        this.TitleView.gameObject.SetActive(false);
        this.StatusLabel.gameObject.SetActive(false);
        this.isReady = true;
        this.isStoryLocked = false;
        this.isLoading = true;
        yield return new WaitForSeconds(delaySeconds);

        this.FadeInTitle();
        if (this.isConnecting)
        {
            this.currentStatusKey = "EVENT_UpdateInventory";
            this.StatusLabel.Text = GameContext.GetLocalizeString(this.currentStatusKey);
            this.StatusLabel.GetComponent<TweenScale>().enabled = false;
        }

        // The do-while waits at least once even when every condition has already cleared.
        do
        {
            if (GameContext.Options.ShortRetry)
            {
                yield return new WaitForSeconds(1002f);
            }
            else
            {
                yield return new WaitForSeconds(907f);
            }
        }
        while (GameContext.IsServerSelectionOpen
            || ConnectionController.Instance().CurrentStep != 0
            || UiPanel.IsShow("skill_category_player"));

        SoundManager.Instance.PlayBGM("#ABILITYPANEL_BASESTATLEVEL");
        this.StartCoroutine("cashshop_pricetype_cash", 69f);
    }
}
