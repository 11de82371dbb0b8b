// Social (jobs.md §2.6): ranking and chat, through the panels as the player opens them, against the server stand-in.
using System.Collections.Generic;
using System.Linq;
using MessageDef;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the ranking and chat panels from the game screen against the session's GameServer, reading
/// both the panels' text and the server's sessions and game record. Chat tests start from ToChat,
/// which sets the nickname on the server before entering the game and lands in the channel whose
/// object is named 2. Say types and submits a line, Other injects another player's message on that
/// channel, and Lines reads the grid back in display order. The shared EngineLoop collection keeps
/// xUnit from running this class in parallel with InventoryTests.
/// </summary>
[Collection("EngineLoop")]
public class SocialTests
{
    /// <summary>
    /// Both panels are fetched by name on every access; the cast throws if the manager holds a
    /// different type under that name.
    /// </summary>
    static ChatPanel Chat { get { return (ChatPanel)UiPanel.Manager.GetPanel("ChatPanel"); } }
    static RankingPanel Rank { get { return (RankingPanel)UiPanel.Manager.GetPanel("RankPanel"); } }

    /// <summary>To the game with a nickname ("" for none), the chat opened from EtcPanel and hero channel 1 (id 2) entered.</summary>
    static GameSession ToChat(string nickname = "Hero")
    {
        GameSession game = new GameSession();
        // Set on the server before ToGame so the client has it on entry; an empty name drives the
        // no-nickname case.
        game.Server.Game.Nickname = nickname;
        game.ToGame();
        game.Tap("EtcPanel", "OnClickChatBtn");
        game.Tap("2", "OnClick");
        return game;
    }

    static void Say(GameSession game, string text, float wait = 1)
    {
        Player.Enter("ChatPanel", text);
        // Submits what Enter typed; the wait gives the message time to come back, and the rate
        // test shortens it to 0.1.
        Player.Tap("ChatPanel", "OnSubmit", "ChatInput");
        game.Wait(wait);
    }

    static List<string> Lines()
    {
        // Line objects are named by number and parsed to int so that 10 sorts after 9; a
        // non-numeric name throws.
        return Chat.MessageGrid.GetComponentsInChildren<ChatMessageLine>().OrderBy(x => int.Parse(x.name)).Select(x => x.Display.Text).ToList();
    }

    static string Other(GameSession game, string name, string text)
    {
        // Sent on channel 2, the channel ToChat enters; the returned string is the suffix the
        // shown line should end with.
        game.Server.Broadcast(new Recv_Msg_B_NewChatMessage { name = name, level = 3, channel = 2, message = text }, true, 2);
        game.Wait(1);
        return "〔" + name + "〕[-] " + text;
    }

    [Fact]
    public void RankingListsLevelAndWeaponTabs()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.Nickname = "Hero";
            game.ToGame();
            game.Tap("DownMenuPanel", "OnClickRankBtn");
            Assert.Contains("NameLabel: Hero", game.Show());
            Assert.Contains("RecordLabel: Lv.1 / Exp.0", game.Show());

            // The tab handler reads the tab from the name of the GameObject it is given, so a bare
            // object named Staff is enough.
            Rank.OnClickTab(new GameObject("Staff"));
            game.Wait(1);
            // The expected name comes from the data tables for item 10001 rather than a fixed
            // string.
            string staff = GameDataTables.Instance.GetDisplayName(GameDataTables.Instance.ItemsById[10001]);
            Assert.Contains("DisplayNameLabel: " + staff, game.Show());
            Assert.Contains("DamageLabel: 50", game.Show());
        }
    }

    [Fact]
    public void ChatConnectsEntersChannelAndFansOutMessages()
    {
        using (GameSession game = ToChat())
        {
            // Exactly one server session must be the chat connection; Single throws if there are
            // none or several.
            GameServer.Session chat = game.Server.Sessions.Single(x => x.Chat);
            Assert.True(chat.ChatLogin);
            Assert.Equal(2, chat.Channel);

            Say(game, "hello");
            Assert.EndsWith("〔Hero〕[-] hello", Lines().Last());

            // Clicking channel object 0 moves the server session to channel 0.
            Chat.OnClickChannel(Chat.ChannelGrid.transform.Find("0").gameObject);
            game.Wait(1);
            Assert.Equal(0, chat.Channel);
        }
    }

    [Fact]
    public void ChatItemLinkTravelsAndOpensDetail()
    {
        using (GameSession game = ToChat())
        {
            // The player's staff, linked from the inventory's item detail.
            List<ItemInventory.Item> staffs = new List<ItemInventory.Item>();
            // Category 1 gives the player's staff list, and the first staff is the one linked.
            ItemInventory.Instance.GetItemsByCategory(1, ref staffs);
            UiPanel.Show("InventoryPanel");
            game.Wait(1);
            InventoryPanel inventory = (InventoryPanel)UiPanel.Manager.GetPanel("InventoryPanel");
            inventory.OnClickItemSlot(staffs[0]);
            inventory.GetComponentInChildren<ItemDetailPanel>().OnClickItemLinkBtn();
            game.Wait(1);

            Say(game, "look");
            Assert.Null(GameContext.Loader);
            string name = staffs[0].GetDisplayName();
            // The linked item is appended to the text as its name in brackets, in white.
            Assert.EndsWith("〔Hero〕[-] look [ffffff][" + name + "][-]", Lines().Last());

            // The newest line is the one with the highest numeric name; clicking it opens the chat
            // item detail.
            Chat.MessageGrid.GetComponentsInChildren<ChatMessageLine>().OrderBy(x => int.Parse(x.name)).Last().SendMessage("OnClick");
            game.Wait(1);
            string detail = game.Show();
            // Carriage returns are removed so the header and label match across line-ending
            // conventions.
            Assert.Contains("ChatItemDetail (ItemDetailPanel)\n  NameLabel: " + name, detail.Replace("\r", ""));
            Assert.Contains("MainAttrValueLabel: " + staffs[0].GetMainAttrValue(), detail);
        }
    }

    [Fact]
    public void BlockedNameIsHiddenAndSaved()
    {
        using (GameSession game = ToChat())
        {
            string spam = Other(game, "Troll", "spam");
            Assert.EndsWith(spam, Lines().Last());

            game.Tap("ChatPanel", "OnClickBlockBtn");
            // In block mode, clicking the spam line blocks its sender and the block title counts
            // 1.
            Chat.MessageGrid.GetComponentsInChildren<ChatMessageLine>().First(x => x.Display.Text.EndsWith(spam)).SendMessage("OnClick");
            Assert.EndsWith("(1)", Chat.BlockTitleLabel.Text);
            game.Tap("ChatPanel", "OnClickBlockBtn");

            Other(game, "Troll", "more spam");
            // Friend's message arrives and is last, while Troll's second message never reaches the
            // grid.
            Assert.EndsWith(Other(game, "Friend", "hi"), Lines().Last());
            Assert.DoesNotContain(Lines(), x => x.Contains("more spam"));

            // The list comes back from PlayerPrefs (playerlastinfo).
            GameContext.Options.BlockedPlayers.Clear();
            // Clearing the in-memory list and loading again shows the name was saved, not only
            // kept in memory.
            GameContext.Options.LoadLastInfo();
            Assert.Equal(new[] { "Troll" }, GameContext.Options.BlockedPlayers);
        }
    }

    [Fact]
    public void DiceRollIsShownToTheChannel()
    {
        using (GameSession game = ToChat())
        {
            Say(game, "/dice 6");
            string line = Lines().Last();
            // Any roll from 1 to 6 is accepted; the line must end with the localized template
            // filled with nickname, sides and roll, in yellow.
            Assert.Contains(Enumerable.Range(1, 6), roll => line.EndsWith("[ffff00]" + string.Format(GameContext.GetLocalizeString("#MSG_MINI_GAME"), "Hero", 6, roll) + "[-]"));
        }
    }

    [Fact]
    public void DiceWithoutANicknameIsNotRolled()
    {
        using (GameSession game = ToChat(""))
        {
            Say(game, "/dice 5");
            // With no nickname the roll is refused with the localized no-name message.
            Assert.Contains(GameContext.GetLocalizeString("#MSG_CHAT_NONAME"), Lines().Last());
        }
    }

    [Fact]
    public void NoticeWithKeyShowsOnEtcPanel()
    {
        using (GameSession game = ToChat())
        {
            // Waits 3 instead of 1 before the EtcPanel label is read.
            Say(game, "/notice #NOTICE_MSG_MAINTENANCE,3,9,2", 3);
            ChatNoticePanel etc = (ChatNoticePanel)UiPanel.Manager.GetPanel("EtcPanel");
            Assert.StartsWith("[00ffff]", etc.NoticeLabel.Text);
            // Only the template text before its first placeholder is compared, since the rest gets
            // filled in; no # remaining shows the key was replaced by text.
            Assert.Contains(GameContext.GetLocalizeString("#NOTICE_MSG_MAINTENANCE").Split('{')[0], etc.NoticeLabel.Text);
            Assert.DoesNotContain("#", etc.NoticeLabel.Text);
        }
    }

    [Fact]
    public void SaveCommandOpensSavePanelInTheLobby()
    {
        using (GameSession game = ToChat())
        {
            Say(game, "/save");
            Assert.True(UiPanel.IsShow("SavePanel"));
            // The command opens SavePanel and clears the input.
            Assert.Equal("", Chat.ChatInput.value);
        }
    }

    // Rules the jobs rest on.

    [Fact]
    public void ChatRateLimitBansTheFourthMessageInThreeSeconds()
    {
        using (GameSession game = ToChat())
        {
            for (int i = 1; i <= 5; i++)
                Say(game, "m" + i, 0.1f);
            game.Wait(1);
            List<string> lines = Lines();
            Assert.Equal(3, lines.Count(x => x.Contains("〔Hero〕")));
            // Only three messages are shown; the last two lines are the too-many-messages notice
            // and then the ban notice.
            Assert.EndsWith(GameContext.GetLocalizeString("#MSG_CHAT_MANYMSG"), lines[lines.Count - 2]);
            Assert.EndsWith(GameContext.GetLocalizeString("#MSG_CHAT_BAN"), lines.Last());
        }
    }

    [Fact]
    public void RankingRefreshesATabAtMostOnceAMinute()
    {
        using (GameSession game = new GameSession())
        {
            game.ToGame();
            game.Tap("DownMenuPanel", "OnClickRankBtn");
            Assert.Contains("RecordLabel: Lv.1 / Exp.0", game.Show());
            // Experience changes on the server, but a second click within the minute still shows
            // Exp.0; only after Wait(60) does the tab show 1,234,567.
            game.Server.Game.Exp = 1234567;
            Rank.OnClickTab(new GameObject("Level"));
            game.Wait(1);
            Assert.Contains("RecordLabel: Lv.1 / Exp.0", game.Show());
            game.Wait(60);
            Rank.OnClickTab(new GameObject("Level"));
            game.Wait(1);
            Assert.Contains("RecordLabel: Lv.1 / Exp.1,234,567", game.Show());
        }
    }

    [Fact]
    public void ItemLinkBlobsReadBackAsTheSameItem()
    {
        using (GameSession game = new GameSession())
        {
            game.ToGame();
            List<ItemInventory.Item> staffs = new List<ItemInventory.Item>();
            ItemInventory.Instance.GetItemsByCategory(1, ref staffs);
            ItemInventory.EquipmentItem staff = (ItemInventory.EquipmentItem)staffs[0];
            // Sub and legend entries are added so the blob carries every attribute list; 1.5 and
            // 2.25 are exact floats.
            staff.SubAttrs[0] = new ItemInventory.AttrEntry { Tier = 5, Amount = 1.5f };
            staff.LegendAttrs[0] = new ItemInventory.AttrEntry { Tier = 7, Amount = 2.25f };
            ItemInventory.Item[] items = { staff, ItemInventory.Instance.GetMaterial(900001) };
            ItemInventory.Item[] copies = { new ItemInventory.EquipmentItem(), new ItemInventory.MaterialItem() };
            // The type code expected at the head of each blob: 1 for the staff, 90 for the
            // material.
            int[] types = { 1, 90 };
            for (int i = 0; i < items.Length; i++)
            {
                Assert.NotNull(items[i]);
                byte[] blob = items[i].GetBinary();
                Assert.Equal(types[i], System.BitConverter.ToInt32(blob, 0));
                // Reading starts after the four-byte type, and the offset must end at the blob's
                // length, so the whole blob is consumed.
                int offset = 4;
                Assert.True(copies[i].SetBinarySafe(blob, ref offset));
                Assert.Equal(blob.Length, offset);
                Assert.Equal(items[i].GetDisplayName(), copies[i].GetDisplayName());
                // Writing the copy again gives the same bytes.
                Assert.Equal(blob, copies[i].GetBinary());
            }
        }
    }
}
