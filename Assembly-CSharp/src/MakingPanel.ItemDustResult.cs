/*
 * Drives the result side of the making panel. _UpdateResult shows the selected material's icon,
 * colours and text. _OnClickTestABtn requires exactly two sacrifices and enough coins, picks a
 * random weapon and starts the CoPlaying coroutine. _OnResultHeroTokenToItemDust sends the first
 * sacrifice slot's material to the server and then applies the same deduction locally. costInfo,
 * sacrificeSlots and materialCounter are shared panel state: the click handler sets costInfo, and
 * the result method reads it and clears the slot and counter.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using MessageDef;
using meldelin;

public partial class MakingPanel : MonoBehaviour
{
    private void _UpdateResult(bool bname = false)
    {
        ItemData _item;
        // If the id is not in the table, nothing changes, so the previously shown icon and text
        // stay on screen.
        if (!GameDataTables.Instance.ItemsById.TryGetValue(SelectedMaterialId, out _item))
        {
            return;
        }
        selectedIcon.gameObject.SetActive(true);
        selectedIcon.Set(_item.IconName);
        selectedIcon.color = GameDataTables.Instance.GetIconColor(_item);
        gradeIcon.color = GameDataTables.Instance.GetGradeColor(_item.Count);
        BonusText.text = DetailText;
        if (bname)
        {
            TitleLabel.text = GameDataTables.Instance.GetDisplayName(_item);
        }
    }

    private bool _OnClickTestABtn()
    {
        int cnt = GetSacrificeCnt();
        if (cnt != 2)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
            return false;
        }

        // The cost is stored before the balance check, so later steps read the same value of 1000.
        // A failed check still leaves it set.
        costInfo.Value = 1000;
        if (GameContext.Options.CoinCount < costInfo.Value)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
            return false;
        }

        resultItem = ItemInventory.Instance.GetRandomWeaponForMakingWeapon(SelectedMaterialId);
        if (resultItem == null)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
            return false;
        }

        StartCoroutine("CoPlaying", false);
        return true;
    }

    private void _OnResultHeroTokenToItemDust()
    {
        // The request carries the client's current gold, gem and shard balances along with the
        // deleted materials. Only the first sacrifice slot is included.
        Send_Msg_C_MakeMaterial newScript = new Send_Msg_C_MakeMaterial();
        newScript.script_index = 27;
        newScript.gold = GameContext.Options.CoinCount;
        newScript.gem = GameContext.Options.GemBalance;
        newScript.shard = GameContext.Options.ShardCount;
        Default_MaterialInfo newInfo = null;
        if (sacrificeSlots[0] != null)
        {
            newInfo = new Default_MaterialInfo();
            newInfo.index = sacrificeSlots[0].Index;
            newInfo.count = materialCounter.Value;
            newScript.del_materials.Add(newInfo);
        }
        GameContext.LoginNetwork.Send(newScript);

        // Local state is updated right after sending, without waiting for a reply. The shard
        // balance drops by the cost set in the click handler, for example 1000.
        GameContext.Options.ShardCount -= costInfo.Value;
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
        GameContext.Options.SaveGameInfo();

        if (sacrificeSlots[0] != null)
        {
            ItemInventory.Instance.SubtractMaterial(sacrificeSlots[0].Index, materialCounter.Value);
            // Unmarking and clearing the slot before UpdateState lets the panel redraw with no
            // sacrifice selected.
            sacrificeSlots[0].IsMarked = false;
            sacrificeSlots[0] = null;
        }
        materialCounter.Value = 0;
        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Material, 0);
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

    public void _Effect1()
    {
        // The sound plays even while busy; only the auto selection is skipped.
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (isBusy)
        {
            return;
        }
        _OnClickAutoSelectionBtn();
    }
}
