/*
 * Lets the player put up to five owned items or skills into sacrifice slots, shows the resulting
 * grade or skill chances and gold cost, and on confirmation sends a composition request, spends
 * gold, removes the sacrifices and opens the reveal panel with a reward rolled on the client.
 * SetSacrificeItem toggles a slot and calls UpdateState, which recomputes chances and totalCost;
 * the two click handlers rely on those stored values. isBusy is set when the reveal panel opens
 * and cleared, along with the slots, when EVENT_NotifyCloseRandomItemPanel arrives. panelMode
 * picks the item or skill rules throughout.
 */
using System;
using UnityEngine;

public class CompositionPanel : MonoBehaviour
{
	public UILabel[] labelTexts;

	public UISprite[] itemIcons;

	public UISprite[] itemFrames;

	public UILabel totalCostLabel;

	/// <summary>
	/// Selects the chance and cost rules in UpdateState, the close event, and which click handler's
	/// counting applies.
	/// </summary>
	public CompositionPanel.PanelMode panelMode = CompositionPanel.PanelMode.Item;

	/// <summary>
	/// Five slots, with null meaning empty; gradeCounts and chances are indexed by grade 0 to 4, so
	/// an item's Grade must be below 5.
	/// </summary>
	private ItemInventory.Item[] sacrificeItems = new ItemInventory.Item[5];

	private int[] gradeCounts = new int[5];

	private float[] chances = new float[5];

	/// <summary>
	/// True from a successful composition until the reveal panel reports it has closed.
	/// </summary>
	private bool isBusy;

	private ProtectedInt totalCost = new ProtectedInt(0);

	public bool IsBusy
	{
		get
		{
			return this.isBusy;
		}
	}

	/// <summary>
	/// While busy, a click only plays the sound. Otherwise the inventory's sacrifice marks are
	/// reset before the mode's close event is fired.
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.isBusy)
		{
			return;
		}
		ItemInventory.Instance.ResetSacrificeItem();
		base.gameObject.SetActive(false);
		if (this.panelMode == CompositionPanel.PanelMode.Item)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCloseItemCompositionPanel");
		}
		else if (this.panelMode == CompositionPanel.PanelMode.Skill)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCloseSkillCompositionPanel");
		}
	}

	private void OnEnable()
	{
		// OnDisable removes this same listener and empties the slots.
		EventDispatcher.Instance.AddListener("EVENT_NotifyCloseRandomItemPanel", new VoidCallback(this.OnNotifyCloseRandomItemPanel));
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseRandomItemPanel", new VoidCallback(this.OnNotifyCloseRandomItemPanel));
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			this.sacrificeItems[i] = null;
		}
	}

	private void OnNotifyCloseRandomItemPanel()
	{
		this.isBusy = false;
		this.ResetState();
	}

	private void ResetState()
	{
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			this.sacrificeItems[i] = null;
		}
		this.UpdateState();
	}

	/// <summary>
	/// A premium item is refused with a message. An item already in a slot is unmarked and taken
	/// out; otherwise it is marked and placed in the first empty slot. Returns false when refused
	/// or when all five slots are full.
	/// </summary>
	public bool SetSacrificeItem(ItemInventory.Item a)
	{
		if (a != null && a.IsPremium)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_TEST_ITEM");
			return false;
		}
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			if (a == this.sacrificeItems[i])
			{
				a.IsMarked = false;
				this.sacrificeItems[i] = null;
				this.UpdateState();
				return true;
			}
		}
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			if (this.sacrificeItems[i] == null)
			{
				a.IsMarked = true;
				this.sacrificeItems[i] = a;
				this.UpdateState();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Slot icons are refreshed first, then counts and chances are zeroed and rebuilt for the
	/// current mode.
	/// </summary>
	public void UpdateState()
	{
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			if (this.sacrificeItems[i] != null)
			{
				this.itemIcons[i].gameObject.SetActive(true);
				this.itemFrames[i].gameObject.SetActive(true);
				this.itemIcons[i].SpriteName = this.sacrificeItems[i].DisplayName;
				this.itemIcons[i].Color = this.sacrificeItems[i].GetIconColor();
				this.itemFrames[i].Color = GameDataTables.Instance.GetGradeColor(this.sacrificeItems[i].Grade);
			}
			else
			{
				this.itemIcons[i].gameObject.SetActive(false);
				this.itemFrames[i].gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < 5; i++)
		{
			this.gradeCounts[i] = 0;
			this.chances[i] = 0f;
		}
		if (this.panelMode == CompositionPanel.PanelMode.Item)
		{
			for (int i = 0; i < this.sacrificeItems.Length; i++)
			{
				// Only items still in the inventory are counted, so a slot whose item is gone
				// still shows an icon but does not change the chances.
				if (ItemInventory.Instance.HasItem(this.sacrificeItems[i]))
				{
					this.gradeCounts[(int)this.sacrificeItems[i].Grade]++;
				}
			}
			GameDataTables.Instance.GetRandomGradeChanceByComposition(this.gradeCounts, ref this.chances);
			for (int i = 0; i < this.labelTexts.Length; i++)
			{
				// The chance is shown as a percent with one decimal; for example, 0.125 becomes
				// "12.5%".
				this.labelTexts[i].Text = GameDataTables.Instance.GetGradeName(i) + "        " + this.chances[i].ToString("#0.0%");
			}
			this.totalCost.Value = 0;
			for (int i = 0; i < this.chances.Length; i++)
			{
				// The total is the sum, over the five grades, of the table cost for that grade at
				// its chance.
				this.totalCost.Value += GameDataTables.Instance.GetItemCompositionCost(i, this.chances[i]);
			}
		}
		else if (this.panelMode == CompositionPanel.PanelMode.Skill)
		{
			int num2 = 0;
			for (int i = 0; i < this.sacrificeItems.Length; i++)
			{
				if (ItemInventory.Instance.HasSkill(this.sacrificeItems[i]))
				{
					num2++;
				}
			}
			// Skill mode uses only the count of owned skills; chances[0] and chances[1] feed the
			// two labels.
			GameDataTables.Instance.GetRandomSkillChanceByComposition(num2, ref this.chances);
			this.labelTexts[0].Text = GameContext.GetLocalizeString("#SKILLCOMPOSITIONPANEL_NOTHAVESKILL") + "        " + this.chances[0].ToString("#0%");
			this.labelTexts[1].Text = GameContext.GetLocalizeString("#SKILLCOMPOSITIONPANEL_ALLSKILL") + "        " + this.chances[1].ToString("#0%");
			// Skill composition has a flat cost, whatever the sacrifices.
			this.totalCost.Value = 100000;
		}
		this.totalCostLabel.Text = this.totalCost.Value.ToString("#,0");
	}

	/// <summary>
	/// Compares each owned item's category with the previous one, and any change restarts the run
	/// at 1. The category is returned only if the final run reaches 5; otherwise 0 is returned. For
	/// example, 1,1,1,1,1 returns 1, while 1,1,2,1,1 ends with a run of 2 and returns 0.
	/// </summary>
	private int GetFixedCategory()
	{
		int num = 0;
		int num2 = 0;
		int i = 0;
		while (i < this.sacrificeItems.Length)
		{
			if (ItemInventory.Instance.HasItem(this.sacrificeItems[i]))
			{
				if (num == this.sacrificeItems[i].GetCategory())
				{
					num2++;
				}
				else
				{
					num = this.sacrificeItems[i].GetCategory();
					num2 = 1;
				}
			}
			i++;
		}
		if (num2 < 5)
		{
			num = 0;
		}
		return num;
	}

	/// <summary>
	/// Uses the same run rule on Index, so the result is nonzero only when all five slots hold
	/// items with the same index.
	/// </summary>
	private int GetFixedIndex()
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			if (ItemInventory.Instance.HasItem(this.sacrificeItems[i]))
			{
				if (num == this.sacrificeItems[i].Index)
				{
					num2++;
				}
				else
				{
					num = this.sacrificeItems[i].Index;
					num2 = 1;
				}
			}
		}
		if (num2 < 5)
		{
			num = 0;
		}
		return num;
	}

	/// <summary>
	/// At least three owned sacrifices are needed before gold is checked.
	/// </summary>
	public void OnClickGoldBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		int num2 = 0;
		int[] array = new int[5];
		int num3 = 0;
		int num4 = 0;
		int fixedCategory = 0;
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			if (ItemInventory.Instance.HasItem(this.sacrificeItems[i]))
			{
				// Holds the category of the last owned sacrifice; that alone picks the generator
				// below.
				num2 = this.sacrificeItems[i].GetCategory();
				array[(int)this.sacrificeItems[i].Grade]++;
				num3++;
			}
		}
		if (num3 < 3)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_SACRIFICE", true);
		}
		else
		{
			fixedCategory = this.GetFixedCategory();
			num4 = this.GetFixedIndex();
			if (GameContext.Options.CoinCount < this.totalCost.Value || this.totalCost.Value <= 0)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			}
			else
			{
				ItemInventory.Item randomItem = null;
				// An unlisted category shows an error and returns before any gold, items or
				// messages are touched.
				switch (num2)
				{
				case 1:
				case 2:
				case 3:
					randomItem = ItemInventory.Instance.GetRandomWeapon(array, fixedCategory, num4);
					break;
				case 20:
				case 21:
				case 22:
				case 23:
					randomItem = ItemInventory.Instance.GetRandomSub(array, num4);
					break;
				case 30:
				case 40:
				case 45:
				case 50:
				case 60:
					randomItem = ItemInventory.Instance.GetRandomProtectiveGear(array, fixedCategory, num4);
					break;
				case 70:
					randomItem = ItemInventory.Instance.GetRandomNecklace(array, num4);
					break;
				case 80:
					randomItem = ItemInventory.Instance.GetRandomCostume(array, num4);
					break;
				default:
					MessagePopup.SimpleMsg("#MSG_ERROR", true);
					return;
				}
				MessageDef.Send_Msg_C_ItemComposition send_Msg_C_ItemComposition = new MessageDef.Send_Msg_C_ItemComposition();
				// The message carries the gold balance before the deduction, all five chances, and
				// one id per slot, with 0 for an empty slot.
				send_Msg_C_ItemComposition.gold = GameContext.Options.CoinCount;
				for (int j = 0; j < this.chances.Length; j++)
				{
					send_Msg_C_ItemComposition.chance.Add(this.chances[j]);
				}
				for (int j = 0; j < this.sacrificeItems.Length; j++)
				{
					MessageDef.Send_Msg_C_ItemComposition.DelItem delItem = new MessageDef.Send_Msg_C_ItemComposition.DelItem();
					if (this.sacrificeItems[j] != null)
					{
						delItem.id = this.sacrificeItems[j].Key;
					}
					else
					{
						delItem.id = 0L;
					}
					send_Msg_C_ItemComposition.del_items.Add(delItem);
				}
				GameContext.LoginNetwork.Send(send_Msg_C_ItemComposition);
				// The gold deduction, item removal and save happen only after the send; the item
				// shown was rolled before the request.
				GameContext.Options.CoinCount -= this.totalCost.Value;
				EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
				for (int j = 0; j < this.sacrificeItems.Length; j++)
				{
					ItemInventory.Instance.RemoveItem(this.sacrificeItems[j]);
					this.sacrificeItems[j] = null;
				}
				GameContext.Options.SaveGameInfo();
				this.isBusy = true;
				UiPanel.Show("RandomItemPanel", (object)ItemSlot.SlotKind.RBT_Composition, (object)ChestPanel.OpenMode.Single, (object)randomItem);
			}
		}
	}

	/// <summary>
	/// Follows the same checks as the gold button but counts owned skills, and its cost is the flat
	/// amount set in UpdateState.
	/// </summary>
	public void OnClickSkillBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		int num = 0;
		for (int i = 0; i < this.sacrificeItems.Length; i++)
		{
			if (ItemInventory.Instance.HasSkill(this.sacrificeItems[i]))
			{
				num++;
			}
		}
		if (num < 3)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_SACRIFICE", true);
		}
		else if (GameContext.Options.CoinCount < this.totalCost.Value || this.totalCost.Value <= 0)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
		}
		else
		{
			MessageDef.Send_Msg_C_SkillComposition send_Msg_C_SkillComposition = new MessageDef.Send_Msg_C_SkillComposition();
			send_Msg_C_SkillComposition.skill_cnt = num;
			send_Msg_C_SkillComposition.gold = GameContext.Options.CoinCount;
			for (int i = 0; i < this.sacrificeItems.Length; i++)
			{
				MessageDef.Send_Msg_C_SkillComposition.DelItem delItem = new MessageDef.Send_Msg_C_SkillComposition.DelItem();
				if (this.sacrificeItems[i] != null)
				{
					delItem.id = this.sacrificeItems[i].Key;
				}
				else
				{
					delItem.id = 0L;
				}
				send_Msg_C_SkillComposition.del_items.Add(delItem);
			}
			GameContext.LoginNetwork.Send(send_Msg_C_SkillComposition);
			GameContext.Options.CoinCount -= this.totalCost.Value;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			for (int i = 0; i < this.sacrificeItems.Length; i++)
			{
				ItemInventory.Instance.RemoveSkill(this.sacrificeItems[i]);
				this.sacrificeItems[i] = null;
			}
			// The reward is rolled after the sacrifices are removed, using only chances[0].
			ItemInventory.Item randomSkill = ItemInventory.Instance.GetRandomSkill(this.chances[0]);
			GameContext.Options.SaveGameInfo();
			this.isBusy = true;
			UiPanel.Show("RandomItemPanel", (object)ItemSlot.SlotKind.RBT_Skill_EventItem2, (object)ChestPanel.OpenMode.Single, (object)randomSkill);
		}
	}

	public enum PanelMode
	{
		Item = 1,
		Skill = 2
	}
}
