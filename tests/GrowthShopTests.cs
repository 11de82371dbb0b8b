// Growth, shop, ads and daily rewards (docs/jobs.md §2.3, §2.4): each job as the player taps it against the
// server stand-in, then the rules the jobs rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class GrowthShopTests
{
    // A player of the given level with money to spend, in the lobby.
    static GameSession Lobby(int level = 100, Action<GameServer.Game> setup = null)
    {
        GameSession game = new GameSession();
        game.Server.Game.Level = level;
        game.Server.Game.Money["gold"] = 1000000;
        game.Server.Game.Money["gem"] = 10000;
        game.Server.Game.Money["herb"] = 1000;
        // The setup runs after the defaults, so it can override them.
        // AbilityPanelBuysMainAndSpecialStatLevels uses this to raise gold to 10,000,000 for its
        // 3,000,000 special upgrade.
        setup?.Invoke(game.Server.Game);
        return game.ToLobby();
    }

    static string Label(string panel, string label)
    {
        // GameObject.Find only sees active objects, so a panel that is not shown gives null and a
        // NullReferenceException. First throws when the panel has no label of that name, so a
        // renamed label fails loudly instead of matching nothing.
        return GameObject.Find(panel).GetComponentsInChildren<UILabel>().First(x => x.name == label).text;
    }

    // A tap on one of a panel's item rows (NGUI sends the handler to the row's own object).
    static void Tap(GameSession game, Component row, string handler)
    {
        // DontRequireReceiver makes a handler missing from the row a silent no-op, so only the
        // assertions that follow can catch a wrong name. The one-second wait gives the server
        // reply time to be handled.
        row.gameObject.SendMessage(handler, null, SendMessageOptions.DontRequireReceiver);
        game.Wait(1);
    }

    [Fact]
    public void AbilityPanelBuysMainAndSpecialStatLevels()
    {
        using (GameSession game = Lobby(400, g => g.Money["gold"] = 10000000))
        {
            game.Tap("DownMenuPanel", "OnClickAbilityBtn");
            game.Tap("AbilityPanel", "OnClickUpgrade1Btn");
            // The cost of 3000 gold for the first main level matches GetUpgradeMainStatGoldCost(0)
            // in StatCostsAndCaps.
            Assert.Equal("Base stat level 1 2500", Label("AbilityPanel", "levelLabel"));

            // The first special upgrade of a visit asks to lift the gem lock; the next one buys.
            game.Tap("SpecialStat", "OnClickUpgradeSpecialBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Tap("SpecialStat", "OnClickUpgradeSpecialBtn");
            // This label is read through the panel component's field rather than through Label.
            Assert.Equal("Special stats 1 500", GameObject.Find("SpecialStat").GetComponent<StatUpgradePanel>().levelLabel.text);

            // Gold drops by the main upgrade's 3000 and by the special upgrade's 3,000,000. The 50
            // gems are spent across the lock prompt and the special buy.
            Assert.Equal(10000000 - 3000 - 3000000, GameContext.Options.CoinCount);
            Assert.Equal(10000 - 50, GameContext.Options.GemBalance);
            Assert.Equal(1, game.Server.Game.Stats[0].main_stat_level);
            Assert.Equal(1, game.Server.Game.Stats[0].us_special_stat_level);
        }
    }

    [Fact]
    public void RedistributionMovesTheMainStatPoints()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("DownMenuPanel", "OnClickAbilityBtn");
            game.Tap("AbilityPanel", "OnClickUpgrade10Btn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            // GetComponentsInChildren returns rows in hierarchy order. The asserts below rely on
            // rows[0] being the row behind us_str and rows[1] the row behind us_dex.
            StatUpgradePanel2[] rows = GameObject.Find("AbilityPanel").GetComponentsInChildren<StatUpgradePanel2>();
            Tap(game, rows[0], "OnClickUpgradeAllBtn");
            Assert.Equal(10, game.Server.Game.Stats[0].us_str);

            // Redistribution costs 100 gems. It frees the ten points put into the first row so
            // they can go into the second, which moves us_str from 10 to 0 and us_dex from 0 to
            // 10.
            game.Tap("AbilityPanel", "OnClickRedistributionBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Tap(game, rows[1], "OnClickUpgradeAllBtn");
            game.Tap("AbilityPanel", "OnClickOkBtn");

            // The second row's value label must show the moved points only after OnClickOkBtn has
            // confirmed the new spread.
            Assert.Equal("10", rows[1].ValueLabel.text);
            Assert.Equal(10000 - 100, GameContext.Options.GemBalance);
            Assert.Equal(0, game.Server.Game.Stats[0].us_str);
            Assert.Equal(10, game.Server.Game.Stats[0].us_dex);
        }
    }

    [Fact]
    public void CharacterDetailShowsTheUpgradedStat()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("DownMenuPanel", "OnClickAbilityBtn");
            game.Tap("AbilityPanel", "OnClickUpgrade10Btn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Tap(game, GameObject.Find("AbilityPanel").GetComponentInChildren<StatUpgradePanel2>(), "OnClickUpgradeAllBtn");
            game.Tap("AbilityPanel", "OnClickCharacterDetailBtn");

            // Show's text is split into trimmed lines so the detail panel's rows can be matched
            // exactly, with no indentation in the way.
            string[] lines = game.Show().Split('\n').Select(x => x.Trim()).ToArray();
            // The search for the Str name starts at the CharacterDetailPanel header, so a Str
            // label elsewhere is skipped. If the header is missing, IndexOf gives -1 and FindIndex
            // throws ArgumentOutOfRangeException.
            int str = Array.FindIndex(lines, Array.IndexOf(lines, "CharacterDetailPanel (CharacterStatPanel)"), x => x.EndsWith("NameLabel: Str"));
            // The line after the name holds its value, which is 110 once the ten points are in.
            Assert.EndsWith("DescriptionLabel: 110", lines[str + 1]);
        }
    }

    [Fact]
    public void SkillUpgradeRaisesTheSkillLevel()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("DownMenuPanel", "OnClickInventoryBtn");
            // The inventory is sorted with the skill filter first, so sorted item 0 is a skill. If
            // it were not, the cast below would throw InvalidCastException.
            ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, true, null);
            ItemInventory.SkillItem skill = (ItemInventory.SkillItem)ItemInventory.Instance.GetSortedItem(0);
            // What ItemDetailPanel.OnClickSkillUpBtn fires for the skill shown.
            EventDispatcher.Instance.FireEvent(false, "EVENT_OpenSkillUpPanel", skill);
            game.Wait(1);
            game.Tap("SkillUpPanel(Clone)", "OnClickGoldBtn");
            // The gold upgrade needs the extra two seconds, on top of the tap's own one, before
            // its result shows on the panel.
            game.Wait(2);

            Assert.Equal("Skill desc thumbnail level 2", Label("SkillUpPanel(Clone)", "LevelLabel"));
            // A gold skill-up from level 1 to 2 costs 5500 gold.
            Assert.Equal(1000000 - 5500, GameContext.Options.CoinCount);
            Assert.Equal(2, game.Server.Game.Items.Find(x => x.Id == skill.Key).Level);
        }
    }

    [Fact]
    public void ClassPanelReleasesAndUpgradesACharacteristic()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("DownMenuPanel", "OnClickClassBtn");
            game.Tap("ClassPanel", "OnClickDescOkBtn");
            game.Tap("ClassPanel", "OnClickTabHunt");
            game.Tap("ClassPanel", "OnClickReleaseBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");

            Assert.True(UiPanel.IsShow("CharacteristicEffectPanel"));
            Assert.Equal("Hunt", Label("CharacteristicEffectPanel", "titleLabel"));
            // Index 2 is the Hunt characteristic: the same key the server stores in Classes[2].
            // Releasing it costs 3000 gems.
            Assert.True(CharacteristicManager.Instance.GetCharacteristic(2).IsActive);
            Assert.Equal(10000 - 3000, GameContext.Options.GemBalance);

            game.Tap("CharacteristicEffectPanel", "OnClickCloseBtn");
            game.Tap("ClassPanel", "OnClickUpgradeBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            int exp = CharacteristicManager.Instance.GetCharacteristic(2).Exp;
            // Each upgrade adds an amount of exp picked at random from 4 to 10. The test therefore
            // checks the range and then that the label and the server hold the same number.
            Assert.InRange(exp, 4, 10);
            Assert.Equal(exp + "%", Label("ClassPanel", "PercentLabel"));
            Assert.Equal(exp, game.Server.Game.Classes[2].exp);
        }
    }

    // A passive picked on the Hunt tab, then the Swordsmanship tab viewed: the pick is kept under Hunt.
    [Fact]
    public void ClassPanelKeepsAPassiveUnderItsOwnClass()
    {
        // Hunt starts at tier 1. Its selected_cnt and passive lists are both padded with six zeros
        // so the tier's passive slots can be indexed.
        MessageDef.Recv_Msg_C_GetCharacteristics.CharacteristicInfo hunt = new MessageDef.Recv_Msg_C_GetCharacteristics.CharacteristicInfo { index = 2, tier = 1 };
        hunt.selected_cnt.AddRange(new int[6]);
        hunt.passive.AddRange(new int[6]);
        using (GameSession game = Lobby(100, g => g.Classes[2] = hunt))
        {
            game.Tap("DownMenuPanel", "OnClickClassBtn");
            game.Tap("ClassPanel", "OnClickDescOkBtn");
            game.Tap("ClassPanel", "OnClickTabHunt");
            Tap(game, GameObject.Find("ClassPanel").GetComponentsInChildren<TierOptionPanel>().First(), "OnClickPassive0");
            game.Tap("ClassPanel", "OnClickTabSwordsmanship");
            game.Tap("ClassPanel", "OnClickPassiveSelectBtn");

            // The pick lands in slot 0 of the Hunt entry. Viewing another tab and confirming there
            // must not create a server entry under key 1.
            Assert.Equal(1, game.Server.Game.Classes[2].selected_cnt[0]);
            Assert.False(game.Server.Game.Classes.ContainsKey(1));
        }
    }

    [Fact]
    public void ExperienceRaisesTheLevelAndTheLevelUpPanelShowsIt()
    {
        using (GameSession game = Lobby(1))
        {
            // What the result screen reports after a hunt: 400 exp ends levels 1 (150) and 2 (329).
            GameContext.LoginNetwork.Send(new MessageDef.Send_Msg_C_NormalDungeonResult { exp = 400 });
            game.Wait(1);
            Assert.Equal(3, game.Server.Game.Level);

            // The panel is shown with level 3, as the level-up flow would show it.
            UiPanel.Show("LevelUpEffectPanel", 3, true, null);
            game.Wait(1);
            Assert.Equal("3", Label("LevelUpEffectPanel", "levelLabel"));
            // Within these four more seconds the panel closes by itself.
            game.Wait(4);
            Assert.False(UiPanel.IsShow("LevelUpEffectPanel"));
        }
    }

    [Fact]
    public void CashShopPurchaseFailsUnpaidAndSucceedsOnlyWhenTheTestPays()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("DownMenuPanel", "OnClickCashShopBtn");
            game.Tap("CashShopPanel", "OnClickTab", "Gem");
            Assert.Equal("Remove Ads", Label("CashShopPanel", "TitleLabel"));

            // Without TestPurchasesSucceed the purchase fails. No loading panel may be left up,
            // nothing may wait as a gift or in GameConstants.PendingCount, and the server's NoAds
            // stays 0.
            game.Tap("CashShopPanel", "OnClickPurchaseBtn");
            Assert.False(UiPanel.IsShow("LoadingPanel"));
            Assert.False(GameContext.Options.HasPendingGift);
            Assert.Equal(0, GameConstants.PendingCount);
            Assert.Equal(0, game.Server.Game.NoAds);

            // The flag is static, so it is reset in the finally block. The other EngineLoop tests
            // then still see unpaid purchases, even when a tap here throws.
            AndroidInAppPurchaseManager.TestPurchasesSucceed = true;
            try
            {
                game.Tap("CashShopPanel", "OnClickPurchaseBtn");
                game.Tap("MsgPanel", "OnClickYesBtn");
                // Row finds the Name#N under which Show lists the 1000 Gems title, and the
                // purchase handler is tapped on that row.
                game.Tap(game.Row("TitleLabel: 1000 Gems"), "OnClickPurchaseBtn");
            }
            finally
            {
                AndroidInAppPurchaseManager.TestPurchasesSucceed = false;
            }
            Assert.True(GameContext.Options.HasPendingGift);
            // The Remove Ads purchase sets the server's NoAds to 1.
            Assert.Equal(1, game.Server.Game.NoAds);
            // Bought gems wait in the repository.
            Assert.Contains(game.Server.Game.Mail, x => x.attach_type == 1 && x.attach_value == 1000);
        }
    }

    [Fact]
    public void GemsBuyGoldInTheCashShop()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("DownMenuPanel", "OnClickCashShopBtn");
            game.Tap("CashShopPanel", "OnClickTab", "Gold");
            game.Tap("CashShopPanel", "OnClickPurchaseBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");

            // On the Gold tab, 100 gems buy 10,000 gold. The client and server balances must
            // agree.
            Assert.Equal(1000000 + 10000, GameContext.Options.CoinCount);
            Assert.Equal(10000 - 100, GameContext.Options.GemBalance);
            Assert.Equal(1000000 + 10000, game.Server.Game.Money["gold"]);
        }
    }

    [Fact]
    public void EventShopTradesMaterialsForATicket()
    {
        // The setup gives 500 of material 900003, and the trade takes 50 of it. The price label
        // and the server's count both read 450 afterwards.
        using (GameSession game = Lobby(100, g => g.Materials[900003] = 500))
        {
            game.Tap("DownMenuPanel", "OnClickCashShopBtn");
            game.Tap("CashShopPanel", "OnClickTab", "UCoin");
            game.Tap("CashShopPanel", "OnClickPurchaseBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");

            Assert.True(GameContext.Options.HasTicket(2));
            Assert.Equal("450", Label("CashShopPanel", "PriceLabel"));
            Assert.Equal(450, game.Server.Game.Materials[900003]);
            // Single also proves the trade added exactly one ticket, of type 2.
            Assert.Equal(2, game.Server.Game.Tickets.Single().type);
        }
    }

    [Fact]
    public void AdShopGivesGemsOnceADay()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("TopBarPanel", "OnClickShopBtn");
            game.Tap("ShopPanel", "OnClickGemBtn");
            Assert.Equal(10000 + 200, GameContext.Options.GemBalance);
            Assert.Equal("x 200", Label("MsgPanel", "detailCost"));

            game.Tap("MsgPanel", "OnClickYesBtn");
            // A second claim on the same day adds nothing.
            game.Tap("ShopPanel", "OnClickGemBtn");
            Assert.Equal(10000 + 200, GameContext.Options.GemBalance);
        }
    }

    [Fact]
    public void AdShopGoldComesBackTheDayAfterTheThirdClaim()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("TopBarPanel", "OnClickShopBtn");
            // Three claims use up the day's gold. The fourth tap must leave the balance unchanged.
            for (int i = 0; i < 3; i++)
            {
                game.Tap("ShopPanel", "OnClickGoldBtn");
                game.Tap("MsgPanel", "OnClickYesBtn");
            }
            long gold = GameContext.Options.CoinCount;
            game.Tap("ShopPanel", "OnClickGoldBtn");
            Assert.Equal(gold, GameContext.Options.CoinCount);

            // The player comes back the next day.
            game.Tap("MsgPanel", "OnClickYesBtn");
            // Moving PurchaseDate back 86,400 seconds, one day, makes the last claim count as
            // yesterday's.
            GameContext.Options.PurchaseDate -= 86400;
            game.Tap("ShopPanel", "OnClickGoldBtn");
            // The reward grows with RewardStage: at stage 3, for example, it is 2000 + 3 × 100 =
            // 2300 gold.
            Assert.Equal(gold + 2000 + GameContext.Options.RewardStage * 100, GameContext.Options.CoinCount);
        }
    }

    [Fact]
    public void InterstitialAdShowsAtTenPointsAndHandsBackFinished()
    {
        using (GameSession game = Lobby())
        {
            UnityEngine.Advertisements.ShowResult? result = null;
            // What a replay button calls: nine points pass straight on, the tenth shows the ad.
            MonetizationManager.Instance.AdPoints = 0;
            // Nine points stay below the ten that trigger an ad, so the callback passes straight
            // on.
            MonetizationManager.Instance.CheckShowAd(r => result = r, 9);
            Assert.Equal(9, MonetizationManager.Instance.AdPoints);
            // This call brings the count to ten. The ad is shown, its Finished result goes to the
            // callback, and the points return to 0.
            MonetizationManager.Instance.CheckShowAd(r => result = r);
            game.Wait(1);

            Assert.Equal(UnityEngine.Advertisements.ShowResult.Finished, result);
            Assert.Equal(0, MonetizationManager.Instance.AdPoints);
            // The loading panel shown around the ad must be gone afterwards.
            Assert.False(UiPanel.IsShow("LoadingPanel"));
        }
    }

    [Fact]
    public void AttendanceClaimsTheDayAndTheRegularReward()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("TopBarPanel", "OnClickShopBtn");
            game.Tap("ShopPanel", "OnClickAttendanceBtn");
            game.Tap("AttendancePanel", "OnClick");
            // Claiming attendance day 1 pays 5000 gold.
            Assert.Equal(1000000 + 5000, GameContext.Options.CoinCount);
            Assert.Equal(1, GameContext.Options.StoryStage);
            Assert.Equal(1, game.Server.Game.AttendanceDay);

            game.Tap("MsgPanel", "OnClickYesBtn");
            // The regular reward is claimed separately, and the server's RegularRewardDay becomes
            // 1.
            game.Tap("AttendancePanel", "RegularlyAttendanceBtn");
            Assert.Equal(1, GameContext.Options.PvpLevel);
            Assert.Equal(1, game.Server.Game.RegularRewardDay);
        }
    }

    // The rules the jobs rest on.

    [Fact]
    public void StatCostsAndCaps()
    {
        GameDataTables t = GameDataTables.Instance;
        // The cases sit on either side of each step in the tables. Herb cost goes from 1 to 2
        // between levels 199 and 200, and the special cap changes between 500, 600 and 700.
        Assert.Equal(3000, t.GetUpgradeMainStatGoldCost(0));
        Assert.Equal(3500, t.GetUpgradeMainStatGoldCost(10));
        Assert.Equal(1, t.GetUpgradeMainStatHerbCost(199));
        Assert.Equal(2, t.GetUpgradeMainStatHerbCost(200));
        Assert.Equal(1000, t.GetUpgradeMainStstsMax(100));
        Assert.Equal(3500, t.GetUpgradeMainStstsMax(700));
        Assert.Equal(500, t.GetSpecialStstsMax(500));
        Assert.Equal(1000, t.GetSpecialStstsMax(600));
        Assert.Equal(1250, t.GetSpecialStstsMax(700));
        // The attribute value depends on the stat index. At a value of 250, index 3 gives 0.25 and
        // index 4 gives 2.5.
        Assert.Equal(7f, t.GetUpgradeStatsToAttrValue(18, 7));
        Assert.Equal(0.25f, t.GetUpgradeStatsToAttrValue(3, 250), 4);
        Assert.Equal(2.5f, t.GetUpgradeStatsToAttrValue(4, 250), 4);
        Assert.True(t.IsUpgradeStstsMax(18, 500));
        Assert.False(t.IsUpgradeStstsMax(3, 99));
    }

    [Fact]
    public void SkillChancesAndCharacteristicCostsAndGains()
    {
        GameDataTables t = GameDataTables.Instance;
        // GetSkillChanceByGem falls from 1 at level 2 to 0.8 at level 4.
        Assert.Equal(0.7f, t.GetSkillChanceByGold(2), 4);
        Assert.Equal(1f, t.GetSkillChanceByGem(2), 4);
        Assert.Equal(0.8f, t.GetSkillChanceByGem(4), 4);
        Assert.Equal(130000, t.GetCharacteristicUpgradeGoldCost(0));
        Assert.Equal(390000, t.GetCharacteristicUpgradeGoldCost(2));
        // The release count is 0 at 99, 1 at 149 and 2 at 150.
        Assert.Equal(0, t.GetCharacteristicReleaseCnt(99));
        Assert.Equal(1, t.GetCharacteristicReleaseCnt(149));
        Assert.Equal(2, t.GetCharacteristicReleaseCnt(150));
        Assert.Equal(3, t.GetCharacteristicCnt(100));
        Assert.Equal(13, t.GetCharacteristicCnt(400));
        Assert.Equal(0.2f, t.GetCharacteristicTierUpChance(5), 4);

        // Exp gains stop at 100; passives unpack two bits a level and pack back to the same mask.
        GameContext.Options.ClassSetIndex = 0;
        CharacteristicManager.CharacterSlot slot = new CharacteristicManager.CharacterSlot();
        // With exp at 97, one upgrade can only add up to the cap of 100.
        MessageDef.Recv_Msg_C_GetCharacteristics.CharacteristicInfo info = new MessageDef.Recv_Msg_C_GetCharacteristics.CharacteristicInfo { tier = 3, exp = 97 };
        info.selected_cnt.Add(2);
        info.passive.Add(17);
        slot.Init(info);
        Assert.InRange(slot.Upgrade(), 1, 3);
        Assert.Equal(100, slot.Exp);
        // Once the cap is reached, Upgrade returns a gain of 0.
        Assert.Equal(0, slot.Upgrade());
        // The mask 17 is binary 10001. Read two bits a level from the bottom, that gives 01, 00,
        // 01, 00, 00, which is 1, 0, 1, 0, 0.
        Assert.Equal(new[] { 1, 0, 1, 0, 0 }, slot.CurrentLevels.Select(x => x.Value));
        Assert.Equal(17, slot.PassiveMask);
    }

    [Fact]
    public void ExpTableAndLevelUpRewards()
    {
        GameDataTables t = GameDataTables.Instance;
        // The tables are loaded before they are read here.
        t.Load();
        Assert.Equal(0L, t.GetPlayerMaxExp(0));
        Assert.Equal(150L, t.GetPlayerMaxExp(1));
        Assert.Equal(329L, t.GetPlayerMaxExp(2));
        // Level 651 needs 100 times the exp of level 650.
        Assert.Equal(t.GetPlayerMaxExp(650) * 100, t.GetPlayerMaxExp(651));
        // At level 1, 75 exp of 150 reads as 0.5.
        Assert.Equal(0.5f, t.GetExpPercentageOnCurLevel(1, 0, 75), 4);
        Assert.Equal(2f, t.GetExpPercentageOnCurLevel(1, 0, 329), 4);
        Assert.Equal(51, t.GetLevelUpReward(1));
        // The level-up reward is 150 at both 100 and 101, and goes from 300 at 499 to 1000 at 500.
        Assert.Equal(150, t.GetLevelUpReward(100));
        Assert.Equal(150, t.GetLevelUpReward(101));
        Assert.Equal(300, t.GetLevelUpReward(499));
        Assert.Equal(1000, t.GetLevelUpReward(500));
    }

    [Fact]
    public void AttendanceDaysRollOverAtTheKoreanMidnight()
    {
        GameDataTables t = GameDataTables.Instance;
        t.Load();
        long now = GameContext.UniversalTimeToUnixTimeStamp();
        // todayKst is today's midnight in Korean time (UTC+9), turned into a UTC Unix timestamp by
        // taking nine hours off the date.
        long todayKst = GameContext.UniversalTimeToUnixTimeStamp(GameContext.GetKorTime().Date.AddHours(-9));
        Assert.False(t.IsOverDay(now));
        Assert.False(t.IsOverDay(todayKst));
        // One second before that midnight falls on the previous day. With a span of 2 it is still
        // inside the span, so it only counts once it is a further 86,400 seconds earlier.
        Assert.True(t.IsOverDay(todayKst - 1));
        Assert.False(t.IsOverDay(todayKst - 1, 2));
        Assert.True(t.IsOverDay(todayKst - 86400 - 1, 2));
        // A time an hour ahead is not counted as over a day.
        Assert.False(t.IsOverDay(now + 3600));
        Assert.Equal(7, t.GetAttendanceMaxDay());
        Assert.True(t.IsAttendanceMaxDay(7));
    }
}
