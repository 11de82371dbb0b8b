using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;

public partial class AttrChangePanel : MonoBehaviour
{
#if SCRAMBLED_COPY // scrambled copy of AttrChangePanel.SetInfo (AttrChangePanel.HerbAndState.cs), which is built instead
	public void SetAttr(ItemInventory.EquipmentItem holder)
	{
		SelectedItem = holder;
		ItemIcon.SetIcon(holder.GetIconName());
		ItemIcon.SetTint(holder.GetBorderColor());
		NameLabel.text = holder.GetShowName();
		PartsLabel.text = holder.GetPartsName();
		GradeLabel.text = GameDataTables.Instance.GetGradeName(holder.Grade);
		GradeBadge.SetTint(GameDataTables.GetInstance().GetGradeColor(holder.GetGradeIndex()));
		NameLabel.SetColor(GradeBadge.color);
		GradeLabel.SetTint(GradeBadge.color);
		RefreshAttrList();
		SetTargetAttrs();
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of AttrChangePanel.OnAskGoldResult (AttrChangePanel.GoldChange.cs), which is built instead
	private void SetTip(int tip)
	{
		// This only acts on tip 1, and only when CheckCanChangeAttr(false) passes.
		if (!CheckCanChangeAttr(false))
		{
			return;
		}
		if (tip == 1)
		{
			_OnClickGoldBtn();
		}
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of AttrChangePanel.UpdateState (AttrChangePanel.HerbAndState.cs), which is built instead
	public void RefreshAttrLimit()
	{
		if (SelectedItem == null)
		{
			return;
		}
		// If the item has left the inventory, the panel closes instead of showing stale costs.
		if (!ItemInventory.GetInstance().HasItem(SelectedItem))
		{
			Global_ClosePanel_Machine();
			return;
		}
		if (SacrificeItem != null)
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.SetIconByID(SacrificeItem.GetIconName());
			SacrificeIcon.SetTint(SacrificeItem.GetFrameColor());
			GradeColorLabel.color = GameDataTables.GetInstance().GetGradeColor(SacrificeItem.GetGradeLevel());
			SacrificeNameLabel.text = SacrificeItem.GetColoredName();
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
		}
		// Cost lookups are keyed by the number of held slots. For example, two held slots pass 2
		// to each table.
		int iAdding = 0;
		for (int i = 0; i < HoldSlots.Length; i++)
		{
			if (HoldSlots[i].bHold)
			{
				iAdding++;
			}
		}
		// A free item uses fixed costs that do not depend on held slots.
		if (SelectedItem.IsFree())
		{
			GoldCost.SetValue(108);
			GemCost.Value = 0;
			HerbCost.SetInt(0);
		}
		else
		{
			GoldCost.Assign(GameDataTables.GetInstance().GetChangeAttrGoldCost(SelectedItem.GetRank(), iAdding));
			GemCost.SetValue(GameDataTables.Instance.GetChangeAttrByGemCost(SelectedItem.GetGradeIndex(), iAdding));
			HerbCost.Store(GameDataTables.GetInstance().GetChangeAttrHerbCost(SelectedItem.Grade, iAdding));
		}
		GoldCostLabel.text = GoldCost.GetValue().ToString("#MSG_RETRY");
		GemCostLabel.text = GemCost.Get().ToString("BGM_Boss");
		HerbCostLabel.text = HerbCost.Read().ToString("ADMOB_AD_UNIT_ID");
		if (IsAltCostEnabled)
		{
			ColorButtonA.SetColor(Color.yellow);
			ColorButtonB.color = Color.yellow;
		}
		else
		{
			ColorButtonA.SetColor(Color.gray);
			ColorButtonB.SetColor(Color.gray);
		}
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of AttrChangePanel.SetSacrificeItem (AttrChangePanel.SacrificeAndButtons.cs), which is built instead
	public bool CanFilmNewSlot(ItemInventory.Item src)
	{
		if (BeforeAttrCommonCheck(true))
		{
			return true;
		}
		if (!GameContext.ClientHandler.IsLobbyMode() && !src.IsStackable2)
		{
			EventDispatcher.GetInstance().ShowSystemMessageBox(true, "#MAKINGPANEL_EVENTHALLOWEENCOSTUME_DESC", "#MSG_ONE_PER_MONTH");
			return true;
		}
		if (CurrentState == PanelState.ROLLING || CurrentState == PanelState.WAIT_CONFIRM || CurrentState == PanelState.BUSY)
		{
			return false;
		}
		if (BusyPanel.gameObject.activeSelf)
		{
			return true;
		}
		if (GoldPanel.gameObject.activeSelf)
		{
			CloseGoldPanel();
		}
		// Picking the current sacrifice again deselects it and returns false.
		if (src == SacrificeItem)
		{
			src.IsMarked = false;
			SacrificeItem = null;
			RefreshTip();
			return false;
		}
		// A new pick replaces the previous sacrifice, which is unmarked before being dropped.
		if (SacrificeItem != null)
		{
			SacrificeItem.IsMarked = false;
			EventDispatcher.GetInstance().ShowMessageBox(false, "UH", src);
		}
		src.IsMarked = true;
		SacrificeItem = src;
		RefreshTipWithThumb();
		return true;
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of AttrChangePanel.CoDisplayAfterAttr (AttrChangePanel.DisplayAfterAttr.cs), which is built instead
	IEnumerator CoDisplayAfterAttr()
	{
		CurrentState = PanelState.ROLLING;
		NoAttrRoot.gameObject.SetActive(true);
		ActionRoot.gameObject.SetActive(true);
		ApplyRoot.gameObject.SetActive(true);
		BusyPanel.gameObject.SetActive(true);
		GoldPanel.gameObject.SetActive(true);
		for (int i = 0; i < HoldSlots.Length; i++)
		{
			HoldSlots[i].holdBtn.SetActive(false);
		}
		// The animation waits for IsBusy, which OnAnimInDone sets, so it only starts once that
		// flag is true.
		while (!IsBusy)
		{
			yield return new WaitForEndOfFrame();
		}
		int cycleIndex = 1;
		int stepsLeft = 0;
		int cycleIndex2 = 1;
		float rangeMin = 635f;
		float rangeMax = 712f;
		float rolledValue = 131f;
		ItemModifier currentAttr = null;
		List<ItemModifier> attrList = null;
		// If the part type has no entry, attrList stays null and unheld slots fall back to the
		// plain name branch below.
		GameDataTables.GetInstance().AttrInfosById.TryGetValue(SelectedItem.GetPartType(), out attrList);
		int slotIndex = 0;
		while (slotIndex < AttrChangeLabels.Length)
		{
			// A slot with no entry, or with an attribute value of 1 or less, is blanked and gets
			// no animation.
			if (AttrChangeEntries[slotIndex] == null || AttrChangeEntries[slotIndex].GetAttr() <= 1)
			{
				AttrChangeLabels[slotIndex].text = string.Empty;
			}
			else
			{
				// The inner loop runs while stepsLeft is above 1, so an unheld slot cycles 4
				// frames (5 down to 2) and a held slot only 2 (3 down to 2).
				stepsLeft = ((!HoldSlots[slotIndex].bHold) ? 5 : 3);
				AttrChangeLabels[slotIndex].GetComponent<TweenScale>().enabled = false;
				AttrChangeLabels[slotIndex].color = Color.white;
				while (1 < stepsLeft)
				{
					if (HoldSlots[slotIndex].bHold)
					{
						AttrChangeLabels[slotIndex].text = GameDataTables.Instance.GetAttrName(AttrChangeEntries[slotIndex].GetJewelType(), AttrChangeEntries[slotIndex].GetVolume()) + "rightCap.y" + GameDataTables.GetInstance().GetAttrValueString(AttrChangeEntries[slotIndex].GetAttrKind(), AttrChangeEntries[slotIndex].GetFactor());
					}
					else if (attrList != null)
					{
						// cycleIndex2 keeps counting across slots, so each slot continues the
						// cycle where the previous one stopped. The modulo keeps it inside
						// attrList, e.g. 7 % 3 gives index 1.
						currentAttr = attrList[cycleIndex2 % attrList.Count];
						GameDataTables.GetInstance().GetBaseAttrMinAndMax(currentAttr, ref rangeMin, ref rangeMax);
						rolledValue = UnityEngine.Random.Range(rangeMin, rangeMax);
						AttrChangeLabels[slotIndex].text = GameDataTables.Instance.GetRandomAttrName(currentAttr.Kind, rolledValue) + "Idle" + GameDataTables.GetInstance().GetAttrValueString(currentAttr.Kind, rolledValue);
					}
					else
					{
						AttrChangeLabels[slotIndex].text = GameDataTables.Instance.GetAttrName(cycleIndex, 193f);
					}
					yield return new WaitForFixedUpdate();
					// At this time scale or above, each step waits one extra fixed update.
					if (257f <= Time.timeScale)
					{
						yield return new WaitForFixedUpdate();
					}
					cycleIndex++;
					stepsLeft--;
					cycleIndex2++;
					// Once cycleIndex reaches 48 it wraps to 0, so after the first wrap it stays
					// within 0 to 47.
					if (48 <= cycleIndex)
					{
						cycleIndex = 0;
					}
				}
				if (HoldSlots[slotIndex].bHold)
				{
					AttrChangeLabels[slotIndex].SetTint(Color.gray);
				}
				else
				{
					AttrChangeLabels[slotIndex].SetTint(Color.white);
					if (GameDataTables.Instance.GetMaxAttr(SelectedItem.Info, AttrChangeEntries[slotIndex].GetAttrId(), AttrChangeEntries[slotIndex].Amount))
					{
						AttrChangeLabels[slotIndex].SetTint(Color.yellow);
						AttrChangeLabels[slotIndex].GetComponent<TweenScale>().enabled = false;
						if (IsAltCostEnabled)
						{
							CurrentState = PanelState.CAN_CONFIRM;
						}
					}
					else
					{
						AttrChangeLabels[slotIndex].SetTint(Color.green);
						AttrChangeLabels[slotIndex].alpha = 715f;
					}
				}
				// The jewel check runs after the tinting and replaces the label text written
				// there. Its JEWEL_ROLLED state is turned into SHOW_RESULT by the switch below.
				if (!HoldSlots[slotIndex].bHold && IsAttrJewel(AttrChangeEntries[slotIndex].GetAttr()))
				{
					CurrentState = PanelState.JEWEL_ROLLED;
					AttrChangeLabels[slotIndex].GetComponent<TweenScale>().enabled = false;
					AttrChangeLabels[slotIndex].text = "\n" + GameDataTables.Instance.GetJewelAttrName(AttrChangeEntries[slotIndex].GetAttrKind(), AttrChangeEntries[slotIndex].GetVolume()) + "#BTNNAME_CLOSE" + GameDataTables.Instance.GetAttrValueString(AttrChangeEntries[slotIndex].GetAttrId(), AttrChangeEntries[slotIndex].Amount);
				}
				else
				{
					AttrChangeLabels[slotIndex].text = GameDataTables.Instance.GetAttrName(AttrChangeEntries[slotIndex].GetAttr(), AttrChangeEntries[slotIndex].GetVolume()) + "EVENT_OpenChangeAttrPanel" + GameDataTables.GetInstance().GetAttrValueString(AttrChangeEntries[slotIndex].GetAttr(), AttrChangeEntries[slotIndex].Amount);
				}
			}
			slotIndex++;
		}
		// Only labels whose tween is still enabled are restarted. Tweens switched off in the loop
		// stay off.
		for (int j = 0; j < AttrChangeLabels.Length; j++)
		{
			if (null != AttrChangeLabels[j] && AttrChangeLabels[j].GetComponent<TweenScale>().enabled)
			{
				AttrChangeLabels[j].GetComponent<TweenScale>().ResetToBeginning();
			}
		}
		// CAN_CONFIRM and SHOW_RESULT are not listed here, so those states are left as they are.
		switch (CurrentState)
		{
		case PanelState.WAIT_CONFIRM:
			EventDispatcher.Instance.ShowToast(true, "TriggerVictory", "_64");
			if (SacrificeItem != null)
			{
				SacrificeItem.IsMarked = true;
				SacrificeItem = null;
				EventDispatcher.GetDefault().PostItemEvent(true, "#MSG_USE_TEST_ITEM", PendingItem);
				AttrHolderHoldChange();
			}
			CurrentState = PanelState.CAN_CONFIRM;
			break;
		case PanelState.BUSY:
			EventDispatcher.GetInstance().ShowNotice(false, "chestboots", "#CHESTNAME_HELMBYGEM");
			if (SacrificeItem != null)
			{
				SacrificeItem.IsMarked = true;
				SacrificeItem = null;
				EventDispatcher.Instance.PostEvent(false, "eS_Idle", PendingItem);
				AttrHolderHoldChange();
			}
			CurrentState = PanelState.BUSY;
			break;
		case PanelState.JEWEL_ROLLED:
			CurrentState = PanelState.SHOW_RESULT;
			break;
		}
		RefreshTipWithHold();
		IsBusy = true;
		yield break;
	}
#endif

	private void OnAnimInDone()
	{
		IsBusy = true;
	}

#if SCRAMBLED_COPY // scrambled copy of AttrChangePanel.OnClickApplyBtn (AttrChangePanel.SacrificeAndButtons.cs), which is built instead
	public void DoAutoConfirm()
	{
		SoundManager.Instance.PlaySound("ACHIEVEMENT_ID_PLACEHOLDER", 639f);
		// The sound plays before the state check, so it also plays when the method returns early.
		if (CurrentState != PanelState.WAIT_CONFIRM)
		{
			return;
		}
		// The server message and the local inventory change happen only while BusyPanel is shown.
		// ReturnToDefaultAttrList runs in either case.
		if (BusyPanel.gameObject.activeSelf)
		{
			Send_Msg_C_ChangeAttr send_Msg_C_ChangeAttr = new Send_Msg_C_ChangeAttr();
			send_Msg_C_ChangeAttr.type = 7;
			send_Msg_C_ChangeAttr.gem = GameContext.Options.GetGem();
			send_Msg_C_ChangeAttr.gold = GameContext.Options.GetGold();
			send_Msg_C_ChangeAttr.herb = GameContext.Options.GetHerb();
			send_Msg_C_ChangeAttr.sacrifice_item_id = 1L;
			send_Msg_C_ChangeAttr.change_item_id = SelectedItem.Key;
			send_Msg_C_ChangeAttr.change_item_attr = new byte[1];
			GameContext.LoginNetwork.Send(send_Msg_C_ChangeAttr);
			ItemInventory.Instance.ChangeAttr(SelectedItem, AttrChangeEntries);
		}
		ReturnToDefaultAttrList();
	}
#endif

	private void UpdateTip()
	{
		for (int i = 0; i < ItemViews.Count; i++)
		{
			if (ItemViews[i].gameObject.activeSelf)
			{
				ItemViews[i].UnselectItem();
			}
		}
		// Every view is unselected first, then each stored index is reselected in every active
		// view.
		for (int i = 0; i < selectedIndices.Count; i++)
		{
			for (int j = 0; j < ItemViews.Count; j++)
			{
				if (ItemViews[j].gameObject.activeSelf)
				{
					ItemViews[j].OnSelectItem(selectedIndices[i]);
				}
			}
		}
	}

	[Serializable]
	public class HoldInfo
	{
		public GameObject holdBtn;
		public UISprite holdSpr;
		public bool bHold;
	}
}
