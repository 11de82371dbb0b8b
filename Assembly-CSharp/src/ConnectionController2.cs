/*
 * Drives the startup connection screen: on enable it subscribes to login-progress,
 * server-selection and language events, then either plays a story slideshow or goes straight to
 * the title. Story pages advance through OnFinishedStory, whose storyIndex picks the image,
 * localized text and tween timings, and passing the last page hands off to Skip, which starts the
 * title coroutine. Pressing play, once isReady is set and the shared ConnectionController is at
 * step 0, either opens the server list or runs OnSelectedServer. OnSelectedServer points the login
 * and chat hosts at the chosen server, reconciles the stored player and game ids, and starts the
 * version-check gate. Update keeps an elapsed-time readout on the status label and turns Escape
 * into a quit prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ConnectionController2 : UiPanel
{
    public UITexture TitleView;
    public UILabel StatusLabel;
    public UITexture StoryImage;
    public UILabel StoryLabel;
    public GameObject SkipPanel;
    public GameObject ServerInfoRoot;
    public UILabel ServerLabel;
    public GameObject ServerListRoot;
    public UILabel LanguageLabel;
    private bool quitRequested;
    /// <summary>
    /// While true, OnFinishedStory returns at once and the story does not advance.
    /// </summary>
    private bool isStoryLocked;
    private bool isLoading;
    private int storyIndex;
    private bool isConnecting;
    /// <summary>
    /// Set in Update once isConnecting is true and isLoading is false; it gates both the play
    /// button and the server-list button.
    /// </summary>
    private bool isReady;
    /// <summary>
    /// Zero keeps the status timer in Update switched off; otherwise it holds the last refresh
    /// time, and timerStart is the point the shown elapsed seconds count from.
    /// </summary>
    private float lastTimerUpdate;
    private float timerStart;
    private bool hasEnabled;

    private void OnDisable()
    {
        // These delegates wrap the same methods as the ones added in OnEnable, so each
        // subscription made there has a matching removal here.
        EventDispatcher.Instance.RemoveListener("EVENT_LoginProgressMsg", new ValueCallback<object>(OnLoginProgressMsg));
        EventDispatcher.Instance.RemoveListener("EVENT_SelectedServer", new VoidCallback(OnSelectedServer));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));

        // Also stops any running story or title coroutine, so the next OnEnable starts the
        // sequence over.
        StopAllCoroutines();
    }

    private void OnSelectedServer()
    {
        UpdateLbl();

        // Both hosts come from the same Detail prefix of the selected server and must be set
        // before LoadGate starts at the end of this method.
        GameConstants.LoginHost = GameContext.SelectedServer.Detail + ".servers.example";
        GameConstants.ChatHost = GameContext.SelectedServer.Detail + ".servers.example";

        PlayerProfile account = null;

        // Korean servers keep a separate remembered id in KorPlayerId; other servers just use
        // whichever account GetAccountAtCurrentServer returns.
        if (GameContext.IsKorServer())
        {
            // No Korean id yet: an existing PlayerId is adopted as the Korean id if it still maps
            // to an account. If PlayerId is 0 or less, nothing is changed and the ids stay as they
            // are.
            if (GameContext.Options.KorPlayerId == 0)
            {
                if (0 < GameContext.Options.PlayerId)
                {
                    account = GameContext.Options.GetAccount(GameContext.Options.PlayerId);
                    if (account != null)
                    {
                        GameContext.Options.KorPlayerId = GameContext.Options.PlayerId;
                    }
                    else
                    {
                        // Clearing both ids means the login that follows has no stored account to
                        // reuse.
                        GameContext.Options.PlayerId = 0;
                        GameContext.Options.GameId = 0;
                    }
                }
            }
            else
            {
                account = GameContext.Options.GetAccount(GameContext.Options.KorPlayerId);
                if (account == null)
                {
                    // Falls back to the current server's account when the remembered Korean id no
                    // longer resolves.
                    account = GameContext.Options.GetAccountAtCurrentServer();
                }

                if (account != null)
                {
                    GameContext.Options.PlayerId = account.PlayerId;
                    GameContext.Options.GameId = account.GameId;

                    // Re-stored so the Korean id follows whichever account was finally chosen,
                    // including the fallback.
                    GameContext.Options.KorPlayerId = account.PlayerId;
                }
                else
                {
                    GameContext.Options.PlayerId = 0;
                    GameContext.Options.GameId = 0;
                }
            }
        }
        else
        {
            account = GameContext.Options.GetAccountAtCurrentServer();
            if (account != null)
            {
                GameContext.Options.PlayerId = account.PlayerId;
                GameContext.Options.GameId = account.GameId;
            }
            else
            {
                GameContext.Options.PlayerId = 0;
                GameContext.Options.GameId = 0;
            }
        }

        // Runs only after the hosts and ids above are settled, since the gate coroutine goes on
        // from them.
        StartCoroutine(LoadGate());
    }

    private IEnumerator CoConnect()
    {
        ConnectRoutine routine = new ConnectRoutine();
        routine.Owner = this;
        return routine;
    }

    private IEnumerator CoSaveGame()
    {
        return new LoadPanelsRoutine();
    }

    private void OnError(int id)
    {
        Application.Quit();
    }

    private void Skip(float delay)
    {
        // Hides every story element first so nothing of the slideshow stays on screen behind the
        // title.
        SkipPanel.SetActive(false);
        StoryImage.gameObject.SetActive(false);
        StoryLabel.gameObject.SetActive(false);

        SoundManager.Instance.PlayBGM("BGM_Title");
        // Started by name so the delay can be passed as the single argument.
        StartCoroutine("CoStartTitle", delay);
    }

    private void UpdateLbl()
    {
        if (GameContext.SelectedServer != null)
        {
            ServerLabel.text = GameContext.GetLocalizeString("#CONNECT_SERVER") + " : " + GameContext.SelectedServer.Label;

            ServerInfoRoot.SetActive(true);
            ServerLabel.gameObject.SetActive(true);
        }
        else
        {
            ServerInfoRoot.SetActive(false);
            ServerLabel.gameObject.SetActive(false);
        }

        // Refreshed on every call, so a language change also updates the server caption above.
        LanguageLabel.text = GameContext.GetLocalizeString("#OPTIONPANEL_LANGUAGE") + " : " + GameInfo.Language;
    }

    public void OnClickSkipBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);
        Skip(0.1f);
    }

    public void OnFinishedStory()
    {
        if (isStoryLocked)
            return;

        // storyIndex counts shown pages. With 7 it shows page 7 using 9-second tweens; with 8 it
        // shows the last page; a call with 8 raises it to 9, which passes the check and ends the
        // story after a 1-second delay.
        storyIndex += 1;
        if (8 < storyIndex)
        {
            Skip(1f);
            return;
        }

        if (storyIndex == 7)
        {
            StoryImage.GetComponent<TweenColor>().delay = 0f;
            StoryImage.GetComponent<TweenColor>().duration = 9f;
            StoryImage.GetComponent<TweenColor>().from = Color.black;
            StoryLabel.GetComponent<TweenScale>().delay = 0;
            StoryLabel.GetComponent<TweenScale>().duration = 9;
        }
        else if (storyIndex == 8)
        {
            // The last page hides the skip button and starts the title music early, so Skip later
            // restarts the same track.
            SkipPanel.SetActive(false);

            SoundManager.Instance.PlayBGM("BGM_Title");

            StoryImage.GetComponent<TweenColor>().delay = 1f;
            StoryImage.GetComponent<TweenColor>().duration = 6f;
            // This page fades in from transparent white after one second, instead of from black
            // like the others.
            StoryImage.GetComponent<TweenColor>().from = new Color(1f, 1f, 1f, 0f);
            StoryLabel.GetComponent<TweenScale>().delay = 2;
            StoryLabel.GetComponent<TweenScale>().duration = 5;
        }
        else
        {
            SkipPanel.SetActive(true);

            StoryImage.GetComponent<TweenColor>().delay = 0f;
            StoryImage.GetComponent<TweenColor>().duration = 5f;
            StoryImage.GetComponent<TweenColor>().from = Color.black;

            StoryLabel.GetComponent<TweenScale>().delay = 0;
            StoryLabel.GetComponent<TweenScale>().duration = 5;
        }

        StoryImage.gameObject.SetActive(true);
        StoryLabel.gameObject.SetActive(true);

        // Image and text key follow the index, e.g. page 3 loads "Sprites/Story3" and "#STORY3".
        StoryImage.mainTexture = ResourceLoader.Instance.Load<Texture>("Sprites/Story" + storyIndex, false);

        // Kept so OnNotifyUpdateLanguage can re-localize the current page.
        storyKey = "#STORY" + storyIndex;
        StoryLabel.text = GameContext.GetLocalizeString(storyKey);
        // Each tween is rewound before it plays, so reused components start from their new
        // from-values and delays.
        StoryImage.GetComponent<TweenColor>().ResetToBeginning();
        StoryImage.GetComponent<TweenColor>().PlayForward();
        StoryLabel.GetComponent<TweenScale>().ResetToBeginning();
        StoryLabel.GetComponent<TweenScale>().PlayForward();
    }

    private void SetLanguage()
    {
        GameContext.SetDefaultLanguage();
    }

    private void OnResultAskUpdateNewVersion(int id)
    {
        // Only choice 0 opens the store page, but the app quits for any choice.
        if (id == 0)
        {
            Application.OpenURL("market://details?id=com.example.unknownhero");
        }

        Application.Quit();
    }

    public override void Awake()
    {
        base.Awake();
        // Runs before OnEnable and Start, which read SkipStory and LowQuality from these options.
        GameContext.Options.Load();
        GameContext.Options.LoadLastInfo();
        MonetizationManager.Instance.Init();
        GameDataTables.Instance.Load();
    }

    private void OnAskDisconnect(int id)
    {
        // Choices 0 and 1 both return to the logo scene; any other choice quits.
        if (id == 0 || id == 1)
        {
            GameContext.LoadLogoScene();
        }
        else
        {
            Application.Quit();
        }
    }

    private void OnResetMsgResult(int id)
    {
        if (id == 1)
        {
            // Guards against a second Quit call if the popup reports choice 1 again.
            if (quitRequested)
                return;

            quitRequested = true;
            Application.Quit();
        }
    }

    private void Update()
    {
        if (isReady == false && isLoading == false && isConnecting)
        {
            isReady = true;
        }

        // Escape is ignored while a loading or message panel is open, so it cannot stack a second
        // popup.
        if (Input.GetKeyUp(KeyCode.Escape) && !UiPanel.IsShow("LoadingPanel") && !UiPanel.IsShow("MsgPanel"))
        {
            AskQuit();
        }

        if (lastTimerUpdate != 0f && Time.time - lastTimerUpdate >= 0.5f)
        {
            lastTimerUpdate = Time.time;
            // Refreshed at most every half second; the "(#0)" format rounds elapsed seconds, e.g.
            // 12.7 shows as "(13)" after the progress message.
            StatusLabel.text = loginMessage + (Time.time - timerStart).ToString("(#0)");
        }
    }

    public void OnClickServerList()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);

        // Ignored until loading is ready and the connection controller is back at step 0.
        if (isReady && ConnectionController.Instance.CurrentStep == 0)
        {
            UiPanel.Show("ServerListPanel");
        }
    }

    private void AskQuit()
    {
        MessagePopup.MsgData param = new MessagePopup.MsgData();
        param.Text = GameContext.GetLocalizeString("#ASK_QUIT");
        param.YesText = GameContext.GetLocalizeString("#YES");
        param.NoText = GameContext.GetLocalizeString("#NO");
        // OnResetMsgResult quits only on choice 1; other choices just close the popup.
        param.Callback = new MessagePopup.ChoiceCallback(OnResetMsgResult);

        UiPanel.Show("MsgPanel", param, null, null);
    }

    private void AskUpdateNewVersion()
    {
        MessagePopup.MsgData param = new MessagePopup.MsgData();
        param.Text = GameContext.GetLocalizeString("#ASK_UPDATE_NEWVERSION");
        // With a single OK button, the callback's quit path runs whenever the popup is dismissed.
        param.ButtonModeValue = MessagePopup.ButtonMode.OkOnly;
        param.Callback += OnResultAskUpdateNewVersion;

        UiPanel.Show("MsgPanel", param, null, null);
    }

    private void Start()
    {
        SetLanguage();

        UpdateLbl();

        if (GameContext.Options.LowQuality)
        {
            // Low-quality mode caps at 30 fps; otherwise 48.
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 48;
        }

        ServerListRoot.SetActive(true);

        // Emptied before LoadServerList runs, so entries from an earlier run are not kept
        // alongside the new ones.
        GameContext.ServerList.Clear();

        StartCoroutine(LoadServerList());
    }

    private string loginMessage = string.Empty;
    private string currentStatusKey = string.Empty;
    private string storyKey = string.Empty;

    private IEnumerator LoadGate()
    {
        // The gate consists only of the version check.
        return CheckVersion();
    }

    private void OnLoginProgressMsg(object a_data)
    {
        // The payload must be a localization key string; the localized text is what Update's timer
        // shows.
        string msg = (string)a_data;
        loginMessage = GameContext.GetLocalizeString(msg);
    }

    private void OnMaintenance(int id)
    {
        // Opens the community page and then quits whatever the choice was.
        Application.OpenURL("http://community.example/unknownhero");
        Application.Quit();
    }

    private void OnNotifyUpdateLanguage()
    {
        // Re-localizes the stored keys, so an empty key set by the play button is looked up again
        // rather than left blank.
        StatusLabel.text = GameContext.GetLocalizeString(currentStatusKey);
        StoryLabel.text = GameContext.GetLocalizeString(storyKey);

        UpdateLbl();
    }

    private void FadeInTitle()
    {
        TitleView.gameObject.SetActive(true);
        // The status label appears with the title only while a connection is under way.
        if (isConnecting == true)
        {
            StatusLabel.gameObject.SetActive(true);
        }
        else
        {
            StatusLabel.gameObject.SetActive(false);
        }

        TitleView.GetComponent<TweenScale>().ResetToBeginning();
        TitleView.GetComponent<TweenScale>().PlayForward();
    }

    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_LoginProgressMsg", new ValueCallback<object>(OnLoginProgressMsg));
        EventDispatcher.Instance.AddListener("EVENT_SelectedServer", new VoidCallback(OnSelectedServer));
        EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));

        hasEnabled = false;

        // SkipStory comes from the options loaded in Awake; when set, the title appears after a
        // 0.1-second delay.
        if (GameContext.Options.SkipStory == true)
        {
            Skip(0.1f);
        }
        else
        {
            SoundManager.Instance.PlayBGM("BGM_Story");
            StartCoroutine("CoStory", 0f);
        }

        UpdateLbl();
    }

    public void OnClickLanguageBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);
        UiPanel.Show("LanguagePanel");
    }

    private IEnumerator CoStartTitle(float delay)
    {
        PanelSequenceIterator routine = new PanelSequenceIterator();
        routine.DelaySeconds = delay;
        routine.Owner = this;
        return routine;
    }

    private IEnumerator CoStory(float delay)
    {
        StoryRoutine routine = new StoryRoutine();
        routine.DelaySeconds = delay;
        routine.Owner = this;
        return routine;
    }

    public void OnClickPlayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);

        // Same readiness gate as the server-list button, so a second press during a connection
        // does nothing.
        if (isReady && ConnectionController.Instance.CurrentStep == 0)
        {
            GameContext.IsServerSelectionOpen = true;
            // Saving SkipStory here makes the next OnEnable skip the story and go straight to the
            // title.
            GameContext.Options.SkipStory = true;
            GameContext.Options.Save();

            currentStatusKey = string.Empty;
            StatusLabel.text = string.Empty;

            // The pulsing tween is switched off and alpha pinned to 1 so later status text stays
            // fully visible.
            StatusLabel.GetComponent<TweenScale>().enabled = false;
            StatusLabel.alpha = 1f;

            // With no server chosen the list panel opens; otherwise OnSelectedServer runs directly
            // with the current selection.
            if (GameContext.SelectedServer == null)
            {
                UiPanel.Show("ServerListPanel");
            }
            else
            {
                OnSelectedServer();
            }
        }
    }
}
