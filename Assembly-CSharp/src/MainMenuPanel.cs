/*
 * A main menu panel that routes button clicks to other UI panels and gates several of them behind
 * progress values in GameContext.Options (RewardStage, ChestCount). A navigation handler plays a
 * click sound and checks its gate; if the gate passes it shows the target panel, hides "PadPanel",
 * calls AddStack and finally hides this panel. On enable it subscribes to EVENT_HideUI, starts a
 * coroutine that refreshes badges and a five-hour cooldown display every 3 seconds, sets lock
 * icons from the same thresholds the handlers use, and syncs its tweens with the login-pending
 * flag. A yes/no result handler checks coin and key minimums, sends a random dungeon play request
 * and stamps the cooldown start in ArenaPoints.
 */
using UnityEngine;
using System;

public class MainMenuPanel : UiPanel
{
    public UISprite StatusBadge;
    public UISprite AlertIcon;
    public UISprite ProgressBar;
    public UILabel CountdownLabel;
    /// <summary>
    /// Names the indices into LockIcons used by UpdateState, so the array must hold at least nine
    /// entries or enabling the panel throws IndexOutOfRangeException.
    /// </summary>
    private enum LockSlot : int
    {
        Slot0 = 0,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
        Slot8,
    }
    public GameObject[] LockIcons;
    /// <summary>
    /// All entries are played together, forward or in reverse, by OnHideUI.
    /// </summary>
    public TweenPosition[] PanelTweens;

    /// <summary>
    /// The IsLoginPending value last applied to PanelTweens. It starts false, so a first sync while
    /// not pending plays nothing.
    /// </summary>
    bool mbState;

    public void OnClickInventoryBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Every navigation handler follows this order: show the target, hide PadPanel, AddStack,
        // then hide this menu last.
        Show("InventoryPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickRandomDungeonBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Below 300 only a center message is posted. UpdateState uses the same threshold for
        // Slot1.
        if (GameContext.Options.RewardStage < 300)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANDONDUNGEON_PLAYERLEVEL");
            return;
        }

        // The test-item check runs before the event-item check. Each failure posts a center
        // message and a popup, then aborts.
        if (ItemInventory.Instance.IsEquipTestItem() == true)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
            MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
            return;
        }

        if (ItemInventory.Instance.IsEquipEventItem() == true)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
            MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
            return;
        }

        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        Show("RandomDungeonPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickRankDungeonBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        Show("RankDungeonPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickStartBossModeBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        Show("BossPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickPadBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
    }

    /// <summary>
    /// Returns early when the flag is unchanged, so tweens replay only on a transition. Example:
    /// pending goes from false to true, and every tween plays forward once; repeated events while
    /// it stays true do nothing.
    /// </summary>
    void OnHideUI()
    {
        if (mbState == GameContext.IsLoginPending)
        {
            return;
        }

        mbState = GameContext.IsLoginPending;

        for (int ii = 0; ii < PanelTweens.Length; ++ii)
        {
            if (mbState == true)
            {
                PanelTweens[ii].PlayForward();
            }
            else
            {
                PanelTweens[ii].PlayReverse();
            }
        }
    }

    /// <summary>
    /// Only an answer of 1 acts. Coins are checked before keys, and either shortfall shows its
    /// popup before the loading panel appears, so nothing is sent.
    /// </summary>
    void OnAskResult(int a)
    {
        if (a == 1)//ok
        {
            if (GameContext.Options.CoinCount < 250000)
            {
                MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
                return;
            }

            if (GameContext.Options.KeyCount < 20)
            {
                MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
                return;
            }

            Show("LoadingPanel");

            MessageDef.Send_Msg_C_PlayRandomDungeon sendMsg = new MessageDef.Send_Msg_C_PlayRandomDungeon();
            sendMsg.type = 1;

            // The integer overload of Random.Range excludes its maximum, so mode is 0 or 1 and
            // mode_type is 5 or 9 with even odds.
            int mode = UnityEngine.Random.Range(0, 2);
            if (mode == 0)
            {
                sendMsg.mode_type = 5;
            } 
            else
            {
                sendMsg.mode_type = 9;
            }

            // Current balances are sent as stored; this method deducts nothing locally.
            sendMsg.gold = GameContext.Options.CoinCount;
            sendMsg.key = GameContext.Options.KeyCount;
            sendMsg.gem = GameContext.Options.GemBalance;
            // Flags an active speed buff: 1 only when the rate is above 1.0.
            sendMsg.buff = (BuffManager.DropRate.SpeedMultiplier > 1.0f) ? 1 : 0;

            GameContext.LoginNetwork.Send(sendMsg);

            // Stores the current Unix time as the cooldown start, which CoUpdate reads to compute
            // the remaining 18000 s. GuideStep is reset afterwards.
            GameContext.Options.ArenaPoints = GameContext.UniversalTimeToUnixTimeStamp();
            GameContext.Options.GuideStep = 0;
        }
    }

    public void OnClickStartIceDungeonBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Both values must be met: RewardStage 600 with ChestCount 89 is still refused. This
        // matches the Slot2 lock condition.
        if (GameContext.Options.RewardStage < 500 || GameContext.Options.ChestCount < 90)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_ICEDUNGEON_LEVEL");
            return;
        }

        Show("IceDungeonPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }
    
    public void OnClickStartHuntModeBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        Show("HuntPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickCollectionBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (GameContext.Options.RewardStage < 250)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_COLLECTION_LEVEL");
            return;
        }

        Show("CollectionPanel");
        Hide("PadPanel");

        AddStack();

        Hide();
    }

    public void OnClickPvpBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // No progress gate applies here; the decision is passed to OnAskTrainingGroundResult as
        // the popup callback.
        MessagePopup.SimpleYesNoMsg("#MSG_ASK_ENTER_TRAININGGROUND", OnAskTrainingGroundResult);
    }

    public void OnClickStartLegendModeBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (GameContext.Options.RewardStage < 80)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_LEGENDDUNGEONLEVEL_LEVEL");
            return;
        }

        Show("LegendDungeonPanel");
        Hide("PadPanel");

        AddStack();

        Hide();
    }

    void OnAskTrainingGroundResult(int a)
    {
        if (a == 1)//ok
        {
            // Only a confirmed answer starts the training-ground play mode; any other value does
            // nothing.
            EventDispatcher.Instance.FireEvent(false, "EVENT_StartPlayMode", StageHooks.StagePhase.TrainingGround);
        }
    }

    public void OnClickAbilityBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        
        if (GameContext.Options.RewardStage < 50)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_UPGRADESTATS_LEVEL");
            return;
        }

        Show("AbilityPanel");
        Hide("PadPanel");

        AddStack();

        Hide();
    }

    public void OnClickCashShopBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        Show("CashShopPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickClassBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (GameContext.Options.RewardStage < 100)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_CHARACTERITIC_PLAYER_LEVEL");
            return;
        }

        Show("ClassPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    void OnEnable()
    {
        // Paired with RemoveListener in OnDisable, so a disabled panel stops reacting to
        // EVENT_HideUI.
        EventDispatcher.Instance.AddListener("EVENT_HideUI", OnHideUI);

		// Started by its string name, the form that StopCoroutine by name can match.
		StartCoroutine("CoUpdate");

        UpdateState();

        // Called directly so the tweens match the current login-pending state as soon as the panel
        // is enabled.
        OnHideUI();
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_HideUI", OnHideUI);
    }

	System.Collections.IEnumerator CoUpdate()
	{
		long lefTimeTick;
		while (true)
		{
            // The badge is shown exactly while the inventory reports a new item.
            StatusBadge.gameObject.SetActive(ItemInventory.Instance.HasNewItem == true);

            // The alert needs RewardStage of at least 50 and DropCount below the table maximum for
            // that stage. Below 50 it is always hidden.
            if (50 <= GameContext.Options.RewardStage)
            {
                if (GameContext.Options.DropCount < GameDataTables.Instance.GetUpgradeMainStstsMax(GameContext.Options.RewardStage))
                {
                    AlertIcon.gameObject.SetActive(true);
                }
                else
                {
                    AlertIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                AlertIcon.gameObject.SetActive(false);
            }

            // Cooldown is 18000 s (5 h) from the ArenaPoints stamp. Example: stamped 3725 s
            // ago gives 14275 s left, a bar of 14275/18000 ≈ 0.79 and the label "(3h 57m)".
            lefTimeTick = GameContext.Options.ArenaPoints + 18000L - GameContext.UniversalTimeToUnixTimeStamp();
			// Zero or less means the cooldown has passed, so the bar empties and the label is
			// cleared.
			if (0 < lefTimeTick)
			{
				ProgressBar.normalizedValue = lefTimeTick / 18000f;
				// Integer division gives whole hours, and the remainder gives whole minutes. The
				// custom format strings carry the literal parentheses, letters and space, and "#0"
				// keeps at least one digit, so 59 s left shows "(0h 0m)".
				CountdownLabel.text = (lefTimeTick / 3600L).ToString("(#0h") + (lefTimeTick % 3600L / 60L).ToString(" #0m)");
			}
			else
			{
				ProgressBar.normalizedValue = 0.0f;
				CountdownLabel.text = string.Empty;
			}

			// WaitForSeconds uses scaled time, so the refresh interval stretches when
			// Time.timeScale is below 1.
			yield return new WaitForSeconds(3);
		}
	}

    public void OnClickItemUpgradeBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // These are the same two gates as OnClickMakingBtn and the Slot6 and Slot8 lock
        // conditions.
        if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChestCount < 51)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_ITEMUPGRADE_DUNGEONLEVEL");
            return;
        }
        Show("ItemMakerPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickMakingBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChestCount < 51)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_ITEMUPGRADE_DUNGEONLEVEL");
            return;
        }

        Show("MakingPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

    public void OnClickRankBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        Show("RankPanel");
        Hide("PadPanel");
        AddStack();

        Hide();
    }

	/// <summary>
	/// Runs only from OnEnable, so the icons reflect progress at enable time and do not update
	/// while the panel stays open. An active icon means its condition is not yet met; Slot0 is
	/// always hidden.
	/// </summary>
	void UpdateState()
    {
        LockIcons[(int)LockSlot.Slot0].SetActive(false);

        if (300 <= GameContext.Options.RewardStage)
        {
            LockIcons[(int)LockSlot.Slot1].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot1].SetActive(true);
        }

        // Both values must reach their minimums before Slot2 is unlocked; either shortfall keeps
        // the icon shown.
        if (500 <= GameContext.Options.RewardStage && 90 <= GameContext.Options.ChestCount)
        {
            LockIcons[(int)LockSlot.Slot2].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot2].SetActive(true);
        }

        if (80 <= GameContext.Options.RewardStage)
        {
            LockIcons[(int)LockSlot.Slot3].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot3].SetActive(true);
        }

        if (50 <= GameContext.Options.RewardStage)
        {
            LockIcons[(int)LockSlot.Slot4].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot4].SetActive(true);
        }

        if (100 <= GameContext.Options.RewardStage)
        {
            LockIcons[(int)LockSlot.Slot5].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot5].SetActive(true);
        }

        if (140 <= GameContext.Options.RewardStage && 51 <= GameContext.Options.ChestCount)
        {
            LockIcons[(int)LockSlot.Slot6].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot6].SetActive(true);
        }

        if (250 <= GameContext.Options.RewardStage)
        {
            LockIcons[(int)LockSlot.Slot7].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot7].SetActive(true);
        }

        if (140 <= GameContext.Options.RewardStage && 51 <= GameContext.Options.ChestCount)
        {
            LockIcons[(int)LockSlot.Slot8].SetActive(false);
        }
        else
        {
            LockIcons[(int)LockSlot.Slot8].SetActive(true);
        }
       
    }

    /// <summary>
    /// Only forwards to the base class.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }
}
