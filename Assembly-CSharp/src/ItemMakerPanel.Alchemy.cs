/*
 * This partial of the item-maker panel drives alchemy, the gem confirmation, touch results and the
 * close, OK and material-slot buttons. Opening alchemy marks an inventory item, switches to
 * alchemy mode and refreshes the panel. OnAlchemy then picks a random target item of a matching
 * category and sends a request built from it and the sacrificed item. It lowers local balances and
 * removes the sacrifice, and OnItemAlchemyResult later adds the returned equipment. Handlers share
 * panelState, selectedItem, materialItem, craftMode and activePopup with the rest of the class,
 * and several return early while panelState is Playing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using MessageDef;

public partial class ItemMakerPanel : UiPanel {

    /// <summary>
    /// Ignored while Playing. An open chest is closed first, with state set to Idle before
    /// CloseChest. The old selection loses its mark before it is replaced.
    /// </summary>
    private void OnOpenAlchemyPanel(object a)
    {
        if (!panelState.Equals(PanelState.Playing))
        {
            if (panelState.Equals(PanelState.Chest))
            {
                panelState = PanelState.Idle;
                CloseChest();
            }
            if (selectedItem != null)
            {
                selectedItem.IsMarked = false;
            }
            // A null argument leaves nothing selected and skips the mode switch, the marking and
            // both refreshes.
            selectedItem = (ItemInventory.Item) a;
            if (selectedItem != null)
            {
                craftMode = CraftMode.Alchemy;
                selectedItem.IsMarked = true;
                UpdateState();
                EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
            }
        }
    }

    /// <summary>
    /// Categories 21, 22 and 23 are folded into 20, so they share one pool. For example, category
    /// 22 becomes 20 and calls GetRandomItemForAlchemy(20, 4). Category 80 draws a costume instead.
    /// </summary>
    private void OnAlchemy()
    {
        int category = selectedItem.GetCategory();
        if (((category == 21) || (category == 22)) || (category == 23))
        {
            category = 20;
        }
        ItemInventory.Item randomItem = null;
        if (category == 80)
        {
            randomItem = ItemInventory.Instance.GetRandomCostume(4, 4);
        }
        else
        {
            randomItem = ItemInventory.Instance.GetRandomItemForAlchemy(category, 4);
        }
        // With no candidate only an error popup shows: nothing is sent, balances stay and the
        // sacrifice is kept.
        if (randomItem == null)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
        else
        {
            // The gem, herb and shard counts are read before the local deduction below.
            // equipment_info describes the target item chosen on this side.
            Send_Msg_C_ItemAlchemy send_Msg_C_itemAlchemy = new Send_Msg_C_ItemAlchemy {
                cost_type = 2,
                gem = GameContext.Options.GemBalance,
                herb = GameContext.Options.HerbCount,
                shard = GameContext.Options.ShardCount,
                sacrifice_item_id = selectedItem.Key,
                equipment_info = new Send_Msg_C_ItemAlchemy.EquipmentInfo()
            };
            send_Msg_C_itemAlchemy.equipment_info.index = randomItem.Index;
            send_Msg_C_itemAlchemy.equipment_info.grade = (int) randomItem.Grade;
            send_Msg_C_itemAlchemy.equipment_info.main_attr = randomItem.GetMainAttrBinary();
            send_Msg_C_itemAlchemy.equipment_info.attr = randomItem.GetAttrBinary();
            send_Msg_C_itemAlchemy.equipment_info.legend_attr = randomItem.GetLegendAttrBinary();
            send_Msg_C_itemAlchemy.equipment_info.main_attr_type = randomItem.GetMainAttrType();
            send_Msg_C_itemAlchemy.equipment_info.main_attr_value = randomItem.GetMainAttrValue();
            GameContext.LoginNetwork.Send(send_Msg_C_itemAlchemy);
            // Local balances drop as soon as the request is sent, before any reply: ShardCount by
            // 3 and HerbCount by 1. GemBalance is not changed here.
            GameContext.Options.ShardCount -= 3;
            GameContext.Options.HerbCount--;
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            // The sacrifice leaves the inventory and the selection is cleared right after sending,
            // without waiting for the reply.
            ItemInventory.Instance.RemoveItem(selectedItem);
            selectedItem = null;
        }
    }

    /// <summary>
    /// Only success == 1 counts as success, and any other value runs CoFailure. On success a new
    /// EquipmentItem is built from the reply, added to the inventory and made the selection. A null
    /// message does nothing.
    /// </summary>
    private void OnItemAlchemyResult(object a)
    {
        Recv_Msg_C_ItemAlchemy recv_Msg_C_itemAlchemy = (Recv_Msg_C_ItemAlchemy) a;
        if (recv_Msg_C_itemAlchemy != null)
        {
            if (recv_Msg_C_itemAlchemy.success == 1)
            {
                ItemInventory.EquipmentItem info = new ItemInventory.EquipmentItem();
                info.Init(recv_Msg_C_itemAlchemy.equipment_info);
                ItemInventory.Instance.AddItem(info, false);
                selectedItem = info;
                StartCoroutine("CoSuccess");
            }
            else
            {
                StartCoroutine("CoFailure");
            }
        }
    }

    /// <summary>
    /// Checks run in priority order. Playing ignores the tap, Chest acts like OK, and a visible
    /// popup gets its own close. Only after those does the full cleanup run and the panel switch to
    /// PadPanel.
    /// </summary>
    public void OnClickCloseBtn()
    {
        if (panelState.Equals(PanelState.Playing))
        {
            return;
        }
        if (panelState.Equals(PanelState.Chest))
        {
            OnClickOkBtn();
            return;
        }
        if ((null != activePopup) && activePopup.gameObject.activeSelf)
        {
            activePopup.OnClickCloseBtn();
            return;
        }
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        ItemInventory.Instance.ResetSacrificeItem();
        if (selectedItem != null)
        {
            selectedItem.IsMarked = false;
            selectedItem = null;
        }
        if (materialItem != null)
        {
            materialItem = null;
        }
        Back();
        Hide();
        Show("PadPanel");
    }

    public void OnClickGemBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Both RewardStage of at least 140 and ChatLevel of at least 51 are needed. For example,
        // stage 150 with ChatLevel 50 still gets the message.
        if ((GameContext.Options.RewardStage < 140) || (GameContext.Options.ChatLevel < 51))
        {
            MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", true);
            return;
        }
        // Without a selection the button only plays its sound.
        if (selectedItem != null)
        {
            if (craftMode.Equals(CraftMode.Revive))
            {
                // Required GemBalance per mode is 1500 for revive, 500 for alchemy, and 100 for
                // quenching and touch. An equal value passes.
                if (1500 > GameContext.Options.GemBalance)
                {
                    MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
                    return;
                }
            }
            else if (craftMode.Equals(CraftMode.Alchemy))
            {
                if (500 > GameContext.Options.GemBalance)
                {
                    MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
                    return;
                }
            }
            else if (craftMode.Equals(CraftMode.Quenching))
            {
                if (100 > GameContext.Options.GemBalance)
                {
                    MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
                    return;
                }
            }
            else if (craftMode.Equals(CraftMode.Touch))
            {
                // Touch needs material index 900009 with Durability of at least 50. This is
                // checked before the gem amount.
                if (((materialItem == null) || (900009 != materialItem.Index)) || (50 > materialItem.Durability))
                {
                    MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
                    return;
                }
                if (100 > GameContext.Options.GemBalance)
                {
                    MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
                    return;
                }
            }
            else
            {
                // Any mode other than the four above shows an error and never reaches the prompt.
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                return;
            }
            // The yes/no answer goes to OnAskGemResult.
            MessagePopup.SimpleYesNoMsg("#MSG_ASK_ITEMMAKER", new MessagePopup.ChoiceCallback(OnAskGemResult));
        }
    }

    /// <summary>
    /// In alchemy mode the selection is dropped; after a success that selection is the newly made
    /// item. The state then returns to Idle, the chest closes and the panel refreshes.
    /// </summary>
    public void OnClickOkBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (craftMode.Equals(CraftMode.Alchemy))
        {
            selectedItem = null;
        }
        panelState = PanelState.Idle;
        CloseChest();
        UpdateState();
        SetDontTouchObj(true);
    }

    /// <summary>
    /// The reply's success value picks the path. 1 rewrites the selected item's legend attributes,
    /// 2 removes the item and runs CoFailure, and any other value runs CoNothing. Nothing happens
    /// without a selection.
    /// </summary>
    private void OnTouchResult(object a)
    {
        Recv_Msg_C_ItemTouch recv_Msg_C_itemTouch = (Recv_Msg_C_ItemTouch) a;
        if (recv_Msg_C_itemTouch != null)
        {
            if (selectedItem != null)
            {
                if (recv_Msg_C_itemTouch.success == 1)
                {
                    int num;
                    ItemInventory.EquipmentItem info = (ItemInventory.EquipmentItem) selectedItem;
                    if (info == null)
                    {
                        return;
                    }
                    // The layout is one count byte, then per entry an Int16 tier and a Single
                    // amount. A count of 2 reads 1 + 2 × (2 + 4) = 13 bytes. Entries are written
                    // from index 0, and slots past the count keep their old values.
                    ByteReader reader = new ByteReader(recv_Msg_C_itemTouch.legend_attr, 0);
                    int num2 = reader.ToByte();
                    for (num = 0; num < num2; num++)
                    {
                        info.LegendAttrs[num] = new ItemInventory.AttrEntry();
                        info.LegendAttrs[num].Tier = reader.ToInt16();
                        info.LegendAttrs[num].Amount = reader.ToSingle();
                    }
                    StartCoroutine("CoSuccess");
                }
                else if (recv_Msg_C_itemTouch.success == 2)
                {
                    ItemInventory.Instance.RemoveItem(selectedItem);
                    selectedItem = null;
                    StartCoroutine("CoFailure");
                }
                else
                {
                    StartCoroutine("CoNothing");
                }
            }
        }
    }

    /// <summary>
    /// This only deactivates the popup's object; the popup's own close handler is not called.
    /// </summary>
    private void CloseItemDetail()
    {
        if (null != activePopup)
        {
            activePopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The enumeration logic lives in ProgressRoutine; owner gives it access to this panel.
    /// </summary>
    [DebuggerHidden]
    private IEnumerator CoProgress()
    {
        ProgressRoutine routine = new ProgressRoutine();
        routine.owner = this;
        return routine;
    }

    /// <summary>
    /// Ignored while Playing.
    /// </summary>
    public void OnClickMaterialSlot()
    {
        if (panelState.Equals(PanelState.Playing))
        {
            return;
        }
        // In touch mode a tap never clears the material.
        if (!craftMode.Equals(CraftMode.Touch))
        {
            // Outside touch mode, tapping a filled slot empties it. It plays a sound and refreshes
            // both the panel and the inventory.
            if (materialItem != null)
            {
                SoundManager.Instance.PlaySND("Armor", 0f);
                materialItem = null;
                UpdateState();
                EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
            }
        }
    }
}
