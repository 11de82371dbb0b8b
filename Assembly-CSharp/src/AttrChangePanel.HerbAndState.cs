/*
 * Holds the herb-paid reroll, the cost and sacrifice display refresh, panel setup and the public
 * gold-button entry. SetInfo fills the item labels and then resets the panel. UpdateState
 * recomputes the three costs from the selected item's grade and held-slot count, and the click
 * handlers check those values. OnClickGoldBtn checks the sacrifice, then either asks for
 * confirmation or, after a first change, rerolls straight away.
 */
using UnityEngine;

public partial class AttrChangePanel : MonoBehaviour {
    /// <summary>
    /// Follows the gold path but refuses any sacrifice. It always sends type 4 with sacrifice id 0
    /// and deducts herbs instead of coins.
    /// </summary>
    private void _OnClickHerbBtn() {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (CurrentState != PanelState.Idle) {
            return;
        }
        if (GameContext.Options.HerbCount < HerbCost.Value || HerbCost.Value <= 0) {
            MessagePopup.SimpleMsg("#MSG_CHECK_HERB", true);
            return;
        }
        if (SacrificeItem != null) {
            MessagePopup.SimpleMsg("#MSG_NO_SACRIFICE", true);
            return;
        }
        if (CheckHold()) {
            MessagePopup.SimpleMsg("#MSG_SO_MANY_HOLD", true);
            return;
        }
        int holdCnt = 0;
        for (int i = 0; i < HoldSlots.Length; ++i) {
            if (HoldSlots[i].bHold) {
                AttrChangeEntries[i].Tier = SelectedItem.SubAttrs[i].Tier;
                AttrChangeEntries[i].Amount = SelectedItem.SubAttrs[i].Amount;
                ++holdCnt;
            } else {    
                AttrChangeEntries[i].Tier = 0;
                AttrChangeEntries[i].Amount = 0f;
            }
        }
        if (!ItemInventory.Instance.GetChangeAttrByHerb(SelectedItem, ref AttrChangeEntries)) {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }
        MessageDef.Send_Msg_C_ChangeAttr sendMsg = new MessageDef.Send_Msg_C_ChangeAttr();
        sendMsg.type = 4;
        sendMsg.grade = (int)SelectedItem.Grade;
        sendMsg.hold_cnt = holdCnt;
        sendMsg.gem = GameContext.Options.GemBalance;
        sendMsg.gold = GameContext.Options.CoinCount;
        sendMsg.herb = GameContext.Options.HerbCount;
        sendMsg.sacrifice_item_id = 0;
        sendMsg.change_item_id = SelectedItem.Key;
        sendMsg.change_item_attr = ItemInventory.GetAttrBinary(AttrChangeEntries);
        GameContext.LoginNetwork.Send(sendMsg);
        CurrentSubState = PanelSubState.Herb;
        StartCoroutine("CoDisplayAfterAttr");
        GameContext.Options.HerbCount -= HerbCost.Value;
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
        ItemInventory.Instance.ChangeAttr(SelectedItem, AttrChangeEntries);
        GameContext.Options.SaveGameInfo();
        ActionLabel.text = GameContext.GetLocalizeString("#OK");
        UpdateState();
        // 정렬 필요
        ItemInventory.Instance.SortItemByGrade(ItemInventory.ItemFilter.Equipment, SelectedItem.Grade, SelectedItem);
        EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyChangeAttr");
        HasChanged = true;
    }
    public void UpdateState() {
        // Does nothing without a selected item, and closes the panel once that item is no longer
        // in the inventory.
        if (SelectedItem == null) {
            return;
        }
        if (!ItemInventory.Instance.HasItem(SelectedItem)) {
            OnClickCloseBtn();
            return;
        }
        // The sacrifice's grade colour and thumbnail are shown only while a sacrifice is chosen;
        // otherwise its icon is hidden.
        if (SacrificeItem != null) {
            SacrificeIcon.gameObject.SetActive(true);
            SacrificeIcon.spriteName = SacrificeItem.DisplayName;
            SacrificeIcon.color = SacrificeItem.GetIconColor();
            GradeColorLabel.color = GameDataTables.Instance.GetGradeColor(SacrificeItem.Grade);
            SacrificeNameLabel.text = SacrificeItem.GetMainThumbnailWithBBCode();
        } else {
            SacrificeIcon.gameObject.SetActive(false);
        }
        int holdCnt = 0;
        for (int i = 0; i < HoldSlots.Length; ++i) {
            if (HoldSlots[i].bHold) {
                ++holdCnt;
            }
        }
        // Premium items cost a flat 1000 gold and nothing else. Because the herb handler refuses a
        // cost of zero or less, a herb reroll of a premium item is always refused.
        if (SelectedItem.IsPremium) {
            GoldCost.Value = 1000;
            GemCost.Value = 0;
            HerbCost.Value = 0;
        } else {
            // Other items look up each cost by grade and held-slot count, so holding more slots
            // can change the price. The handlers read these values as of the last UpdateState
            // call.
            GoldCost.Value = GameDataTables.Instance.GetChangeAttrByGoldCost(SelectedItem.Grade, holdCnt);
            GemCost.Value = GameDataTables.Instance.GetChangeAttrByGemCost(SelectedItem.Grade, holdCnt);
            HerbCost.Value = GameDataTables.Instance.GetChangeAttrByHerbCost(SelectedItem.Grade, holdCnt);
        }
        // The "#0" format prints whole numbers with no grouping, so 1000 shows as 1000.
        GoldCostLabel.text = GoldCost.Value.ToString("#0");
        GemCostLabel.text = GemCost.Value.ToString("#0");
        HerbCostLabel.text = HerbCost.Value.ToString("#0");
        if (IsAltCostEnabled) {
            ColorButtonA.color = Color.yellow;
            ColorButtonB.color = Color.yellow;
        } else {
            ColorButtonA.color = Color.gray;
            ColorButtonB.color = Color.gray;
        }
    }
    /// <summary>
    /// The name and grade labels copy the badge colour so all three match. ResetState and
    /// SetTargetAttrs then rebuild the rest of the panel for the new item.
    /// </summary>
    public void SetInfo(ItemInventory.EquipmentItem item) {
        SelectedItem = item;
        ItemIcon.spriteName = item.DisplayName;
        ItemIcon.color = item.GetIconColor();
        NameLabel.text = item.GetDisplayName();
        PartsLabel.text = item.GetPartsName();
        GradeLabel.text = GameDataTables.Instance.GetGradeName(item.Grade);
        GradeBadge.color = GameDataTables.Instance.GetGradeColor(item.Grade);
        NameLabel.color = GradeBadge.color;
        GradeLabel.color = GradeBadge.color;
        ResetState();
        SetTargetAttrs();
    }
    public void OnClickGoldBtn() {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // For a test item, any chosen sacrifice silently blocks the action. Otherwise a sacrifice
        // must be chosen and still be owned, either as an item or as a material.
        if (IsTestItem(false)) {
            if (SacrificeItem != null) {
                return;
            }
        } else {
            if (SacrificeItem == null) {
                MessagePopup.SimpleMsg("#MSG_CHECK_SACRIFICE", true);
                return;
            }
            if (!ItemInventory.Instance.HasItem(SacrificeItem) && !ItemInventory.Instance.HasMaterial(SacrificeItem)) {
                MessagePopup.SimpleMsg("#MSG_CHECK_SACRIFICE", true);
                return;
            }
        }
        if (!IsAbleToChange(true)) {
            return;
        }
        // Confirmation is asked only until the first change succeeds, because _OnClickGoldBtn sets
        // HasChanged.
        if (HasChanged) {
            _OnClickGoldBtn();
        } else {
            MessagePopup.SimpleYesNoMsg("#MSG_CHANGEATTRBYGOLD", new MessagePopup.ChoiceCallback(OnAskGoldResult));
        }
    }
}
