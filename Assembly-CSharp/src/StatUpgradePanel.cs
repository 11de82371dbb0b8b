/*
 * Runs a stat-upgrade panel in one of two modes, main stats or special stats, chosen by the mode
 * field. Start builds child rows from prefabs, each given a stat type id. OnEnable subscribes to
 * the mode's notify event and refreshes labels and button visibility from GameContext.Options and
 * StatManager. Upgrade clicks check stage gates, caps and balances, send a request over
 * LoginNetwork, then deduct the cost locally and fire events so listening panels, this one
 * included, refresh. Redistribution has two steps: paying gems sets StatManager's Active flag and
 * zeroes the slots, then OK sends the new allocation once no points remain.
 */
using UnityEngine;

public class StatUpgradePanel : MonoBehaviour
{
	/// <summary>
	/// Picks which rows Start creates, which notify event OnEnable and OnDisable use, and which
	/// refresh method runs.
	/// </summary>
	public enum UpgradeMode : int
	{
		MainStat = 1,
		SpecialStat = 2,
	}

	public UIGrid itemGrid;
	public UILabel levelLabel;
	public UILabel goldCostLabel;
	public UILabel gemCostLabel;
	public UILabel redistributeLabel;

	public GameObject upgradeButtonRoot;
	public GameObject redistributionRoot;
	public GameObject cancelButtonRoot;
	public GameObject okButtonRoot;
	public GameObject resetButtonRoot;
	public GameObject remainBadgeRoot;

	public UILabel remainCountLabel;

	public UIGrid extraItemRoot;

	public UILabel descriptionLabel;
	public UILabel maxValueLabel;

	public GameObject spareRoot;
	public GameObject warningRoot;

	/// <summary>
	/// Read in Start, OnEnable and OnDisable, so changing it while the panel is enabled makes
	/// OnDisable remove a listener from a different event than the one added.
	/// </summary>
	public UpgradeMode mode = UpgradeMode.MainStat;

	/// <summary>
	/// The three cost fields are shared state. The refresh methods set them, and the click handlers
	/// check balances against them and deduct them. gemCost is set only in UpdateStateForEtc, and
	/// herbCost only on the main-stat path.
	/// </summary>
	ProtectedInt goldCost = new ProtectedInt(0);
	ProtectedInt gemCost = new ProtectedInt(0);
	ProtectedInt herbCost = new ProtectedInt(0);
	
	// Use this for initialization
	void Start ()
	{
		GameObject prefab = null;
		// Holds up to nine type ids. Main mode fills four and special mode fills five, and icnt
		// both counts the filled entries and bounds the creation loops.
		int[] arrTypes = new int[9];
		int icnt = 0;
	
		if (mode == UpgradeMode.MainStat)
		{
			prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/UpgradeStatsPanelMainStat", false);

			arrTypes[icnt++] = 18;
			arrTypes[icnt++] = 19;
			arrTypes[icnt++] = 20;
			arrTypes[icnt++] = 21;		

			for (int i=0; i < icnt; ++i)
			{
				GameObject child = (GameObject)Instantiate(prefab);
				child.transform.parent = itemGrid.transform;
				// Setting transform.parent keeps the world transform, so local scale is reset to
				// one to undo the parent's scale on the new row.
				child.transform.localScale = Vector3.one;
				child.GetComponent<StatUpgradePanel2>().Init(arrTypes[i]);
			}
		}
		else if (mode == UpgradeMode.SpecialStat)
		{
			prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/UpgradeStatsPanelStat", false);
			arrTypes[icnt++] = 3;
			arrTypes[icnt++] = 4; 
			arrTypes[icnt++] = 41;
			arrTypes[icnt++] = 6;
			arrTypes[icnt++] = 44;

			for (int i=0; i < icnt; ++i)
			{
				GameObject child = (GameObject)Instantiate(prefab);
				child.transform.parent = itemGrid.transform;
				child.transform.localScale = Vector3.one;
				child.GetComponent<StatUpgradePanel2>().Init(arrTypes[i]);
			}

			// Special mode also adds two rows from a different prefab under extraItemRoot. Their
			// ids, 148 and 149, are the same SpecialSlot keys that redistribution clears and
			// sends.
			prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/UpgradeStatsPanelSpecialStat", false);
			GameObject child2 = (GameObject)Instantiate(prefab);
			child2.transform.parent = extraItemRoot.transform;
			child2.transform.localScale = Vector3.one;
			child2.GetComponent<StatUpgradePanel2>().Init(148);

			GameObject child3 = (GameObject)Instantiate(prefab);
			child3.transform.parent = extraItemRoot.transform;
			child3.transform.localScale = Vector3.one;
			child3.GetComponent<StatUpgradePanel2>().Init(149);
		}
		
		// Only itemGrid is repositioned; the rows under extraItemRoot are left where they were
		// placed.
		itemGrid.Reposition();
	}
	
	void OnEnable()
	{
		if (mode == UpgradeMode.MainStat)
		{
			// Subscribing and refreshing on every enable means a reopened panel shows current
			// values. UpgradeMainStat fires this same event, which brings control back to
			// UpdateState.
			EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeMainStat", new VoidCallback(OnNotifyUpgradeMainStat));
			UpdateState();
		}
		else
		{
			EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeSpecialStat", new VoidCallback(OnNotifyUpgradeSpecialStat));
			UpdateStateForEtc();
		}
	}
	
	void OnDisable()
	{
		if (mode == UpgradeMode.MainStat)
		{
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeMainStat", new VoidCallback(OnNotifyUpgradeMainStat));
		}
		else
		{
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeSpecialStat", new VoidCallback(OnNotifyUpgradeSpecialStat));
		}
	}
	
	void UpdateState ()
	{
		// The cap on main-stat level depends on RewardStage, and DropCount is the current level
		// compared against it.
		int iMaxStat = GameDataTables.Instance.GetUpgradeMainStstsMax(GameContext.Options.RewardStage);
			
		// Upgradable Stat
		levelLabel.text = string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_BASESTATLEVEL"), GameContext.Options.DropCount, iMaxStat);
			
		maxValueLabel.text = 100.ToString("#,0");

		// Cancel is shown only when GetCurMainStats is positive and no redistribution is in
		// progress.
		if (0 < StatManager.Instance.GetCurMainStats())
		{
			cancelButtonRoot.SetActive(!StatManager.Instance.MainActive);
		}
		else
		{
			cancelButtonRoot.SetActive(false);
		}
		
		// The redistribution, OK and Reset roots are all shown together only while MainActive is
		// true.
		redistributionRoot.SetActive(StatManager.Instance.MainActive);
		okButtonRoot.SetActive(StatManager.Instance.MainActive);
		resetButtonRoot.SetActive(StatManager.Instance.MainActive);
		
		// The badge appears only for a positive remainder. At zero or below it is hidden, and the
		// label keeps its old text.
		int remainPoint = StatManager.Instance.GetRemainMainStats();
		if (0 < remainPoint)
		{
			remainCountLabel.text = remainPoint.ToString();
			remainBadgeRoot.SetActive(true);
		}
		else
		{
			remainBadgeRoot.SetActive(false);
		}
		
		// These are the costs of the next single level at the current DropCount, using the same
		// table lookups that UpgradeMainStat sums.
		goldCost.Value = GameDataTables.Instance.GetUpgradeMainStatGoldCost(GameContext.Options.DropCount);
		herbCost.Value = GameDataTables.Instance.GetUpgradeMainStatHerbCost(GameContext.Options.DropCount);

		// There are three states: redistributing, below cap, and at cap. For example, with a cap
		// of 200 and DropCount 195 the gap is 5, so warningRoot is hidden. At DropCount 150 the
		// gap is 50, so it is shown.
		if (StatManager.Instance.MainActive == true)
		{
			upgradeButtonRoot.SetActive(false);
			redistributeLabel.gameObject.SetActive(true);
			redistributeLabel.text = GameContext.GetLocalizeString("#ABILITYPANEL_REDISTRIBUTION");
		}
		else if (GameContext.Options.DropCount < iMaxStat)
		{
			upgradeButtonRoot.SetActive(true);
			
			if (iMaxStat - GameContext.Options.DropCount < 10)
			{
				warningRoot.SetActive(false);
			}
			else
			{
				warningRoot.SetActive(true);
			}

			redistributeLabel.gameObject.SetActive(false);
			goldCostLabel.text = goldCost.Value.ToString("#,0");
			// In this mode the gem cost label displays the herb cost.
			gemCostLabel.text = herbCost.Value.ToString("#,0");
		}
		else
		{
			upgradeButtonRoot.SetActive(false);
			redistributeLabel.gameObject.SetActive(true);
			redistributeLabel.text = GameContext.GetLocalizeString("#ABILITYPANEL_MAXLEVEL");
		}
	}
	
	/// <summary>
	/// Mirrors UpdateState for special stats. ExtraSlot is used as the level, SpecialActive as the
	/// redistribution flag, and descriptionLabel as the status text.
	/// </summary>
	void UpdateStateForEtc()
	{
		int iMaxStat = GameDataTables.Instance.GetSpecialStstsMax(GameContext.Options.RewardStage);
			
		levelLabel.text = string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_SPECIALSTATS"),
												GameContext.Options.ExtraSlot, iMaxStat);
		
		maxValueLabel.text = 300.ToString("#,0");

		if (0 < StatManager.Instance.GetCurSpecialStats())
		{
			cancelButtonRoot.SetActive(!StatManager.Instance.SpecialActive);
		}
		else
		{
			cancelButtonRoot.SetActive(false);
		}
		
		redistributionRoot.SetActive(StatManager.Instance.SpecialActive);
		okButtonRoot.SetActive(StatManager.Instance.SpecialActive);
		resetButtonRoot.SetActive(StatManager.Instance.SpecialActive);
		
		int remainPoint = StatManager.Instance.GetRemainSpecialStats();
		if (0 < remainPoint)
		{
			remainCountLabel.text = remainPoint.ToString();
			remainBadgeRoot.SetActive(true);
		}
		else
		{
			remainBadgeRoot.SetActive(false);
		}
				
		// Costs are fixed by tier. At ExtraSlot 1000 or more a level costs 10,000,000 gold and 200
		// gems; below that it costs 3,000,000 gold and 50 gems. OnClickUpgradeSpecialBtn charges
		// exactly these values.
		if (1000 <= GameContext.Options.ExtraSlot)
		{
			goldCost.Value = 10000000;
			gemCost.Value = 200;
		}
		else
		{
			goldCost.Value = 3000000;
			gemCost.Value = 50;
		}
				
		if (StatManager.Instance.SpecialActive == true)
		{
			upgradeButtonRoot.SetActive(false);
			descriptionLabel.text = GameContext.GetLocalizeString("#ABILITYPANEL_REDISTRIBUTION");
		}
		else if (GameContext.Options.ExtraSlot < iMaxStat)
		{
			// Below the cap, the upgrade button appears only from RewardStage 400. Under that
			// stage the description text is shown instead, but the costs are still displayed.
			if (400 <= GameContext.Options.RewardStage)
			{
				upgradeButtonRoot.SetActive(true);
				descriptionLabel.text = string.Empty;
			}
			else
			{
				upgradeButtonRoot.SetActive(false);
				descriptionLabel.text = GameContext.GetLocalizeString("#ABILITYPANEL_SPECIALSTATS_DESC");
			}

			goldCostLabel.text = goldCost.Value.ToString("#,0");
			gemCostLabel.text = gemCost.Value.ToString("#,0");
		}
		else
		{
			upgradeButtonRoot.SetActive(false);
			descriptionLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Buys cnt levels at once. A non-positive cnt returns at once. A purchase that would pass the
	/// cap returns without a message: with a cap of 200, DropCount 195 and cnt 10, the total of 205
	/// exceeds 200 and nothing happens.
	/// </summary>
	void UpgradeMainStat(int cnt)
	{
		if (cnt <= 0)
			return;

		int iMaxStat = GameDataTables.Instance.GetUpgradeMainStstsMax(GameContext.Options.RewardStage);
		if (iMaxStat < GameContext.Options.DropCount + cnt)
			return;
		
		// Resets the costs, then sums the per-level costs for levels DropCount through
		// DropCount+cnt-1. For example, DropCount 40 with cnt 10 adds the table entries for levels
		// 40 to 49.
		goldCost.Value = 0;
		herbCost.Value = 0;

		for (int i=0; i < cnt; ++i)
		{
			goldCost.Value += GameDataTables.Instance.GetUpgradeMainStatGoldCost(GameContext.Options.DropCount + i);
			herbCost.Value += GameDataTables.Instance.GetUpgradeMainStatHerbCost(GameContext.Options.DropCount + i);
		}
		
		// Money Check
		if (0 < goldCost.Value)
		{
			// The balance must cover the summed total. A total of zero or less for either gold or
			// herbs is treated as an error and aborts the purchase.
			if (GameContext.Options.CoinCount < goldCost.Value)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
				return;
			}
		}
		else
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		
		if (0 < herbCost.Value)
		{
			if (GameContext.Options.HerbCount < herbCost.Value)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_HERB", true);
				return;
			}
		}
		else
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		
		
		// The request carries the balances from before deduction. The local balances are reduced
		// right after Send, and no reply is awaited here.
		MessageDef.Send_Msg_C_UpgradeStats req = new MessageDef.Send_Msg_C_UpgradeStats();
		req.type = 18;
		req.gem = GameContext.Options.GemBalance;
		req.gold = GameContext.Options.CoinCount;
		req.herb = GameContext.Options.HerbCount;
		req.cnt = cnt;
			
		GameContext.LoginNetwork.Send(req);
		
		if (0 < goldCost.Value)
		{
			GameContext.Options.CoinCount -= goldCost.Value;
		}
		if (0 < herbCost.Value)
		{
			GameContext.Options.HerbCount -= herbCost.Value;
		}
		// Raising DropCount and then firing the notify event makes UpdateState recompute the
		// next-level costs and the cap state.
		GameContext.Options.DropCount += cnt;
		
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpgradeMainStat");
	}
	
	void OnNotifyUpgradeMainStat ()
	{
		UpdateState();
	}
	
	void OnNotifyUpgradeSpecialStat ()
	{
		UpdateStateForEtc();
	}
	
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Stats are updated in the inventory before the panel hides. Hiding triggers OnDisable,
		// which unsubscribes from the notify event.
		ItemInventory.Instance.UpdateStat();
		this.gameObject.SetActive(false);
	}
	
	public void OnClickUpgrade1Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		// Main upgrades need RewardStage 50. During a main redistribution the click is ignored
		// without a message.
		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}
		
		if (StatManager.Instance.MainActive == true)
		{
			return;
		}

		UpgradeMainStat(1);
	}
	
	public void OnClickUpgrade10Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		if (StatManager.Instance.MainActive == true)
		{
			return;
		}
		
		// The ten-level purchase asks for confirmation first. OnAskResultUpgrade10 proceeds only
		// when the choice index is 1.
		MessagePopup.SimpleYesNoMsgWithoutLocalize(GameContext.GetLocalizeString("#MSG_ASK_UPGRADESTATS_10"), new MessagePopup.ChoiceCallback(OnAskResultUpgrade10));
	}
		
	void OnAskResultUpgrade10(int index)
	{
		if (index == 1)
		{
			UpgradeMainStat(10);
		}
	}
	
	public void OnClickUpgradeSpecialBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (GameContext.Options.RewardStage < 400)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_SPECIAL", true);
			return;
		}
		
		int iMaxStat = GameDataTables.Instance.GetSpecialStstsMax(GameContext.Options.RewardStage);
		// This cap check fails without a message when one more level would exceed the special cap.
		if (iMaxStat < GameContext.Options.ExtraSlot + 1)
			return;
		
		// While StatSetPanel.IsEventBound is true, no upgrade happens. Answering yes in the popup
		// only clears the flag, so the player has to click again to buy.
		if (StatSetPanel.IsEventBound == true)
		{
			MessagePopup.SimpleYesNoMsg("#MSG_UPGRADESTATGEMLOCK", new MessagePopup.ChoiceCallback(OnAskGemResult));
			return;
		}
		
		// Money Check
		if (0 < goldCost.Value && GameContext.Options.CoinCount < goldCost.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			return;
		}
		
		if (0 < gemCost.Value && GameContext.Options.GemBalance < gemCost.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		
		// Reaching this point with both costs still at their initial zero triggers this error.
		if (goldCost.Value == 0 && gemCost.Value == 0)
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		
		MessageDef.Send_Msg_C_UpgradeStats req = new MessageDef.Send_Msg_C_UpgradeStats();
		// Each click sends cnt 1, so ExtraSlot rises by exactly one per successful purchase.
		req.type = 148;
		req.gem = GameContext.Options.GemBalance;
		req.gold = GameContext.Options.CoinCount;
		req.herb = GameContext.Options.HerbCount;
		req.cnt = 1;
		
		GameContext.LoginNetwork.Send(req);
		
		if (0 < goldCost.Value)
		{
			GameContext.Options.CoinCount -= goldCost.Value;
		}
		if (0 < gemCost.Value)
		{
			GameContext.Options.GemBalance -= gemCost.Value;
		}
		GameContext.Options.ExtraSlot++;
		
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpgradeSpecialStat");
	}
	
	void OnAskGemResult(int index)
	{
		if (index == 1)
		{
			StatSetPanel.IsEventBound = false;
		}
	}
	
	public void OnClickSpecialStatRedistributionBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (GameContext.Options.RewardStage < 400)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_SPECIAL", true);
			return;
		}
		
		// A special redistribution needs at least one special level and is blocked while one is
		// already active.
		if (GameContext.Options.ExtraSlot <= 0)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_MAINSTATLEVEL", true);
			return;
		}
		
		if (StatManager.Instance.SpecialActive == true)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_REMAINSTATS", true);
			return;
		}
		
		// CheckCost
		if (GameContext.Options.GemBalance < 300)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}				

		// The 300-gem fee is checked before the popup and deducted only in the result handler.
		MessagePopup.AskCostMsg( "#MSG_ASK_SPECIALSTATREDISTRIBUTION"
											, 300, 0, new MessagePopup.ChoiceCallback(OnAskSpecialStatRedistributionResult));
	}
	
	/// <summary>
	/// On confirmation, this sends the gem balance from before deduction, then takes 300 gems. It
	/// enters the active state and zeroes both special slots, so points must be allocated again
	/// before OK is accepted.
	/// </summary>
	void OnAskSpecialStatRedistributionResult(int index)
	{
		if (index == 1)
		{
			MessageDef.Send_Msg_C_SpecialStatRedistribution req = new MessageDef.Send_Msg_C_SpecialStatRedistribution();
			req.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(req);

			GameContext.Options.GemBalance -= 300;	
								
			StatManager.Instance.SpecialActive = true;
			StatManager.Instance.SpecialSlot[148] = 0;
			StatManager.Instance.SpecialSlot[149] = 0;
			

			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySpecialStatRedistribution");
			UpdateStateForEtc();
		}
	}
	
	/// <summary>
	/// Accepted only while active and once GetRemainSpecialStats reaches zero. Slot 148 is sent as
	/// hand_damage and slot 149 as damage_extinction, and then the active state ends.
	/// </summary>
	public void OnClickSpecialStatRedistributionOkBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (StatManager.Instance.SpecialActive == false)
			return;
		
		if (0 < StatManager.Instance.GetRemainSpecialStats())
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_REMAINSTATS", true);
			return;
		}
		
		MessageDef.Send_Msg_C_SpecialStatRedistributionConfirm req = new MessageDef.Send_Msg_C_SpecialStatRedistributionConfirm();
		
		req.hand_damage = StatManager.Instance.SpecialSlot[148];
		req.damage_extinction = StatManager.Instance.SpecialSlot[149];
		
		GameContext.LoginNetwork.Send(req);
		
		StatManager.Instance.SpecialActive = false;
		
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySpecialStatRedistribution");
		UpdateStateForEtc();
	}
	
	/// <summary>
	/// Zeroes both special slots but leaves SpecialActive true. The panel stays in allocation mode
	/// and no gems are returned.
	/// </summary>
	public void OnClickSpecialStatRedistributionCancelBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (StatManager.Instance.SpecialActive == false)
			return;
		
		StatManager.Instance.SpecialSlot[148] = 0;
		StatManager.Instance.SpecialSlot[149] = 0;
		
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySpecialStatRedistribution");
		UpdateStateForEtc();
	}
	
	/// <summary>
	/// Mirrors the special flow for main stats. It requires RewardStage 50 and a DropCount above
	/// zero, and charges a 100-gem fee.
	/// </summary>
	public void OnClickRedistributionBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}
		
		if (GameContext.Options.DropCount <= 0)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_MAINSTATLEVEL", true);
			return;
		}
		
		if (StatManager.Instance.MainActive == true)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_REMAINSTATS", true);
			return;
		}
		
		// CheckCost
		if (GameContext.Options.GemBalance < 100)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		
		MessagePopup.AskCostMsg( "#MSG_ASK_REDISTRIBUTION"
						        , 100, 0, new MessagePopup.ChoiceCallback(OnAskRedistributionResult));
	}
	
	void OnAskRedistributionResult(int index)
	{
		if (index == 1)
		{
			MessageDef.Send_Msg_C_MainStatRedistribution req = new MessageDef.Send_Msg_C_MainStatRedistribution();
						
			req.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(req);
			
			GameContext.Options.GemBalance -= 100;
			
			// All four main slots created in Start are zeroed, so every point has to be placed
			// again.
			StatManager.Instance.MainActive = true;
			StatManager.Instance.MainSlot[18] = 0;
			StatManager.Instance.MainSlot[19] = 0;
			StatManager.Instance.MainSlot[20] = 0;
			StatManager.Instance.MainSlot[21] = 0;
			
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyMainStatRedistribution");
			UpdateState();
		}
	}
	
	/// <summary>
	/// Sends slots 18 to 21 as str, dex, int and stm once no points remain. The @ prefix lets a
	/// field named with the keyword int be used as an identifier.
	/// </summary>
	public void OnClickOkBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (StatManager.Instance.MainActive == false)
			return;
		
		if (0 < StatManager.Instance.GetRemainMainStats())
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_REMAINSTATS", true);
			return;
		}
		
		MessageDef.Send_Msg_C_MainStatRedistributionConfirm req = new MessageDef.Send_Msg_C_MainStatRedistributionConfirm();
		
		req.str = StatManager.Instance.MainSlot[18];
		req.dex = StatManager.Instance.MainSlot[19];
		req.@int = StatManager.Instance.MainSlot[20];
		req.stm = StatManager.Instance.MainSlot[21];
		
		GameContext.LoginNetwork.Send(req);
		
		StatManager.Instance.MainActive = false;
		
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyMainStatRedistribution");
		UpdateState();
	}
	
	/// <summary>
	/// Clears the four main slots while keeping MainActive true. The allocation starts over and the
	/// fee is not refunded.
	/// </summary>
	public void OnClickCancelBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if (StatManager.Instance.MainActive == false)
			return;

		StatManager.Instance.MainSlot[18] = 0;
		StatManager.Instance.MainSlot[19] = 0;
		StatManager.Instance.MainSlot[20] = 0;
		StatManager.Instance.MainSlot[21] = 0;

		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyMainStatRedistribution");
		UpdateState();
	}
}
