// Account, session and settings (docs/jobs.md §2.1): options, language, coupon, nickname, account save/load/select/delete,
// restore purchases, server pushes and the anti-macro check, tapped as a player does against the server stand-in.
using System.Linq;
using MessageDef;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, which these need because they all
/// drive shared statics such as GameContext.Options, the open panels and the engine's object list.
/// </summary>
[Collection("EngineLoop")]
public class AccountTests
{
    /// <summary>
    /// Returns the first live object of that type, so each call assumes only one such panel exists
    /// at that moment.
    /// </summary>
    static T Panel<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Expected texts are looked up by key, so the assertions hold in whatever language is current.
    /// </summary>
    static string Text(string key) => GameContext.GetLocalizeString(key);

    /// <summary>The lobby of a player of that level with a panel opened by its button: "TopBarPanel OnClickOptionBtn".</summary>
    static GameSession Lobby(string panel = "TopBarPanel", string button = "OnClickOptionBtn", int level = 1)
    {
        GameSession game = new GameSession();
        game.Server.Game.Level = level;
        game.ToLobby();
        game.Tap(panel, button);
        return game;
    }

    /// <summary>
    /// Reads a fresh profile through Load, so assertions check what was written to storage rather
    /// than the in-memory GameContext.Options.
    /// </summary>
    static PlayerProfile2 Saved()
    {
        PlayerProfile2 saved = new PlayerProfile2();
        saved.Load();
        return saved;
    }

    [Fact]
    public void OptionsAreToggledAndSavedOnClose()
    {
        using (GameSession game = Lobby())
        {
            // Each of these seven is tapped once and flips from its default; six end true and
            // ShowOtherPlayers ends false, which fits its default of true in
            // OptionsJsonKeepsSettingsAndAccounts.
            foreach (string b in new[] { "Music", "Sound", "Effect", "Quality", "Layer", "ShowOtherPlayers", "ScreenSleepTimeout" })
                game.Tap("OptionPanel", "OnClick" + b + "Btn");
            // Damage and vibrate step through values rather than flip: five damage taps must end
            // on DamageDisplay 1 and four vibrate taps on AfterHuntAlarm 2.
            for (int i = 0; i < 5; i++)
                game.Tap("OptionPanel", "OnClickDamageBtn");
            for (int i = 0; i < 4; i++)
                game.Tap("OptionPanel", "OnClickVibrateBtn");
            // The close tap is what writes the settings; Saved below reads them back from storage.
            game.Tap("OptionPanel", "OnClickCloseBtn");

            PlayerProfile2 saved = Saved();
            Assert.True(saved.MusicMute && saved.SoundMute && saved.HideHitEffect && saved.LowQuality && saved.LayerDialog && saved.ScreenSystemSetting);
            Assert.False(saved.ShowOtherPlayers);
            Assert.Equal(1, saved.DamageDisplay);
            Assert.Equal(2, saved.AfterHuntAlarm);
            // The quality toggle, which turns LowQuality on, is also expected to cap the frame
            // rate at 30.
            Assert.Equal(30, Application.targetFrameRate);
        }
    }

    // On a device whose locale writes decimals with a comma, a volume set on the slider is saved and read back.
    [Fact]
    public void VolumeIsSavedUnderACommaLocale()
    {
        using (GameSession game = Lobby())
        {
            GameSession.InCulture("fr-FR", () =>
            {
                Panel<OptionPanel>().m_MusicSlider.Value = 0.5f;
                game.Wait(1);
                game.Tap("OptionPanel", "OnClickCloseBtn");
                // Both the save on close and the read inside Saved run under fr-FR, where 0.5 is
                // written 0,5; the check compares to three decimal places.
                Assert.Equal(0.5f, Saved().MusicVolume, 3);
            });
        }
    }

    [Fact]
    public void LanguageIsChosenAndSwapsTheFont()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("OptionPanel", "OnClickLanguageBtn");
            // Single fails the test unless exactly one language button shows this label.
            LanguageButton japanese = Object.FindObjectsOfType<LanguageButton>().Single(b => b.View.text == "日本語");
            // The click is sent as an OnClick message to the button's object, and one frame is run
            // for it to take effect.
            japanese.gameObject.SendMessage("OnClick");
            game.Wait(1);

            Assert.Equal("日本語", GameInfo.CurrentLanguage);
            Assert.Equal("日本語", Panel<OptionPanel>().m_AccountNameText.text);
            Assert.Equal("SourceHanSansJP-Bold", Panel<OptionPanel>().m_VersionText.font.name);
            game.Tap("LanguagePanel", "OnClickCloseBtn");
            game.Tap("OptionPanel", "OnClickCloseBtn");
            // The saved language is the SystemLanguage value, checked only after both panels are
            // closed.
            Assert.Equal((int)SystemLanguage.Japanese, Saved().Language);
        }
    }

    [Fact]
    public void CouponGivesGemsOnceThenIsUsed()
    {
        using (GameSession game = Lobby(level: 10))
        {
            // The same coupon is entered twice: the first try must show the reward message, the
            // second the already-used one.
            for (int i = 0; i < 2; i++)
            {
                game.Tap("OptionPanel", "OnClickCouponBtn");
                Player.Enter("MsgPanel", "WELCOME");
                game.Tap("MsgPanel", "OnClickYesBtn");
                Assert.Equal(Text(i == 0 ? "#MSG_COUPONREWARD" : "#MSG_DONECOUPON"), Panel<MessagePopup>().bodyLabel.text);
                game.Tap("MsgPanel", "OnClickOkBtn");
            }
            // A level-10 lobby starts at 300 gems, as the free first nickname change shows, so 400
            // means the coupon paid 100 once and nothing the second time.
            Assert.Equal(400, GameContext.Options.GemBalance);
            Assert.Contains("WELCOME", game.Server.Game.UsedCoupons);
        }
    }

    [Fact]
    public void NicknameIsFreeFirstThenCostsGems()
    {
        using (GameSession game = Lobby("DownMenuPanel", "OnClickInventoryBtn", 10))
        {
            // Both names pass the duplicate check and are confirmed; the first change is free and
            // leaves 300 gems, the second starts from 5000 and leaves 2000, so it costs 3000.
            foreach (string name in new[] { "Hero1", "Hero2" })
            {
                game.Tap("InventoryPanel", "OnClickNicknameBtn");
                Player.Enter("ChangeNicknamePanel", name);
                game.Tap("ChangeNicknamePanel", "OnClickDuplicationBtn");
                Assert.Equal(Text("#MSG_VALID_NICKNAME"), Panel<NicknamePanel>().statusLabel.text);
                game.Tap("ChangeNicknamePanel", "OnClickOkBtn");
                game.Tap("MsgPanel", "OnClickYesBtn");
                Assert.Equal(name, GameContext.Options.PlayerName);
                Assert.Equal(name == "Hero1" ? 300 : 2000, GameContext.Options.GemBalance);
                // The player has bought gems for the paid change.
                GameContext.Options.GemBalance = 5000;
            }
            Assert.Equal("Hero2", game.Server.Game.Nickname);
        }
    }

    // A name edited after a successful check must be checked again before it is sent.
    [Fact]
    public void NicknameEditedAfterTheCheckIsNotSent()
    {
        using (GameSession game = Lobby("DownMenuPanel", "OnClickInventoryBtn", 10))
        {
            game.Tap("InventoryPanel", "OnClickNicknameBtn");
            Player.Enter("ChangeNicknamePanel", "Hero1");
            game.Tap("ChangeNicknamePanel", "OnClickDuplicationBtn");
            Player.Enter("ChangeNicknamePanel", "Hero9");
            game.Tap("ChangeNicknamePanel", "OnClickOkBtn");
            Assert.Equal(Text("#MSG_CHECK_DUPLICATION_NICKNAME"), Panel<NicknamePanel>().statusLabel.text);
            Assert.False(UiPanel.IsShow("MsgPanel"));
            Assert.Equal("", game.Server.Game.Nickname);
        }
    }

    [Fact]
    public void AccountSaveShowsTheTransferCode()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("OptionPanel", "OnClickAccountBtn");
            game.Tap("SavePanel", "OnClickBtn");

            long code = game.Server.Game.Transfers.Keys.Single();
            // The code is shown with group separators in the current culture, for example
            // 123456789 as 123,456,789 under an English culture.
            Assert.Equal(code.ToString("#,0"), Panel<AccountPanel>().SuccessLabel.text);
            // Each transfer maps to an array whose first entry is the player id and second the
            // game id, as the load test below seeds it.
            Assert.Equal(GameContext.Options.PlayerId, game.Server.Game.Transfers[code][0]);
        }
    }

    [Fact]
    public void AccountLoadAddsTheAccountAndGoesBackToLogo()
    {
        using (GameSession game = Lobby())
        {
            // Seeds code 123456789 as a transfer of player 777777 with game id 4242, which the
            // load should add as an account.
            game.Server.Game.Transfers[123456789] = new long[] { 777777, 4242 };
            game.Tap("OptionPanel", "OnClickLoadBtn");
            Player.Enter("LoadPanel", "123456789");
            game.Tap("LoadPanel", "OnClickBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.Equal(Text("#MSG_ACCOUNTLOAD_SUCCESS"), Panel<MessagePopup>().bodyLabel.text);
            game.Tap("MsgPanel", "OnClickOkBtn");

            // A successful load returns to the logo panel and stores the loaded player as
            // KorPlayerId along with the new account.
            Assert.True(UiPanel.IsShow("LogoPanel"));
            Assert.Equal(777777, Saved().KorPlayerId);
            Assert.Contains(Saved().Accounts, a => a.PlayerId == 777777 && a.GameId == 4242);
            game.ToGame();
            Assert.Equal(777777, GameContext.Options.PlayerId);
        }
    }

    [Fact]
    public void AccountSelectSwitchesToTheOtherAccount()
    {
        using (GameSession game = Lobby())
        {
            // A second account on this server, as a load leaves it.
            GameContext.Options.AddAccount(777777, 4242);
            game.Tap("OptionPanel", "OnClickAccountBtn");
            // Slots are indexed from zero, so Slots[1] is the second account, its id shown with
            // group separators.
            Assert.EndsWith("777,777", Panel<AccountSelectPanel>().Slots[1].descLbl.text);
            // Slot buttons are numbered from 1, so OnClickSlotBtn2 picks that same second account
            // before the select is confirmed.
            game.Tap("AccountPanel", "OnClickSlotBtn2");
            game.Tap("AccountPanel", "OnClickSelectBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");

            Assert.True(UiPanel.IsShow("LogoPanel"));
            Assert.Equal(777777, Saved().KorPlayerId);
            game.ToGame();
            Assert.Equal(777777, GameContext.Options.PlayerId);
        }
    }

    [Fact]
    public void AccountDeleteAfterFiveConfirmations()
    {
        using (GameSession game = Lobby())
        {
            GameContext.Options.AddAccount(777777, 4242);
            GameContext.Options.RewardStage = 100;
            game.Tap("OptionPanel", "OnClickDeleteAccountBtn");
            // Deletion asks five times; each Yes tap answers one confirmation before the done
            // message appears.
            for (int i = 0; i < 5; i++)
                game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.Equal(Text("#MSG_ASK_DELETE_ACCOUNT_DONE"), Panel<MessagePopup>().bodyLabel.text);
            game.Tap("MsgPanel", "OnClickOkBtn");

            Assert.True(UiPanel.IsShow("LogoPanel"));
            // Only the other account stays in the saved list; the current one is removed.
            Assert.Equal(new long[] { 777777 }, Saved().Accounts.Select(a => a.PlayerId));
        }
    }

    [Fact]
    public void RestorePurchasesStaysUnpaid()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("OptionPanel", "OnClickRestoreBtn");
            // Two frames are run for the restore; afterwards nothing has been granted: NoAds stays
            // 0 and gems stay 300 on both server and client.
            game.Wait(2);

            Assert.Equal(0, game.Server.Game.NoAds);
            Assert.Equal(300, game.Server.Game.Money["gem"]);
            Assert.Equal(300, GameContext.Options.GemBalance);
        }
    }

    [Fact]
    public void ServerPushesAreHandledAtAnyTime()
    {
        // ScaleMultiplier is a static that the GM command below changes; it is saved here and put
        // back in finally so later tests see the old value.
        float scale = GameDataTables.ScaleMultiplier;
        using (GameSession game = Lobby("EtcPanel", "OnClickChatBtn"))
        {
            try
            {
                int materials = ItemInventory.Instance.GetMaterialCnt(900001);
                Recv_Msg_S_GiveItems give = new Recv_Msg_S_GiveItems();
                give.materials.Add(new Default_MaterialInfo { index = 900001, count = 3 });
                Recv_Msg_S_EventBuffs buffs = new Recv_Msg_S_EventBuffs();
                buffs.buffs.Add(3);
                foreach (object push in new object[] { give, buffs, new Recv_Msg_C_GMCommand { cmd = 2, float_value = 2.5f },
                    new Recv_Msg_C_UpdateMoney { gold = 777, gem = 55, key = 3, herb = 9 }, new Recv_Msg_S_ItemNews { type = 5, nickname = "Zed", level = 3, random_value = 12345 } })
                    game.Server.Broadcast(push, false, 0);
                game.Wait(1);

                // Given materials add to the count, while UpdateMoney replaces balances: gems go
                // from 300 to 55, not up by 55.
                Assert.Equal(materials + 3, ItemInventory.Instance.GetMaterialCnt(900001));
                Assert.True(BuffManager.DropRate.HasEventBuff(3));
                Assert.Equal(2.5f, GameDataTables.ScaleMultiplier);
                Assert.Equal(777, GameContext.Options.CoinCount);
                Assert.Equal(55, GameContext.Options.GemBalance);
                // The item news reaches the shown text with its nickname followed by [-].
                Assert.Contains("Zed[-]", game.Show());
            }
            finally { GameDataTables.ScaleMultiplier = scale; }
        }
    }

    [Fact]
    public void AntiMacroBlocksRepeatedTapsUntilSolvedInOrder()
    {
        using (GameSession game = new GameSession().ToLobby())
        {
            // An ice dungeon whose daily plays are used up keeps its panel open, so the play button can be tapped again.
            GameContext.Options.RewardStage = 500;
            GameContext.Options.ChestCount = 90;
            GameContext.Options.DungeonCount = 100;
            GameContext.Options.ExpPoints = long.MaxValue / 2;
            game.Tap("DownMenuPanel", "OnClickStartIceDungeonBtn");
            // Every play tap in this first phase comes from the same touch position.
            UICamera.currentTouch.pos = new Vector2(5, 5);
            // At most four play tries, stopping as soon as the check panel appears; the assert
            // after it requires that it did.
            for (int i = 0; i < 4 && !UiPanel.IsShow("AntiMacroPanel"); i++)
            {
                game.Tap("IceDungeonPanel", "OnClickPlayBtn");
                game.Tap("MsgPanel", "OnClickOkBtn");
            }
            Assert.True(UiPanel.IsShow("AntiMacroPanel"));

            // Three taps close the panel; only cells 1, 2, 3 in order clear the check, so the next play tap
            // reopens it after a wrong order and reaches the daily-play message after the right one.
            foreach (string order in new[] { "213", "123" })
            {
                foreach (char cell in order)
                {
                    // x is 100 times the cell digit and y the char code of the order's first
                    // digit: in "213" the tap on cell 2 is at (200, 50), in "123" the tap on cell
                    // 1 is at (100, 49).
                    UICamera.currentTouch.pos = new Vector2(100 * (cell - '0'), order[0]);
                    game.Tap("AntiMacroPanel", "OnClick", cell.ToString());
                }
                Assert.False(UiPanel.IsShow("AntiMacroPanel"));
                game.Tap("IceDungeonPanel", "OnClickPlayBtn");
                Assert.Equal(order == "213", UiPanel.IsShow("AntiMacroPanel"));
            }
            // After the right order the play tap gets past the check to the ice dungeon's full
            // daily plays message.
            Assert.Equal(Text("#MSG_ICEDUNGEON_FULL_PLAY_CNT"), Panel<MessagePopup>().bodyLabel.text);
        }
    }

    [Fact]
    public void OptionsJsonKeepsSettingsAndAccounts()
    {
        PlayerProfile2 options = new PlayerProfile2();
        options.MusicVolume = 0.5f;
        options.SoundVolume = 0f;
        options.MusicMute = true;
        options.ShowOtherPlayers = false;
        options.AfterHuntAlarm = 0;
        options.Language = (int)SystemLanguage.Korean;
        options.ServerId = 3;
        options.Accounts.Add(new PlayerProfile { PlayerId = 5, GameId = 6, PlayerName = "용사", ServerId = 3 });
        options.Accounts.Add(new PlayerProfile { PlayerId = 7, GameId = 8, PlayerName = "Second Hero", ServerId = 0 });

        PlayerProfile2 read = new PlayerProfile2();
        read.SetJson(options.GetJson());
        Assert.Equal(0.5f, read.MusicVolume);
        Assert.Equal(0f, read.SoundVolume);
        Assert.True(read.MusicMute);
        Assert.False(read.ShowOtherPlayers || read.SoundMute);
        Assert.Equal(0, read.AfterHuntAlarm);
        Assert.Equal((int)SystemLanguage.Korean, read.Language);
        Assert.Equal(3, read.ServerId);
        // Names round-trip unchanged, Hangul included, but a ServerId of 0 reads back as 1.
        Assert.Equal(new[] { "용사:3", "Second Hero:1" }, read.Accounts.Select(a => a.PlayerName + ":" + a.ServerId));

        // A missing key reads as a new profile's value.
        PlayerProfile2 empty = new PlayerProfile2();
        empty.SetJson("{}");
        Assert.True(empty.ShowOtherPlayers && empty.CostumeEnabled);
        Assert.Equal(1, empty.AfterHuntAlarm);
        Assert.Equal(-1, empty.Language);
        Assert.Equal(1f, empty.MusicVolume);
    }

    [Fact]
    public void NicknamePopupAcceptsOnlyCleanLettersAndDigits()
    {
        using (GameSession game = Lobby("FrontMenuPanel", "OnClickNicknameBtn", 10))
        {
            // The popup is looked up once; each rejected try below is read from its errorLabel.
            MessagePopup popup = Panel<MessagePopup>();
            // A space, a filtered word and Japanese characters each give the format error; an
            // empty name gives the length error.
            foreach (string[] c in new[] { new[] { "bad name", "#MSG_INCORRECT_NICKNAME" }, new[] { "shithead", "#MSG_INCORRECT_NICKNAME" },
                new[] { "日本", "#MSG_INCORRECT_NICKNAME" }, new[] { "", "#MSG_INCORRECT_NICKNAME_LEN" } })
            {
                Player.Enter("MsgPanel", c[0]);
                game.Tap("MsgPanel", "OnClickYesBtn");
                Assert.Equal(Text(c[1]), popup.errorLabel.text);
            }
            // Korean letters with a digit pass, and the name is both sent to the server and kept
            // locally.
            Player.Enter("MsgPanel", "용사7");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.Equal("용사7", game.Server.Game.Nickname);
            Assert.Equal("용사7", GameContext.Options.PlayerName);
        }
    }
}
