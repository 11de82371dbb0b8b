/*
 * Shows the attendance reward panel. It builds one list item per attendance entry, scrolls the
 * list toward the player's stage, and tracks the next reward record that can be claimed.
 * UpdateState picks the first CostRecords entry whose RewardId is above PvpLevel, which holds the
 * last claimed RewardId. It then compares that entry with ArenaLevel to show a claimable, waiting
 * or finished message. RegularlyAttendanceBtn claims that record, sends it over LoginNetwork,
 * grants it locally and refreshes through UpdateState, as the EVENT_NotifyAttendance listener also
 * does while the panel is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AttendancePanel : UiPanel
{	
	public UIScrollView ScrollView;
	public UIGrid ItemGrid;
	public UILabel MessageLabel;
	public UISprite RewardButton;
	public UILabel RewardLabel;
	
	/// <summary>
	/// Next unclaimed reward record, set only by UpdateState; it is null once no record is left,
	/// which makes the claim button do nothing beyond its click sound.
	/// </summary>
	RewardData mRewardData;

	[System.Diagnostics.DebuggerHidden]
	private IEnumerator CoAutoScroll()
	{
		yield return new WaitForSeconds(0.15f);
		
		// Early stages and the final attendance day keep the list at its top offset; other stages
		// move it down by whole rows.
		if (GameContext.Options.StoryStage < 14 || GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage))
		{
			SpringPanel.Begin(this.ScrollView.gameObject, new Vector3(-10f, 56f, 0f), 13f);
		}
		else
		{
			// (StoryStage - 7) / 7 is integer division, so stages 14 to 20 give one row and 21 to
			// 27 give two; for example, stage 20 scrolls to y = 56 + cellHeight.
			SpringPanel.Begin(this.ScrollView.gameObject, new Vector3(-10f, 56f + (GameContext.Options.StoryStage - 7) / 7 * this.ItemGrid.cellHeight, 0f), 100f);
		}
	}

	public override void Awake()
	{
		base.Awake();

        // Items are built once per panel instance; closing destroys the panel, so a rebuilt list
        // needs a new instance.
        GameObject obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/AttendancePanelItem", false);
		for (int count = 0; count < GameDataTables.Instance.AttendanceEntries.Count; ++count)
		{
			GameObject gameObject = GameObject.Instantiate<GameObject>(obj);
			gameObject.transform.parent = this.ItemGrid.transform;
			// Reparenting keeps world scale, so local scale is reset to match the grid.
			gameObject.transform.localScale = Vector3.one;
			gameObject.GetComponent<AdRewardButton>().Init(GameDataTables.Instance.AttendanceEntries[count]);
		}

		// Lays the new children out in grid cells, which the cellHeight offset in CoAutoScroll
		// relies on.
		this.ItemGrid.Reposition();
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_NotifyAttendance", new VoidCallback(OnNotifyAttendance));
		
        UpdateState();

        // Each enable refreshes the message and re-runs the delayed scroll.
        StartCoroutine("CoAutoScroll");
	}
	
	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyAttendance", new VoidCallback(OnNotifyAttendance));
	}	

	void Update()
	{
		if(this.IsEscape()){
			OnClickCloseBtn();
		}
	}

	void OnNotifyAttendance()
	{
		UpdateState();
	}

	void UpdateState()
	{
		RewardData _on = null;
		mRewardData = null;

		// The first record in list order with RewardId above PvpLevel is taken; with PvpLevel 5
		// and RewardIds 3, 7, 10, the record with 7 is chosen.
		for (int i = 0; i < GameDataTables.Instance.CostRecords.Count; ++i)
		{
			_on = GameDataTables.Instance.CostRecords[i];
			if (GameContext.Options.PvpLevel < _on.RewardId)
			{
				mRewardData = _on;
				break;
			}
		}

		if (mRewardData == null)
		{
			// Every record is claimed, so the finishing message is shown and type -1 hides the
			// reward icon.
			MessageLabel.text = string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINDAYEND"), GameContext.Options.ArenaLevel);
			MessageLabel.color = Color.white;
			SetReward(-1, 0);
		}
		else
		{
			// The second test always holds for the selected record; the reward is claimable once
			// ArenaLevel reaches its RewardId.
			if (mRewardData.RewardId <= GameContext.Options.ArenaLevel && GameContext.Options.PvpLevel < mRewardData.RewardId)
			{
				MessageLabel.text = GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD_NOW");
				MessageLabel.color = Color.green;
				// Amount is passed as the type and Currency as the count, as in the claim switch.
				SetReward(mRewardData.Amount, mRewardData.Currency);
			}
			else
			{
				// Days left until unlock; for example, RewardId 10 with ArenaLevel 7 gives 3.
				int _remain = mRewardData.RewardId - GameContext.Options.ArenaLevel;
				MessageLabel.text = string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINDAY"), GameContext.Options.ArenaLevel, _remain);
				MessageLabel.color = Color.white;
				SetReward(mRewardData.Amount, mRewardData.Currency);
			}
		}
	}

	void SetReward(int _type, int _cnt)
	{
		RewardButton.gameObject.SetActive(true);
		RewardLabel.gameObject.SetActive(true);
		// Only type 1 shows an icon and count; every other type, including -1, hides both objects
		// again.
		switch (_type)
		{
			case 1:
				// gem
				RewardButton.icon = "gem";
				// #,0 adds group separators, so 1500 shows as x 1,500 under a comma-grouping
				// culture.
				RewardLabel.text = "x " + _cnt.ToString("#,0");
				break;
			default:
				RewardButton.gameObject.SetActive(false);
				RewardLabel.gameObject.SetActive(false);
				break;
		}
	}

	public void RegularlyAttendanceBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		// These three guards repeat UpdateState's claimable test: a record exists, ArenaLevel has
		// reached it, and it is not yet claimed.
		if (mRewardData == null)
		{
			return;
		}

		if (mRewardData.RewardId > GameContext.Options.ArenaLevel)
		{
			return;
		}

		if (GameContext.Options.PvpLevel >= mRewardData.RewardId)
		{
			return;
		}
		
		SoundManager.Instance.PlaySND("PickLegend", 0f);

		MessageDef.Send_Msg_C_ADReward _msg = new MessageDef.Send_Msg_C_ADReward();
		_msg.ad_type = 11;
		// Balances are sent as they stand before this reward is added below.
		_msg.value = GameContext.Options.ArenaLevel;
		_msg.value2 = mRewardData.RewardId;
        _msg.gem = GameContext.Options.GemBalance;
        _msg.gold = GameContext.Options.CoinCount;
        _msg.key = GameContext.Options.KeyCount;
        _msg.herb = GameContext.Options.HerbCount;

		GameContext.LoginNetwork.Send(_msg);

		// Recording the claim first makes a repeated click stop at the last guard and moves
		// UpdateState to the next record.
		GameContext.Options.PvpLevel = mRewardData.RewardId;

		// Amount picks the reward kind and Currency its quantity; kinds 0 to 3 add to a balance
		// and fire EVENT_UpdateMoney.
		switch (mRewardData.Amount)
		{
			case 0:
				// gold
				GameContext.Options.CoinCount += mRewardData.Currency;
				MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), mRewardData.RewardId), 0, mRewardData.Currency, 0f);
				SoundManager.Instance.PlaySND("Money", 0f);
				EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
				break;
			case 1:
				// gem
				GameContext.Options.GemBalance += mRewardData.Currency;
				MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), mRewardData.RewardId), 1, mRewardData.Currency, 0f);
				SoundManager.Instance.PlaySND("Gem", 0f);
				EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
				break;
			case 2:
				// key
				GameContext.Options.KeyCount += mRewardData.Currency;
				MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), mRewardData.RewardId), 2, mRewardData.Currency, 0f);
				SoundManager.Instance.PlaySND("Key", 0f);
				EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
				break;
			case 3:
				// herb
				GameContext.Options.HerbCount += mRewardData.Currency;
				MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), mRewardData.RewardId), 3, mRewardData.Currency, 0f);
				SoundManager.Instance.PlaySND("Herb", 0f);
				EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
				break;
			case 4:
				// Kinds 4 to 13 open RandomItemPanel with slot kind Amount + 11; for example,
				// Amount 4 gives 15.
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 5:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 6:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 7:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 8:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 9:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 10:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 11:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 12:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 13:
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, mRewardData.Currency);
				break;
			case 14:
				// Kind 14 passes null instead of Currency; kinds above 14 grant nothing but still
				// count as claimed.
				UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
				break;
		}

		// Shows the message and icon for the next record.
		UpdateState();
	}

	public void OnClickCloseBtn()
	{
		// Destroying the object also disables it, so OnDisable removes the attendance listener.
		Hide();
		
		Destroy(this.gameObject);
	}
}
