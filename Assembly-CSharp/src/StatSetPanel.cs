/*
 * Drives a stat-set panel that reads and writes the shared GameContext.Options fields
 * StatSetIndex, SetLink and Notified. Tab clicks and the link toggle pass the same checks, update
 * those options, recolor the tabs through UpdateSetInfo, recompute stats through ItemInventory and
 * fire dispatcher events so other views refresh. Choosing a tab also sends the new index to the
 * server. The close button and the Escape key share one path: if the character detail panel is
 * open, only that panel closes; otherwise this panel leaves. OnEnable and OnDisable add and remove
 * the listener for the detail-close event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class StatSetPanel : UiPanel
{
    public GameObject ContentRoot;

    public UISprite[] SetTabGraphics;
    public UILabel[] SetTabLabels;

    public UISprite LinkTab;
    public UISprite LinkTabLabel;

    /// <summary>
    /// Static, so every instance shares it; OnEnable sets it to true each time a panel is enabled.
    /// </summary>
    public static bool IsEventBound = true;

    /// <summary>
    /// Toggles the character detail panel. Stats are recomputed before it is shown so it displays
    /// current values; PostProcess gets true on hide and false on show.
    /// </summary>
    public void OnClickCharacterDetailBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);

        if (IsShow("CharacterDetailPanel"))
        {
            Hide("CharacterDetailPanel");
            PostProcess(true);
        }
        else
        {
            ItemInventory.Instance.UpdateStat();
            Show("CharacterDetailPanel", 1, null, null);
            PostProcess(false);
        }
    }

    private void PostProcess(bool a)
    {

    }

    /// <summary>
    /// Runs when the detail panel is closed from elsewhere and does the same post-step as the hide
    /// branch above.
    /// </summary>
    private void OnNotifyCharacterDetailClose()
    {
        PostProcess(true);
    }

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);
        // Redistribution is reset on every close, even when only the detail panel is being
        // dismissed.
        StatManager.Instance.ResetRedistribution();

        // A first close only dismisses the detail panel and restores ContentRoot; a second close
        // leaves this panel.
        if (IsShow("CharacterDetailPanel"))
        {
            Hide("CharacterDetailPanel");
            ContentRoot.SetActive(true);
            return;
        }

        Back();
        this.Hide();

        ItemInventory.Instance.UpdateStat();
        // PadPanel is reopened only in lobby mode.
        if (GameContext.ClientHandler.IsLobbyMode())
        {
            Show("PadPanel");
        }
    }

    void OnEnable()
    {
        // Paired with the RemoveListener in OnDisable, so the callback is meant to be registered
        // only while the panel is active.
        EventDispatcher.Instance.AddListener("EVENT_NotifyCharacterDetailClose", new VoidCallback(OnNotifyCharacterDetailClose));

        IsEventBound = true;
        UpdateState();
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCharacterDetailClose", new VoidCallback(OnNotifyCharacterDetailClose));
    }

    public void OnClickSetLinkBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);

        // Both this toggle and tab selection are refused unless HasPendingGift is set and the
        // client is in lobby mode.
        if (!GameContext.Options.HasPendingGift)
        {
            MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
            return;
        }

        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        GameContext.Options.SetLink = !GameContext.Options.SetLink;
        GameContext.Options.Notified = true;

        // Colors are refreshed right after the flip, before SetSetLink runs.
        UpdateSetInfo();

        // Only when the link has just been turned on and SetSetLink returns true are stats
        // recomputed and events fired; turning it off does neither.
        if (GameContext.Options.SetLink && GameContext.PanelHandler.SetSetLink(GameContext.Options.StatSetIndex))
        {
            ItemInventory.Instance.UpdateStat();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
        }
    }

    void Update()
    {
        // Escape takes the same path as the close button, so the first press only closes the
        // detail panel if it is open.
        if (IsEscape())
        {
            OnClickCloseBtn();
        }
    }

    /// <summary>
    /// The tab at StatSetIndex is green; for example, an index of 2 makes the third tab green, and
    /// every other tab gets a white graphic and a gray label.
    /// </summary>
    void UpdateSetInfo()
    {
        for (int i = 0; i < SetTabGraphics.Length; ++i)
        {
            if (i == GameContext.Options.StatSetIndex)
            {
                SetTabGraphics[i].color = Color.green;
                SetTabLabels[i].color = Color.green;
            }
            else
            {
                SetTabGraphics[i].color = Color.white;
                SetTabLabels[i].color = Color.gray;
            }
        }

        if (GameContext.Options.SetLink)
        {
            LinkTab.color = Color.green;
            LinkTabLabel.color = Color.green;
        }
        else
        {
            LinkTab.color = Color.white;
            LinkTabLabel.color = Color.gray;
        }
    }
    private void UpdateState()
    {
        UpdateSetInfo();
    }

    public void OnClickStatSet(GameObject statSet)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0);

        if (!GameContext.Options.HasPendingGift)
        {
            MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
            return;
        }

        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        int nSetTab = GetSetTabIndex(statSet.name);

        // Clicking the tab that is already selected does nothing beyond the click sound.
        if (nSetTab == GameContext.Options.StatSetIndex)
        {
            return;
        }

        // A name GetSetTabIndex does not know yields -1, shows an error and leaves the index
        // unchanged.
        if (0 <= nSetTab)
        {
            GameContext.Options.StatSetIndex = nSetTab;
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        // Sent only after StatSetIndex holds the new index, so the server receives the chosen
        // tab.
        MessageDef.Send_Msg_C_SetStatSet msg = new MessageDef.Send_Msg_C_SetStatSet();
        msg.stat_set = GameContext.Options.StatSetIndex;
        GameContext.LoginNetwork.Send(msg);

        // Stats are recomputed in every branch; the equip-state event fires only when the link is
        // on and SetSetLink succeeds, otherwise the characteristic event fires.
        if (GameContext.Options.SetLink)
        {
            if (GameContext.PanelHandler.SetSetLink(GameContext.Options.StatSetIndex))
            {
                ItemInventory.Instance.UpdateStat();
                EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
            }
            else
            {
                ItemInventory.Instance.UpdateStat();
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
            }
        }
        else
        {
            ItemInventory.Instance.UpdateStat();
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
        }

        // These two fire for every successful tab change, whether or not the link is on.
        EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyUpgradeMainStat");
        EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyUpgradeSpecialStat");

        UpdateState();
    }

    /// <summary>
    /// Matches the object name exactly: "Set1" to "Set6" map to 0 to 5, so "Set3" gives 2, while
    /// "set3" or "Set7" give -1.
    /// </summary>
    int GetSetTabIndex(string obj_name)
    {
        if (obj_name.CompareTo("Set1") == 0) return 0;
        if (obj_name.CompareTo("Set2") == 0) return 1;
        if (obj_name.CompareTo("Set3") == 0) return 2;
        if (obj_name.CompareTo("Set4") == 0) return 3;
        if (obj_name.CompareTo("Set5") == 0) return 4;
        if (obj_name.CompareTo("Set6") == 0) return 5;
        return -1;
    }
}
