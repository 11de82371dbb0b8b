/*
 * Drives the main HUD, which shows counts for six currencies and two materials and switches
 * between two mode panels. It also shows a repository badge, plays its tweens forward while a
 * login is pending and back otherwise, and opens one of five side panels. OnEnable subscribes its
 * handlers to EventDispatcher events and resets to the first mode, and OnDisable removes the same
 * subscriptions. Money, repository and hide events rebuild the display from GameContext and
 * inventory state instead of from event data. The one exception is the repository-remain event,
 * which carries a count.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainHudPanel : UiPanel
{
    public UILabel PrimaryCurrencyText;
    public UILabel SecondaryCurrencyText;
    public UILabel TertiaryCurrencyText;
    public UILabel QuaternaryCurrencyText;
    public UILabel QuinaryCurrencyText;
    public UISprite RepositoryBadge;
    public GameObject ModePanelOne;
    public GameObject ModePanelTwo;
    public UILabel SenaryCurrencyText;
    public UILabel MaterialOneText;
    public UILabel MaterialTwoText;
    public TweenPosition[] TweenPlayers;
    /// <summary>
    /// Records whether the tweens were last played forward. It starts false, so OnHideUI animates
    /// only when this differs from GameContext.IsLoginPending.
    /// </summary>
    private bool isHidden;

    /// <summary>
    /// Values start at 1, so the enum's default zero is not a named mode, and the field initializer
    /// sets Primary.
    /// </summary>
    private enum PanelMode
    {
        Primary = 1,
        Secondary
    }

    private PanelMode currentMode = PanelMode.Primary;

    /// <summary>
    /// Shows exactly one of the two mode panels, then refreshes the currency labels and the
    /// repository badge so the newly visible panel is up to date.
    /// </summary>
    private void UpdateState()
    {
        if (currentMode == PanelMode.Primary)
        {
            ModePanelOne.SetActive(true);
            ModePanelTwo.SetActive(false);
        }
        else if (currentMode == PanelMode.Secondary)
        {
            ModePanelOne.SetActive(false);
            ModePanelTwo.SetActive(true);
        }

        OnUpdateMoney();
        OnNotifyRepository();
    }

    private void OnEnable()
    {
        // Each subscription here is matched by a RemoveListener in OnDisable with the same event
        // name and handler. EVENT_NotifyGameResult reuses OnUpdateMoney.
        EventDispatcher.Instance.AddListener("EVENT_UpdateMoney", new VoidCallback(OnUpdateMoney));
        EventDispatcher.Instance.AddListener("EVENT_NotifyRepository", new VoidCallback(OnNotifyRepository));
        EventDispatcher.Instance.AddListener("EVENT_NotifyRepositoryRemain", new ValueCallback<object>(OnNotifyRepositoryRemain));
        EventDispatcher.Instance.AddListener("EVENT_NotifyGameResult", new VoidCallback(OnUpdateMoney));
        EventDispatcher.Instance.AddListener("EVENT_HideUI", new VoidCallback(OnHideUI));

        // Every enable starts in Primary mode, whatever the mode was when the panel was last
        // disabled.
        currentMode = PanelMode.Primary;
        UpdateState();
        // Brings the tween state in line with the login flag in case the flag changed while the
        // panel was disabled.
        OnHideUI();
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateMoney", new VoidCallback(OnUpdateMoney));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyRepository", new VoidCallback(OnNotifyRepository));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyRepositoryRemain", new ValueCallback<object>(OnNotifyRepositoryRemain));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyGameResult", new VoidCallback(OnUpdateMoney));
        EventDispatcher.Instance.RemoveListener("EVENT_HideUI", new VoidCallback(OnHideUI));
    }

	public void OnClickMoneyBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Each click flips Primary to Secondary or back, and UpdateState then swaps the visible
        // panel.
        if (currentMode == PanelMode.Primary)
        {
            currentMode = PanelMode.Secondary;
        }
        else if (currentMode == PanelMode.Secondary)
        {
            currentMode = PanelMode.Primary;
        }

        UpdateState();
    }

	public void OnClickRepositoryBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The repository and the shop open only in lobby mode. Otherwise a message is shown and no
        // panel changes.
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // Each button shows its own panel and hides the other four, so only that one of these five
        // panels stays shown after the click.
        UiPanel.Hide("OptionPanel");
        UiPanel.Show("RepositoryPanel");
        UiPanel.Hide("ShopPanel");
        UiPanel.Hide("GuideBookPanel");
        UiPanel.Hide("RankPanel");
    }

	public void OnClickShopBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        UiPanel.Hide("OptionPanel");
        UiPanel.Hide("RepositoryPanel");
        UiPanel.Show("ShopPanel");
        UiPanel.Hide("GuideBookPanel");
        UiPanel.Hide("RankPanel");
    }

	/// <summary>
	/// The guide book, options and rank buttons have no lobby check and open in any mode.
	/// </summary>
	public void OnClickGuideBookBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        UiPanel.Hide("OptionPanel");
        UiPanel.Hide("RepositoryPanel");
        UiPanel.Hide("ShopPanel");
        UiPanel.Show("GuideBookPanel");
        UiPanel.Hide("RankPanel");
    }

	public void OnClickOptionBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        UiPanel.Show("OptionPanel");
        UiPanel.Hide("RepositoryPanel");
        UiPanel.Hide("ShopPanel");
        UiPanel.Hide("GuideBookPanel");
        UiPanel.Hide("RankPanel");
    }

	public void OnClickRankBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        UiPanel.Hide("OptionPanel");
        UiPanel.Hide("RepositoryPanel");
        UiPanel.Hide("ShopPanel");
        UiPanel.Hide("GuideBookPanel");
        UiPanel.Show("RankPanel");
    }

	private void OnHideUI()
    {
        // Acts only on a change. For example, with isHidden false and IsLoginPending true, every
        // tween plays forward and isHidden becomes true; a second call with the flag still true
        // returns here.
        if (isHidden == GameContext.IsLoginPending)
        {
            return;
        }

        isHidden = GameContext.IsLoginPending;
        for (int i = 0; i < TweenPlayers.Length; i++)
        {
            if (isHidden)
            {
                TweenPlayers[i].PlayForward();
            }
            else
            {
                TweenPlayers[i].PlayReverse();
            }
        }
    }

    private void OnNotifyRepository()
    {
        // The badge is shown when RepositoryPanel has any pending entries and hidden when that
        // collection is empty.
        if (0 < RepositoryPanel.PendingEntries.Count)
        {
            ((Component)RepositoryBadge).gameObject.SetActive(true);
        }
        else
        {
            ((Component)RepositoryBadge).gameObject.SetActive(false);
        }
    }

    private void OnNotifyRepositoryRemain(object a)
    {
        // Unboxing requires the payload to be a boxed int: any other type throws
        // InvalidCastException, and null throws NullReferenceException. Zero or a negative count
        // hides the badge.
        int num = (int)a;
        if (0 < num)
        {
            ((Component)RepositoryBadge).gameObject.SetActive(true);
        }
        else
        {
            ((Component)RepositoryBadge).gameObject.SetActive(false);
        }
    }

    private void OnUpdateMoney()
    {
        // The format "#,0" adds group separators and prints zero as "0". For example, 1234567
        // becomes "1,234,567" in a culture that groups with commas.
        PrimaryCurrencyText.text = GameContext.Options.CoinCount.ToString("#,0");
        SecondaryCurrencyText.text = GameContext.Options.GemBalance.ToString("#,0");
        TertiaryCurrencyText.text = GameContext.Options.KeyCount.ToString("#,0");
        QuaternaryCurrencyText.text = GameContext.Options.HerbCount.ToString("#,0");
        QuinaryCurrencyText.text = GameContext.Options.ShardCount.ToString("#,0");
        SenaryCurrencyText.text = GameContext.Options.LegendKeyCount.ToString("#,0");
        // The two material labels read inventory counts by fixed item ids instead of from
        // GameContext.Options.
        MaterialOneText.text = ItemInventory.Instance.GetMaterialCnt(900002).ToString("#,0");
        MaterialTwoText.text = ItemInventory.Instance.GetMaterialCnt(900009).ToString("#,0");
    }
}
