/*
 * Handles a tap on an ad reward button. It first checks availability and inventory space, then
 * reports the claim to the server, stamps the claim time and advances StoryStage. It then grants
 * currentReward according to its Amount code. Codes 0–3 and 16 add to a counter and refresh money
 * displays, codes 4–15 open RandomItemPanel, and UpdateState runs last so the button reflects the
 * changed options.
 */
using UnityEngine;

public partial class AdRewardButton : MonoBehaviour {
	private void OnClick() {
		if (!IsPossible())
		{
			return;
		}
		
		if (!isAvailable)
		{
			return;
		}
		
		// Codes 0–3 only raise a counter, so they skip the space check. Every other code,
		// including 16, must pass one: code 14 checks the skill inventory, and the rest check the
		// item inventory.
		if (this.currentReward.Amount != 0 && this.currentReward.Amount != 1 && this.currentReward.Amount != 2 && this.currentReward.Amount != 3 )
		{
			if (this.currentReward.Amount == 14)
			{
				if ( ItemInventory.Instance.IsSkillFull() )
				{
					MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
					return ;
				}
			}
			else if ( ItemInventory.Instance.IsFull() )
			{
				MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
				return ;
			}			
		}
		
		// The packet is sent before any counter changes, so its gem, gold, key and herb fields
		// carry the balances from before this reward is added.
		MessageDef.Send_Msg_C_ADReward msg = new MessageDef.Send_Msg_C_ADReward();
		msg.ad_type = 10;
		msg.value = currentReward.RewardId;
		msg.value2 = 0;
		msg.gem = GameContext.Options.GemBalance;
		msg.gold = GameContext.Options.CoinCount;
		msg.key = GameContext.Options.KeyCount;
		msg.herb = GameContext.Options.HerbCount;
		
		GameContext.LoginNetwork.Send(msg);
		// Bonus is set to the current Unix timestamp, recording when this reward was claimed.
		GameContext.Options.Bonus = GameContext.UniversalTimeToUnixTimeStamp();
		// StoryStage cycles from 1 up to the attendance maximum. With a maximum of 7, stage 7
		// wraps back to 1, while stage 3 becomes 4.
		if (GameDataTables.Instance.GetAttendanceMaxDay() <= GameContext.Options.StoryStage)
		{
			GameContext.Options.StoryStage = 1;
		}
		else
		{
			GameContext.Options.StoryStage = GameContext.Options.StoryStage + 1;
		}
		
		switch (this.currentReward.Amount)
		{
		case 0:
			GameContext.Options.CoinCount += this.currentReward.Currency;
			MessagePopup.SimpleRewardMsg("#MSG_GIVEGOLD", 0, this.currentReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Money", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 1:
			GameContext.Options.GemBalance += this.currentReward.Currency;
			MessagePopup.SimpleRewardMsg("#MSG_GIVEGEM", 1, this.currentReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Gem", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 2:
			GameContext.Options.KeyCount += this.currentReward.Currency;
			MessagePopup.SimpleRewardMsg("#MSG_GIVEKEY", 2, this.currentReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Key", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 3:
			GameContext.Options.HerbCount += this.currentReward.Currency;
			MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, this.currentReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Herb", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		// Codes 4–13 map to slot kinds 15–24 (code plus 11) and pass Currency as the last panel
		// argument. Code 14 passes null instead, and code 15 uses the costume slot kind.
		case 4:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 5:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 6:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 7:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 8:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 9:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 10:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 11:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 12:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 13:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 14:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
			break;
		case 15:
			UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, (ChestPanel.OpenMode)2, this.currentReward.Currency);
			break;
		case 16:
			GameContext.Options.ShardCount += this.currentReward.Currency;
			MessagePopup.SimpleRewardMsg("#MSG_GIVESHARD", 16, this.currentReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Shard", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		}
		
		// Runs on every path that reaches the grant, so the button is refreshed from the updated
		// options.
		UpdateState();
	}
}
