// Items, part 1 (docs/jobs.md §2.2): inventory, equip, sets, lock, sell, dismantle, collection, mail, guide book,
// played through the lobby's panels against the server stand-in; then the rules those jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the lobby's inventory, equipment, sale, collection, mail and guide-book panels through
/// GameSession taps, then checks both the text the session shows and the server game's records; a
/// second group of rule tests calls ItemInventory directly. Each test builds its own session, can
/// seed the server game through Lobby's setup callback before the client reaches the lobby, and
/// disposes the session at the end. The helpers find panels and slots by name, so an item must
/// already be shown before TapItem or MoveIntoCollection can reach it. Item reads the server's copy
/// and Own reads the client's. The EngineLoop collection, shared with SocialTests, keeps xUnit from
/// running these classes in parallel.
/// </summary>
[Collection("EngineLoop")]
public class InventoryTests
{
    // An attribute blob as the server keeps it: a count byte, then per entry an Int16 kind and a Single value.
    static byte[] Blob(params float[] kindValue)
    {
        // The count byte is half the argument count, so arguments come in kind/value pairs;
        // Blob(1, 50) yields 7 bytes: count 1, kind 1 as two bytes, then 50f as four, in the
        // machine's byte order.
        byte[] b = { (byte)(kindValue.Length / 2) };
        for (int i = 0; i < kindValue.Length; i += 2)
            b = b.Concat(BitConverter.GetBytes((short)kindValue[i])).Concat(BitConverter.GetBytes(kindValue[i + 1])).ToArray();
        return b;
    }

    static GameSession Lobby(Action<GameServer.Game> setup = null)
    {
        GameSession game = new GameSession();
        // Setup runs on the server game before ToLobby, so added items, money or level are already
        // in place when the client reaches the lobby; a null setup is skipped.
        setup?.Invoke(game.Server.Game);
        return game.ToLobby();
    }

    static void Inventory(GameSession game)
    {
        game.Tap("DownMenuPanel", "OnClickInventoryBtn");
    }

    // Taps the inventory slot that shows the item with this server id.
    static void TapItem(GameSession game, long id)
    {
        // Only Chest_Default slots are searched, so an equipped copy shown elsewhere is never the
        // one tapped; First throws if the current tab or sort does not show the item.
        GameObject.Find("InventoryPanel").GetComponentsInChildren<ItemSlot>().First(s => s.Kind == ItemSlot.SlotKind.Chest_Default && s.CurrentItem?.Key == id).OnClickItem();
        game.Wait(1);
    }

    /// <summary>
    /// Null once the server has removed the item, which the sale tests rely on.
    /// </summary>
    static GameServer.Item Item(GameSession game, long id) => game.Server.Game.Items.Find(x => x.Id == id);

    // The client's own equipment item with this server id.
    static ItemInventory.Item Own(long id) => ((List<ItemInventory.Item>)typeof(ItemInventory).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ItemInventory.Instance)).Find(x => x.Key == id);

    [Fact]
    public void InventoryShowsFiltersAndSorts()
    {
        using (GameSession game = Lobby())
        {
            Inventory(game);
            string weapons = game.Show();
            // The default order lists A 68 before A 76, and the Descending sort tab reverses them.
            Assert.True(weapons.IndexOf("NameLabel: [ffffff]A 68[-]") < weapons.IndexOf("NameLabel: [ffffff]A 76[-]"));
            game.Tap("InventoryPanel", "OnClickSortTab", "Descending");
            string sorted = game.Show();
            Assert.True(sorted.IndexOf("A 76") < sorted.IndexOf("A 68"));
            game.Tap("InventoryPanel", "OnClickTab", "ProtectiveGear");
            // The ProtectiveGear tab shows D 30 and no longer lists the weapon A 68.
            Assert.Contains("NameLabel: D 30", game.Show());
            Assert.DoesNotContain("A 68", game.Show());
            game.Tap("InventoryPanel", "OnClickTab", "Skill");
            Assert.Contains("CapacityLabel: 2 / 50", game.Show());
            game.Tap("InventoryPanel", "OnClickCloseBtn");
            // Closing the panel clears the New flag on every server item.
            Assert.True(game.Server.Game.Items.All(x => !x.New));
        }
    }

    [Fact]
    public void ExpandingTheInventoryCostsGems()
    {
        using (GameSession game = Lobby())
        {
            Inventory(game);
            game.Tap("InventoryPanel", "OnClickCapacityBtn");
            Assert.Contains("costLabel: 200", game.Show());
            game.Tap("MsgPanel", "OnClickYesBtn");
            // One purchase raises capacity from 50 to 60 on both the client label and the server's
            // InvenCnt.
            Assert.Contains("CapacityLabel: 5 / 60", game.Show());
            Assert.Equal(60, game.Server.Game.InvenCnt);
            // MailAttachmentIsClaimed ends at 400 after a 100-gem attachment, so the lobby starts
            // with 300 gems; 300 - 200 leaves 100.
            Assert.Equal(100, game.Server.Game.Money["gem"]);
        }
    }

    [Fact]
    public void EquipItemAndSkillFromTheDetail()
    {
        using (GameSession game = Lobby(g => g.Level = 10))
        {
            Inventory(game);
            game.Tap(game.Row("NameLabel: [ffffff]A 76[-]"), "OnClickItem");
            Assert.Contains("MainAttrValueLabel: 76", game.Show());
            game.Tap("ItemDetail(Clone)", "OnClickEquipBtn");
            // The detail showed main attribute 76; once equipped, the equipped stat label reads
            // 78.
            Assert.Contains("EquipStatLabelOne: 78", game.Show());
            // EquipSet[0] is the item's slot in the first equip set; for this weapon that slot
            // value is 1.
            Assert.Equal(1, Item(game, 1002).EquipSet[0]);
            game.Tap("InventoryPanel", "OnClickTab", "Skill");
            TapItem(game, 1006);
            game.Tap("ItemDetail(Clone)", "OnClickSkill1");
            // A skill item keeps its Skill1 slot number in the same array.
            Assert.Equal((int)ItemInventory.EquipSlot.Skill1, Item(game, 1006).EquipSet[0]);
        }
    }

    [Fact]
    public void EquipSetsKeepTheirOwnItems()
    {
        using (GameSession game = Lobby(g => g.NoAds = 1))
        {
            Inventory(game);
            game.Tap("InventoryPanel", "OnClickEquipSet", "Set2");
            // Set2 maps to EquipSetNo 1, so set numbers are zero-based.
            Assert.Equal(1, game.Server.Game.EquipSetNo);
            TapItem(game, 1001);
            game.Tap("ItemDetail(Clone)", "OnClickEquipBtn");
            // Equipping while Set2 is active writes slot 1 at index 1 and leaves index 0 at 0, so
            // Set1 keeps its own items.
            Assert.Equal(new[] { 0, 1 }, Item(game, 1001).EquipSet);
            game.Tap("InventoryPanel", "OnClickEquipSet", "Set1");
            // The newline after 1 makes the match exact, so a value such as 10 or 12 would not
            // pass.
            Assert.Contains("EquipStatLabelOne: 1" + Environment.NewLine, game.Show());
        }
    }

    [Fact]
    public void LockedItemIsNotSold()
    {
        using (GameSession game = Lobby())
        {
            Inventory(game);
            TapItem(game, 1001);
            game.Tap("ItemDetail(Clone)", "OnClickLockBtn");
            Assert.True(Item(game, 1001).Lock);
            // Selling a locked item opens the lock message instead of a confirmation, and the
            // server keeps the item.
            game.Tap("ItemDetail(Clone)", "OnClickSellBtn");
            Assert.Contains("bodyLabel: Its lock", game.Show());
            Assert.NotNull(Item(game, 1001));
        }
    }

    [Fact]
    public void SellOneSelectedAndAll()
    {
        using (GameSession game = Lobby())
        {
            Inventory(game);
            TapItem(game, 1001);
            game.Tap("ItemDetail(Clone)", "OnClickSellBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.Null(Item(game, 1001));
            Assert.Contains("PrimaryCurrencyText: 5,010", game.Show());

            game.Tap("InventoryPanel", "OnClickSelectSellBtn");
            TapItem(game, 1002);
            // In select-sell mode, tapping 1002 marks it and the panel's sell button asks for
            // confirmation.
            game.Tap("InventoryPanel", "OnClickSelectSellPanelSellBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.Null(Item(game, 1002));

            game.Tap("InventoryPanel", "OnClickAllSellBtn");
            game.Tap("AllSellPanel(Clone)", "OnClickProtectiveGear");
            game.Tap("AllSellPanel(Clone)", "OnClickNormal");
            // With the ProtectiveGear and Normal filters the bulk sale is priced at 10 and takes
            // 1004 but not 1003.
            Assert.Contains("PriceText: 10", game.Show());
            game.Tap("AllSellPanel(Clone)", "OnClickSellBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.Null(Item(game, 1004));
            Assert.NotNull(Item(game, 1003));
            // 5,030 - 5,010 = 20 is the selected sale of 1002 plus the 10 from the bulk sale, so
            // 1002 also sold for 10.
            Assert.Equal(5030, game.Server.Game.Money["gold"]);
            Assert.Contains("PrimaryCurrencyText: 5,030", game.Show());
        }
    }

    [Fact]
    public void LegendWeaponBecomesItsMaterial()
    {
        using (GameSession game = Lobby(g =>
        {
            g.Items.Add(new GameServer.Item { Id = 5000, Index = 10001, Grade = 4, Main = Blob(1, 50) });
            g.Money["gold"] = 300000;
        }))
        {
            Inventory(game);
            TapItem(game, 5000);
            game.Tap("ItemDetail(Clone)", "OnClickToMaterialBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            // One more wait after confirming, before server and client state are read.
            game.Wait(1);
            Assert.Null(Item(game, 5000));
            // Index 10001 comes back as material 910001, both on the server and in the client's
            // inventory, and the exchange costs 100,000 gold (300,000 down to 200,000).
            Assert.Equal(1, game.Server.Game.Materials[910001]);
            Assert.Equal(200000, game.Server.Game.Money["gold"]);
            Assert.Equal(1, ItemInventory.Instance.GetMaterialCnt(910001));
            Assert.Contains("PrimaryCurrencyText: 200,000", game.Show());
        }
    }

    // The collection opened from the inventory on its WeaponA tab, in Collection mode, and item 1001 tapped to move it in.
    static CollectionPanel MoveIntoCollection(GameSession game)
    {
        Inventory(game);
        game.Tap("InventoryPanel", "OnClickCollectionBtn");
        CollectionPanel collection = GameObject.Find("CollectionPanel").GetComponent<CollectionPanel>();
        collection.GetComponentsInChildren<TabLabelView>().First(t => t.Tab == TabLabelView.TabIndex.WeaponA).OnClick();
        // Main tab 3 is the Collection mode; the move below is not awaited, so each caller decides
        // whether the server answers before its next step.
        game.Tap("CollectionPanel", "OnClickMainTab", "3");
        // The slot is found in InvenGrid, not in the inventory panel, and must show item 1001
        // under the WeaponA tab.
        GameObject.Find("CollectionPanel/InvenGrid").GetComponentsInChildren<ItemSlot>().First(s => s.CurrentItem?.Key == 1001).OnClickItem();
        return collection;
    }

    [Fact]
    public void CollectionRegistersAnItem()
    {
        using (GameSession game = Lobby(g => g.Level = 250))
        {
            MoveIntoCollection(game);
            game.Wait(1);
            // After one wait the server marks 1001 with Collection 1 and the panel counts 1 of 5.
            Assert.Equal(1, Item(game, 1001).Collection);
            Assert.Contains("CountLabel: 1 / 5", game.Show());
        }
    }

    // The panel closed before the server's answer to a move: on reopening, moves and main tabs are taken again.
    [Fact]
    public void CollectionClosedBeforeTheAnswerTakesTabsAgain()
    {
        using (GameSession game = Lobby(g => g.Level = 250))
        {
            CollectionPanel collection = MoveIntoCollection(game);
            // Player.Tap closes the panel right after the move with no wait between, so the answer
            // arrives while the panel is closed.
            Player.Tap("CollectionPanel", "OnClickCloseBtn");
            game.Wait(1);
            UiPanel.Show("CollectionPanel");
            game.Wait(1);
            game.Tap("CollectionPanel", "OnClickMainTab", "1");
            // Main tab 1 switching Mode to Attributes shows that the reopened panel accepts tab
            // changes after the late answer.
            Assert.Equal(CollectionPanel.PanelMode.Attributes, collection.Mode);
        }
    }

    [Fact]
    public void MailAttachmentIsClaimed()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("TopBarPanel", "OnClickRepositoryBtn");
            Assert.Contains("DescriptionLabel: Welcome", game.Show());
            Assert.Contains("CountLabel: x 100", game.Show());
            // OK claims the attachment: the server's mail list empties and 100 gems are added.
            game.Tap("RepositoryPanel", "OnClickOkBtn");
            Assert.Empty(game.Server.Game.Mail);
            Assert.Equal(400, game.Server.Game.Money["gem"]);
            Assert.Contains("SecondaryCurrencyText: 400", game.Show());
        }
    }

    [Fact]
    public void GuideBookShowsAnItem()
    {
        using (GameSession game = Lobby())
        {
            game.Tap("TopBarPanel", "OnClickGuideBookBtn");
            game.Tap("GuideBookPanel", "OnClickTab", "Items");
            GameObject.Find("GuideBookPanel/PrimaryGrid").GetComponentInChildren<ItemEntryView>().OnClickBtn();
            game.Wait(1);
            // Splitting on the guide detail header and taking index 1 keeps only the text after
            // it, so labels of other panels are not matched; it throws if the header is missing.
            string detail = game.Show().Split(new[] { "GuideItemDetail (ItemDetailPanel)" }, StringSplitOptions.None)[1];
            Assert.Contains("NameLabel: Oak Staff", detail);
            Assert.Contains("PartsLabel: Staff", detail);
        }
    }

    // Rules.

    [Fact]
    public void CapacityCostGrowsEveryTenSlotsFromHundred()
    {
        using (GameSession game = Lobby())
        {
            Inventory(game);
            foreach (var capacityCost in new[] { new[] { 90, 200 }, new[] { 100, 200 }, new[] { 125, 600 }, new[] { 290, 4000 } })
            {
                // Capacity is set on the client directly; each pair is a capacity and its expected
                // cost: 90 and 100 both cost 200, 125 costs 600, 290 costs 4,000.
                ItemInventory.Instance.Capacity = capacityCost[0];
                game.Tap("InventoryPanel", "OnClickCapacityBtn");
                // The "#,0" format adds group separators, so 4000 is matched as 4,000.
                Assert.Contains("costLabel: " + capacityCost[1].ToString("#,0"), game.Show());
                // Declining closes the message without buying, so the next pair starts from the
                // same state.
                game.Tap("MsgPanel", "OnClickNoBtn");
            }
        }
    }

    [Fact]
    public void SellPriceIsPowerTimesThreeToTheGradeOfFreeItems()
    {
        using (GameSession game = Lobby(g =>
        {
            // Two grade 2 items with indexes 10001 and 10002, the second locked, and one grade 1
            // item with index 300002.
            g.Items.Add(new GameServer.Item { Id = 5001, Index = 10001, Grade = 2, Main = Blob(1, 50) });
            g.Items.Add(new GameServer.Item { Id = 5002, Index = 10002, Grade = 2, Main = Blob(1, 50), Lock = true });
            g.Items.Add(new GameServer.Item { Id = 5003, Index = 300002, Grade = 1, Main = Blob(10, 30) });
        }))
        {
            ItemInventory inv = ItemInventory.Instance;
            // The nine flags are passed by position; the expected totals are 90, 20, 45 and 0.
            Assert.Equal(90, inv.GetSellPrice(true, false, false, false, false, false, true, false, false));
            Assert.Equal(10 + 10, inv.GetSellPrice(true, false, false, false, true, false, false, false, false));
            Assert.Equal(15 * 3, inv.GetSellPrice(false, false, true, false, false, true, false, false, false));
            Assert.Equal(0, inv.GetSellPrice(true, true, true, true, false, false, false, false, false));
            inv.EquipItem(Own(5001));
            // After 5001 is equipped, the same flags that gave 90 give 0, so the equipped item is
            // no longer counted.
            Assert.Equal(0, inv.GetSellPrice(true, false, false, false, false, false, true, false, false));
        }
    }

    [Fact]
    public void SortPutsLockedThenHigherGradeFirst()
    {
        using (GameSession game = Lobby(g =>
        {
            g.Items.Add(new GameServer.Item { Id = 5001, Index = 10001, Grade = 3, Main = Blob(1, 50) });
            g.Items.Add(new GameServer.Item { Id = 5002, Index = 10001, Grade = 1, Main = Blob(1, 90), Lock = true });
        }))
        {
            ItemInventory inv = ItemInventory.Instance;
            // Reads the sorted view again on each call, so it always reflects the latest
            // SortItemWithOrder.
            Func<long[]> keys = () => Enumerable.Range(0, inv.GetSortedItemCnt()).Select(i => inv.GetSortedItem(i).Key).ToArray();
            inv.SortItemWithOrder(ItemInventory.ItemFilter.Weapon, ItemInventory.SortOrder.Grade);
            // Grade order puts locked 5002 first despite its grade 1, then grade 3 item 5001, then
            // the two starting weapons.
            Assert.Equal(new long[] { 5002, 5001, 1002, 1001 }, keys());
            inv.SortItemWithOrder(ItemInventory.ItemFilter.Weapon, ItemInventory.SortOrder.Ascending);
            Assert.Equal(5002, keys()[0]);
            // In ascending order the locked item still leads, followed by 1001 and 1002.
            Assert.Equal(new long[] { 1001, 1002 }, keys().Skip(1).Take(2).ToArray());
            inv.SortItemWithOrder(ItemInventory.ItemFilter.Weapon, ItemInventory.SortOrder.Grade, false);
            // Passing false as the third argument leaves the locked item out of the view.
            Assert.DoesNotContain(5002L, keys());
        }
    }

    [Fact]
    public void AttributeBlobsReadAndWriteBack()
    {
        // Two main entries, three sub entries and one legend entry; 0.25 is exact as a float, so
        // equality holds.
        byte[] main = Blob(1, 50, 3, 0.25f), attr = Blob(4, 0.5f, 5, 0.1f, 6, 0.2f), legend = Blob(70, 0.3f);
        using (GameSession game = Lobby(g => g.Items.Add(new GameServer.Item { Id = 5001, Index = 10001, Grade = 4, Main = main, Attr = attr, Legend = legend })))
        {
            ItemInventory.EquipmentItem item = (ItemInventory.EquipmentItem)Own(5001);
            // An entry's kind is read as its Tier and its value as its Amount.
            Assert.Equal(3, item.MainAttrs[1].Tier);
            Assert.Equal(0.25f, item.MainAttrs[1].Amount);
            Assert.Equal(6, item.SubAttrs[2].Tier);
            // SubAttrs has room past the three entries read, and the unused places stay null.
            Assert.Null(item.SubAttrs[3]);
            // The main and legend lists written back match the stored blobs byte for byte.
            Assert.Equal(main, item.GetMainAttrBinary());
            Assert.Equal(legend, item.GetLegendAttrBinary());
        }
    }

    [Fact]
    public void WeaponTakesOffTheSubItemItCannotHold()
    {
        using (GameSession game = Lobby(g =>
        {
            g.Items.Add(new GameServer.Item { Id = 5001, Index = 30001, Main = Blob(1, 50) });
            g.Items.Add(new GameServer.Item { Id = 5002, Index = 20000, Main = Blob(1, 50) });
        }))
        {
            ItemInventory inv = ItemInventory.Instance;
            ItemInventory.Item shield = Own(1003), bow = Own(5001), sword = Own(5002);
            inv.EquipItem(sword);
            inv.EquipItem(shield);
            Assert.True(shield.HasEquipment);
            inv.EquipItem(bow);
            // The sword goes on first and the shield alongside it; equipping the bow then takes
            // off both the shield and the sword.
            Assert.False(shield.HasEquipment);
            Assert.False(sword.HasEquipment);
            Assert.True(bow.HasEquipment);
        }
    }
}
