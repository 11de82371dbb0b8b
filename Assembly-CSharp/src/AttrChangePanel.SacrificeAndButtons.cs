public partial class AttrChangePanel : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Six attribute entries, each reset to tier 0 and amount 0 in Awake, which OnClickApplyBtn
    /// passes to ItemInventory.ChangeAttr for the selected item.
    /// </summary>
    private ItemInventory.AttrEntry[] AttrChangeEntries = new ItemInventory.AttrEntry[6];
    private ItemInventory.Item PendingItem = new ItemInventory.Item();
    /// <summary>
    /// Thirty AttributeSlot views are created once in Awake and reused, and each one reports clicks
    /// through OnClickTargetAttr.
    /// </summary>
    private System.Collections.Generic.List<AttributeSlot> ItemViews = new System.Collections.Generic.List<AttributeSlot>();
    /// <summary>
    /// While this is empty, opening the tip list repositions the grid and scrolls it back to its
    /// start.
    /// </summary>
    private System.Collections.Generic.List<int> selectedIndices = new System.Collections.Generic.List<int>();
    private ProtectedInt GoldCost = new ProtectedInt(0);
    private ProtectedInt GemCost = new ProtectedInt(0);
    private ProtectedInt HerbCost = new ProtectedInt(0);
    private AttrChangePanel.PanelSubState CurrentSubState = AttrChangePanel.PanelSubState.None;
    /// <summary>
    /// Removing the result listener and clearing both item references means a re-enabled panel
    /// starts with nothing chosen.
    /// </summary>
    private void OnDisable() {
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyChangeAttrResult", new VoidCallback(OnNotifyChangeAttrResult));
        SelectedItem = null;
        SacrificeItem = null;
    }
    /// <summary>
    /// Toggles the sacrifice choice and returns true when the selection changed (chosen, swapped,
    /// or cleared by picking the same item again), or false when a guard rejects the item.
    /// </summary>
    public bool SetSacrificeItem(ItemInventory.Item a) {
        if (IsTestItem(true)) {
            return false;
        }
        // Outside lobby mode, only items with IsStackable2 set can be sacrificed, and any other
        // item shows a center message instead.
        if (!GameContext.ClientHandler.IsLobbyMode() && !a.IsStackable2) {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CANT_INGAME");
            return false;
        }
        if (CurrentState == AttrChangePanel.PanelState.Applying || CurrentState == AttrChangePanel.PanelState.Applying || CurrentState == AttrChangePanel.PanelState.Applying) {
            return false;
        }
        if (BusyPanel.gameObject.activeSelf) {
            return false;
        }
        // An open gold panel is reset first, so the new sacrifice does not mix with that panel's
        // state.
        if (GoldPanel.gameObject.activeSelf) {
            ResetState();
        }
        // Picking the current sacrifice again unmarks it and leaves no sacrifice chosen.
        if (a == SacrificeItem) {
            a.IsMarked = false;
            SacrificeItem = null;
            UpdateState();
            return true;
        }
        // When swapping, the previous item is unmarked and an item-check event is fired with the
        // new item before that item is marked.
        if (SacrificeItem != null) {
            SacrificeItem.IsMarked = false;
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateItemCheck", a);
        }
        a.IsMarked = true;
        SacrificeItem = a;
        UpdateState();
        return true;
    }
    private void Awake() {
        for (int a = 0; a < AttrChangeEntries.Length; a++) {
            AttrChangeEntries[a] = new ItemInventory.AttrEntry();
            AttrChangeEntries[a].Tier = 0;
            AttrChangeEntries[a].Amount = 0f;
        }
        // Loads the prefab once and instantiates 30 copies under ItemGrid. Setting
        // transform.parent keeps the world transform, so localScale is forced back to one.
        UnityEngine.GameObject b = ResourceLoader.Instance.Load<UnityEngine.GameObject>("Prefabs/TipAttrItem", false);
        UnityEngine.GameObject c = null;
        for (int e = 0; e < 30; e++) {
            c = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(b);
            c.transform.parent = ItemGrid.transform;
            c.transform.localScale = UnityEngine.Vector3.one;
            c.GetComponent<AttributeSlot>().Init(new ValueCallback<int>(OnClickTargetAttr));
            ItemViews.Add(c.GetComponent<AttributeSlot>());
        }
        // The scroll list stays hidden until OnClickTipBtn opens it.
        ItemScroll.gameObject.SetActive(false);
    }
    public void OnClickCancelBtn() {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Cancel acts only in the Result state and otherwise just plays the click sound.
        if (CurrentState != AttrChangePanel.PanelState.Result) {
            return;
        }
        ResetState();
    }
    public void OnClickTipBtn() {
        if (SelectedItem == null) {
            return;
        }
        // Toggles the list, but fills its text and contents only when it becomes visible. Nothing
        // happens while no item is selected.
        ListRoot.SetActive(!ListRoot.activeSelf);
        if (ListRoot.activeSelf) {
            TipLabel.text = GameContext.GetLocalizeString("#GUIDE_CHANGEATTR");
            ItemScroll.gameObject.SetActive(true);
            UpdateTip();
            if (selectedIndices.Count == 0) {
                ItemGrid.Reposition();
                ItemScroll.ResetPosition();
            }
        }
    }
    public void OnClickCloseBtn() {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (CurrentState == AttrChangePanel.PanelState.Applying || CurrentState == AttrChangePanel.PanelState.Applying || CurrentState == AttrChangePanel.PanelState.Applying) {
            return;
        }
        // Before hiding, the inventory's sacrifice state is reset and its stats are recomputed,
        // and then the close event is fired.
        ItemInventory.Instance.ResetSacrificeItem();
        ItemInventory.Instance.UpdateStat();
        base.gameObject.SetActive(false);
        EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCloseChangeAttrPanel");
    }
    public void OnClickApplyBtn() {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (CurrentState != AttrChangePanel.PanelState.Result) {
            return;
        }
        // The change message and the local ChangeAttr run only while BusyPanel is active, but
        // ResetState follows in every Result case. The message carries the current gem, coin and
        // herb counts, a sacrifice id of 0 and the selected item's Key.
        if (BusyPanel.gameObject.activeSelf) {
            MessageDef.Send_Msg_C_ChangeAttr a = new MessageDef.Send_Msg_C_ChangeAttr();
            a.type = 3;
            a.gem = GameContext.Options.GemBalance;
            a.gold = GameContext.Options.CoinCount;
            a.herb = GameContext.Options.HerbCount;
            a.sacrifice_item_id = 0L;
            a.change_item_id = SelectedItem.Key;
            a.change_item_attr = new byte[1];
            GameContext.LoginNetwork.Send(a);
            // The local inventory is updated with AttrChangeEntries right after the send, in the
            // same call.
            ItemInventory.Instance.ChangeAttr(SelectedItem, AttrChangeEntries);
        }
        ResetState();
    }
    public void OnClickHerbBtn() {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The herb path stops on a test item or when IsAbleToChange fails, and both checks are
        // called with true.
        if (IsTestItem(true)) {
            return;
        }
        if (!IsAbleToChange(true)) {
            return;
        }
        // If HasChanged is set, the change goes straight to _OnClickHerbBtn. Otherwise a yes/no
        // popup asks first, and OnAskHerbResult handles the answer.
        if (HasChanged) {
            _OnClickHerbBtn();
        } else {
            MessagePopup.SimpleYesNoMsg("#MSG_CHANGEATTRBYGOLD", new MessagePopup.ChoiceCallback(OnAskHerbResult));
        }
    }
}
