/*
 * Runs the panel where the player picks three equipment pieces of one set quality, works out the
 * one missing piece of that four-piece set, and crafts it for a shard cost. curState moves Ready →
 * Playing (a 1.5 s progress bar) → Sending (request sent, cost and sacrifices removed locally) →
 * ShowResult (set by the server result event) → Ready (OK or a new selection). UpdateState redraws
 * every widget from curState, so callers set the state first and then call it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MakeSetItemPanel : MonoBehaviour
{
	/// <summary>
	/// Ready accepts selections; Playing can be cancelled by the start or close button; Sending
	/// hides both buttons; ShowResult lasts until OK or a new item click.
	/// </summary>
	private enum MakeState
	{
		Ready,
		Playing,
		Sending,
		ShowResult,
	}

	public UILabel TargetNameLabel;

	public UISprite TargetIcon;

	public UISprite GradeIcon;

	public GameObject StartButton;

	public GameObject CancelButton;

	public UILabel CostLabel;

	public UISprite ProgressBar;

	public UILabel SuccessEffect;

	public UILabel FailureEffect;

	public UILabel MainActionLabel;

	public UILabel ActionHint;

	private MakeState curState = MakeState.Ready;

	private int curTargetIndex;

	/// <summary>
	/// Three slots where null means empty; an item placed here gets IsMarked set.
	/// </summary>
	private ItemInventory.Item[] sacrificeItems = new ItemInventory.Item[3];

	/// <summary>
	/// Rolled in OnClickMakeBtn before the animation and read by SendPacket once it ends.
	/// </summary>
	private ItemInventory.Item resultItem;

	/// <summary>
	/// Shard cost: set to 20 by Init, compared with ShardCount before starting, deducted in
	/// SendPacket and shown in CostLabel.
	/// </summary>
	private ProtectedInt checker = new ProtectedInt(0);

	private bool IsEmptySacrifice()
	{
		for (int i = 0; i < sacrificeItems.Length; i++)
		{
			if (sacrificeItems[i] != null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Unlike IsEmptySacrifice, a slot whose item is no longer in the inventory is not counted, so
	/// starting is refused until all three are present.
	/// </summary>
	private int GetSacrificeCnt()
	{
		int result = 0;
		for (int i = 0; i < sacrificeItems.Length; i++)
		{
			if (sacrificeItems[i] != null && ItemInventory.Instance.HasItem(sacrificeItems[i]))
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Before Init runs the cost reads as 0.
	/// </summary>
	public void Init()
	{
		checker.Value = 20;
		EmptyTargetSlot();
		UpdateState();
	}

	private void EmptyTargetSlot()
	{
		TargetNameLabel.Text = string.Empty;
		TargetIcon.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_MakeSetItemResult", new ValueCallback<object>(OnMakeSetItemResult));
	}

	/// <summary>
	/// Clearing the slots means a reopened panel starts with no selection.
	/// </summary>
	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_MakeSetItemResult", new ValueCallback<object>(OnMakeSetItemResult));
		for (int i = 0; i < sacrificeItems.Length; i++)
		{
			sacrificeItems[i] = null;
		}
	}

	/// <summary>
	/// The payload is ignored; any result event starts CoResult.
	/// </summary>
	private void OnMakeSetItemResult(object data)
	{
		StartCoroutine("CoResult");
	}

	public void OnClickMakeBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// While the bar runs, the same button cancels instead of starting.
		if (curState == MakeState.Playing)
		{
			StopProgress();
			return;
		}
		if (curState == MakeState.Sending || curState == MakeState.ShowResult)
		{
			return;
		}
		int sacrificeCnt = GetSacrificeCnt();
		if (sacrificeCnt < 3)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MAKINGPANEL_SELECTITEM");
			return;
		}
		if (GameContext.Options.ShardCount < checker.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
			return;
		}
		// The result is rolled for curTargetIndex, which SetSacrificeItem fills once three set
		// pieces are chosen.
		resultItem = ItemInventory.Instance.GetRandomItemByIndex(curTargetIndex, 4);
		if (resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_ERROR");
		}
		else
		{
			StartCoroutine("CoPlaying");
		}
	}

	/// <summary>
	/// Started by name so StopProgress can stop it with StopCoroutine("CoPlaying"). Width grows
	/// linearly: 0.75 s in gives 560 * 0.75 / 1.5 = 280 px; after 1.5 s it is forced to the full
	/// 560 and the request is sent.
	/// </summary>
	private IEnumerator CoPlaying()
	{
		curState = MakeState.Playing;
		UpdateState();
		yield return new WaitForEndOfFrame();
		SoundManager.Instance.PlaySND("SkillUpProgress", 0f);
		float startTime = Time.time;
		ProgressBar.gameObject.SetActive(true);
		while (Time.time - startTime < 1.5f)
		{
			int pixels = (int)(560f * (Time.time - startTime) / 1.5f);
			ProgressBar.Width = pixels;
			yield return new WaitForEndOfFrame();
		}
		ProgressBar.Width = 560;
		yield return new WaitForEndOfFrame();
		SendPacket();
	}

	/// <summary>
	/// Always shows the success effect, then re-sorts the inventory and fires an update so lists
	/// drop the removed sacrifices.
	/// </summary>
	private IEnumerator CoResult()
	{
		curState = MakeState.ShowResult;
		yield return new WaitForEndOfFrame();
		SuccessEffect.gameObject.SetActive(true);
		FailureEffect.gameObject.SetActive(false);
		SuccessEffect.GetComponent<UITweener>().ResetToBeginning();
		SuccessEffect.GetComponent<UITweener>().enabled = true;
		yield return new WaitForEndOfFrame();
		ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.MIX_GIFTABLE, 4, 4, false, false);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}

	private void StopProgress()
	{
		// The state is reset before stopping, so UpdateState's Ready branch hides the bar and
		// restores the labels.
		if (curState == MakeState.Playing)
		{
			curState = MakeState.Ready;
			UpdateState();
			StopCoroutine("CoPlaying");
		}
	}

	/// <summary>
	/// Sends the full rolled item plus the keys of every filled slot, then applies the cost and
	/// removal locally without waiting for the reply; the reply only drives CoResult.
	/// </summary>
	private void SendPacket()
	{
		curState = MakeState.Sending;
		MessageDef.Send_Msg_C_MakeItem send_Msg_C_MakeItem = new MessageDef.Send_Msg_C_MakeItem();
		send_Msg_C_MakeItem.script_index = 3;
		// Balances are read before the deduction below, so the packet carries the pre-cost shard
		// count.
		send_Msg_C_MakeItem.shard = GameContext.Options.ShardCount;
		send_Msg_C_MakeItem.gem = GameContext.Options.GemBalance;
		send_Msg_C_MakeItem.add_item = new MessageDef.Default_EquipmentInfo();
		send_Msg_C_MakeItem.add_item.index = resultItem.Index;
		send_Msg_C_MakeItem.add_item.grade = (int)resultItem.Grade;
		send_Msg_C_MakeItem.add_item.main_attr = resultItem.GetMainAttrBinary();
		send_Msg_C_MakeItem.add_item.attr = resultItem.GetAttrBinary();
		send_Msg_C_MakeItem.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		send_Msg_C_MakeItem.add_item.main_attr_type = resultItem.GetMainAttrType();
		send_Msg_C_MakeItem.add_item.main_attr_value = resultItem.GetMainAttrValue();
		for (int i = 0; i < sacrificeItems.Length; i++)
		{
			if (sacrificeItems[i] != null)
			{
				MessageDef.Default_DelItem default_DelItem = new MessageDef.Default_DelItem();
				default_DelItem.id = sacrificeItems[i].Key;
				send_Msg_C_MakeItem.del_items.Add(default_DelItem);
			}
		}
		GameContext.LoginNetwork.Send(send_Msg_C_MakeItem);
		GameContext.Options.ShardCount -= checker.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		for (int j = 0; j < sacrificeItems.Length; j++)
		{
			if (sacrificeItems[j] != null)
			{
				ItemInventory.Instance.RemoveItem(sacrificeItems[j]);
			}
			sacrificeItems[j] = null;
		}
		UpdateState();
	}

	public void OnClickOkBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		curState = MakeState.Ready;
		EmptyTargetSlot();
		UpdateState();
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Close does nothing while Sending; in ShowResult it acts only after UpdateState has shown
		// StartButton.
		switch (curState)
		{
		case MakeState.Ready:
			ItemInventory.Instance.ResetSacrificeItem();
			base.gameObject.SetActive(false);
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyCloseMakeSetItemPanel");
			break;
		case MakeState.Playing:
			StopProgress();
			break;
		case MakeState.ShowResult:
			if (StartButton.activeSelf)
			{
				OnClickOkBtn();
			}
			break;
		}
	}

	public void UpdateState()
	{
		switch (curState)
		{
		case MakeState.Playing:
			ActionHint.gameObject.SetActive(false);
			MainActionLabel.GetComponent<TweenScale>().enabled = true;
			MainActionLabel.GetComponent<UILocalize>().key = "#MAKINGPANEL_PLAYING";
			MainActionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_PLAYING");
			break;
		case MakeState.Sending:
			MainActionLabel.GetComponent<TweenScale>().enabled = false;
			StartButton.SetActive(false);
			CancelButton.SetActive(false);
			break;
		case MakeState.ShowResult:
			MainActionLabel.GetComponent<TweenScale>().enabled = false;
			MainActionLabel.alpha = 1f;
			MainActionLabel.Text = string.Empty;
			ProgressBar.gameObject.SetActive(false);
			StartButton.SetActive(true);
			CancelButton.SetActive(false);
			break;
		// Ready is the default and restores every widget to its selection layout.
		default:
			MainActionLabel.GetComponent<TweenScale>().enabled = false;
			MainActionLabel.alpha = 1f;
			MainActionLabel.GetComponent<UILocalize>().key = "#MAKINGPANEL_SELECTITEM";
			MainActionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_SELECTITEM");
			ProgressBar.gameObject.SetActive(false);
			SuccessEffect.gameObject.SetActive(false);
			FailureEffect.gameObject.SetActive(false);
			StartButton.SetActive(false);
			CancelButton.SetActive(true);
			ActionHint.gameObject.SetActive(true);
			CostLabel.Text = checker.Value.ToString("#,0");
			break;
		}
	}

	/// <summary>
	/// Returns true when the item was removed from or placed in a slot, false when rejected. A
	/// click during ShowResult first returns the panel to Ready so a new craft can begin.
	/// </summary>
	public bool SetSacrificeItem(ItemInventory.Item item)
	{
		if (curState == MakeState.ShowResult)
		{
			curState = MakeState.Ready;
			EmptyTargetSlot();
			UpdateState();
		}
		if (curState != MakeState.Ready)
		{
			return false;
		}
		for (int i = 0; i < sacrificeItems.Length; i++)
		{
			// Clicking an already placed item toggles it out of its slot.
			if (item == sacrificeItems[i])
			{
				item.IsMarked = false;
				sacrificeItems[i] = null;
				if (IsEmptySacrifice())
				{
					EmptyTargetSlot();
				}
				UpdateState();
				return true;
			}
		}
		ItemInventory.EquipmentItem itemEquipment = (ItemInventory.EquipmentItem)item;
		int index = itemEquipment.Info.Quality;
		int num = itemEquipment.Info.Tier;
		int num2 = 0;
		// Quality 0 has no set and is rejected.
		if (index == 0)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MAKINGPANEL_MSG_SAMESETITEM");
			return false;
		}
		num2 = GetSacrificeCnt();
		if (num2 >= 3)
		{
			return false;
		}
		for (int i = 0; i < sacrificeItems.Length; i++)
		{
			if (sacrificeItems[i] != null)
			{
				itemEquipment = (ItemInventory.EquipmentItem)sacrificeItems[i];
				if (itemEquipment.Index == num)
				{
					return false;
				}
				// All sacrifices must share the same Quality, which is then used as the set id.
				if (itemEquipment.Info.Quality != index)
				{
					EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MAKINGPANEL_MSG_SAMESETITEM");
					return false;
				}
			}
		}
		for (int j = 0; j < sacrificeItems.Length; j++)
		{
			if (sacrificeItems[j] == null)
			{
				num2++;
				item.IsMarked = true;
				sacrificeItems[j] = item;
				break;
			}
		}
		// num2 counted the pieces before this one and was incremented on placement, so 3 means the
		// slots have just become full.
		if (num2 == 3)
		{
			List<int> setItems = new List<int>();
			if (!GameDataTables.Instance.GetSetItems(index, ref setItems))
			{
				return true;
			}
			if (setItems.Count != 4)
			{
				return true;
			}
			// Walking backwards keeps RemoveAt from skipping entries. Example: set {A,B,C,D} with
			// sacrifices A, C and D leaves {B}, and B becomes the target.
			for (int num3 = setItems.Count - 1; num3 >= 0; num3--)
			{
				for (int j = 0; j < sacrificeItems.Length; j++)
				{
					if (sacrificeItems[j] != null && setItems[num3] == sacrificeItems[j].Index)
					{
						setItems.RemoveAt(num3);
						break;
					}
				}
			}
			// If the pieces do not leave exactly one set member, the target slot is left unchanged
			// and the selection still counts as accepted.
			if (setItems.Count != 1)
			{
				return true;
			}
			curTargetIndex = setItems[0];
			ItemData value = null;
			if (GameDataTables.Instance.ItemsById.TryGetValue(curTargetIndex, out value))
			{
				TargetIcon.gameObject.SetActive(true);
				TargetNameLabel.Text = GameDataTables.Instance.GetDisplayName(value);
				TargetIcon.SpriteName = value.IconName;
				TargetIcon.Color = GameDataTables.Instance.GetIconColor(value);
				GradeIcon.Color = GameDataTables.Instance.GetGradeColor(value.Count);
			}
		}
		UpdateState();
		return true;
	}
}
