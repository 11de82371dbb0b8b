// Crafting (jobs.md §2.2): extraction, making, composition, chests, the item maker, attribute change, and the rules
// they rest on (item attribute blobs, composition chances and costs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class CraftingTests
{
    // An attribute blob as the server keeps it: [count:u8] then count x ([type:int16 LE][amount:float32 LE]).
    static byte[] Blob(short type, float amount)
    {
        // Seven bytes in all: a count of 1, two bytes of type and four of amount, so each
        // helper-made blob holds exactly one attribute.
        return new byte[] { 1 }.Concat(BitConverter.GetBytes(type)).Concat(BitConverter.GetBytes(amount)).ToArray();
    }

    static List<ItemInventory.Item> Items()
    {
        // Reads the private list of the singleton inventory by reflection and returns that same
        // list, so a list fetched before a tap shows later changes. If the field is renamed,
        // GetField returns null and the call throws.
        return (List<ItemInventory.Item>)typeof(ItemInventory).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ItemInventory.Instance);
    }

    // Three weapons (ids 1..3) of the grade a job takes, gold, shards, touch material and the progress the item maker asks for.
    static GameSession Start(int grade)
    {
        // Everything set on the server game below must be in place before ToGame, which logs the
        // client in and copies this state over.
        GameSession game = new GameSession();
        // Ids stay at 1..3 so the tests can tell these starting items apart from items the server
        // creates later, which the asserts expect above 1000.
        for (int id = 1; id <= 3; id++)
            game.Server.Game.Items.Add(new GameServer.Item { Id = id, Index = 10001, Grade = grade, Main = Blob(22, 100f) });
        game.Server.Game.Money["gold"] = 10000000;
        game.Server.Game.Money["shard"] = 100;
        game.Server.Game.Materials[900009] = 100;
        game.Server.Game.Level = 140;
        game.Server.Game.BossLevel = 51;
        // From here the client holds the three weapons, the money and the materials, so callers
        // start tapping straight away.
        game.ToGame();
        return game;
    }

    // The making panel's recipe button of that mode, tapped.
    static void Recipe(GameSession game, ActionLabel.ActionMode mode)
    {
        // The panel needs a frame to build its children before the button can be found.
        UiPanel.Show("MakingPanel");
        game.Wait(1);
        // Inactive children are searched too (true), since the recipe button need not be active.
        // First throws if no button has that mode, which fails the test at this line.
        GameObject.Find("MakingPanel").GetComponentsInChildren<ActionLabel>(true).First(l => l.CurrentMode == mode).OnClick();
        game.Wait(1);
    }

    [Fact]
    public void ExtractLegendItemIntoShard()
    {
        // Grade 4 is the grade this recipe accepts.
        using (GameSession game = Start(4))
        {
            Recipe(game, ActionLabel.ActionMode.MAT_SHARD);
            // The auto-selection fills the recipe from the inventory, and the gold label then
            // shows the cost of extracting what it picked.
            game.Tap("MakingPanel", "OnClickAutoSelectionBtn");
            Assert.Contains("goldCountLabel: 150,000", game.Show());
            game.Tap("MakingPanel", "OnClickGoldBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Wait(3);

            // Shards go from 100 to 103 after the three weapons are used, and the client label and
            // the server agree.
            Assert.Contains("shardCountLabel: 103", game.Show());
            Assert.Equal(103L, game.Server.Game.Money["shard"]);
            // Checks the client inventory, not the server list: the client must drop the extracted
            // items itself.
            Assert.DoesNotContain(Items(), x => x.Key <= 3);
        }
    }

    [Fact]
    public void MakeMaterialFromLegendWeapon()
    {
        using (GameSession game = Start(4))
        {
            Recipe(game, ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL);
            // Only the first slot is clicked, so exactly one weapon goes into the recipe.
            GameObject.Find("MakingPanel").GetComponentsInChildren<ItemSlot>().First().SendMessage("OnClickItem");
            game.Tap("MakingPanel", "OnClickGoldBtn");
            game.Wait(4);

            // The price is 100000 gold, read from the client's own coin count after the reply.
            Assert.Equal(10000000 - 100000, GameContext.Options.CoinCount);
            // One of the three starting weapons is consumed, leaving two on the server.
            Assert.Equal(2, game.Server.Game.Items.Count(x => x.Id <= 3));
            Assert.Equal(1, ItemInventory.Instance.GetMaterialCnt(910001));
            Assert.Contains("TitleLabel: Oak Staff Essence", game.Show());
        }
    }

    [Fact]
    public void ComposeThreeItemsIntoOneOpenedFromTheChest()
    {
        // Grade 0 on all three items gives the grade list {3,0,0,0,0} whose cost
        // CompositionChancesAndCost works out as 969.
        using (GameSession game = Start(0))
        {
            UiPanel.Show("InventoryPanel");
            game.Wait(1);
            // The list is copied so that later changes to the live inventory do not shift the
            // indexes used below.
            List<ItemInventory.Item> picked = Items().Where(x => x.Key <= 3).ToList();
            // The first item opens the panel as the base, and the other two go in as sacrifices,
            // filling all three places.
            EventDispatcher.Instance.FireEvent(true, "EVENT_OpenItemCompositionPanel", (object)picked[0]);
            CompositionPanel panel = GameObject.Find("InventoryPanel").GetComponent<InventoryPanel>().ItemCompositionPanel;
            panel.SetSacrificeItem(picked[1]);
            panel.SetSacrificeItem(picked[2]);
            // The total cost shows once all three items are set; with fewer, the chances and the
            // cost would differ.
            Assert.Contains("totalCostLabel: 969", game.Show());
            game.Tap("InventoryPanel", "OnClickGoldBtn");
            game.Wait(2);

            // The item the server created comes last in its list, and it gets a new id above the
            // starting range.
            GameServer.Item made = game.Server.Game.Items.Last();
            Assert.True(made.Id > 1000);
            // The client must register the new item under the server's id and index, not under an
            // id of its own.
            Assert.Contains(Items(), x => x.Key == made.Id && x.Index == made.Index);
            Assert.DoesNotContain(game.Server.Game.Items, x => x.Id <= 3);
            Assert.Contains("ItemNameLabel: ", game.Show());
        }
    }

    [Fact]
    public void ComposeThreeSkillsIntoOne()
    {
        using (GameSession game = new GameSession())
        {
            // A single skill is put on the server, yet three are read from the client below, so
            // the test depends on the client's skill list holding at least three entries after
            // login.
            game.Server.Game.Items.Add(new GameServer.Item { Id = 1, Index = 3, Skill = true });
            game.Server.Game.Money["gold"] = 1000000;
            game.ToGame();
            UiPanel.Show("InventoryPanel");
            game.Wait(1);
            List<ItemInventory.Item> skills = (List<ItemInventory.Item>)typeof(ItemInventory).GetField("skillItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ItemInventory.Instance);
            // A copy, because the composition changes the live list that is checked at the end.
            List<ItemInventory.Item> picked = skills.ToList();
            EventDispatcher.Instance.FireEvent(true, "EVENT_OpenSkillCompositionPanel", (object)picked[0]);
            CompositionPanel panel = GameObject.Find("InventoryPanel").GetComponent<InventoryPanel>().SkillCompositionPanel;
            panel.SetSacrificeItem(picked[1]);
            panel.SetSacrificeItem(picked[2]);
            // 70% is the second entry that GetRandomSkillChanceByComposition gives for three
            // skills; the label pairs the localized all-skill text with that chance after eight
            // spaces.
            Assert.Contains("labelTexts1: " + GameContext.GetLocalizeString("#SKILLCOMPOSITIONPANEL_ALLSKILL") + "        70%", game.Show());
            game.Tap("InventoryPanel", "OnClickSkillBtn");
            game.Wait(2);

            // Single fails if composing leaves more than one skill on the server.
            GameServer.Item made = game.Server.Game.Items.Single(x => x.Skill);
            // The live skill list now holds exactly one key, the server's id for the composed
            // skill.
            Assert.Equal(new[] { made.Id }, skills.Select(x => x.Key));
            Assert.Equal(1000000 - 100000, GameContext.Options.CoinCount);
        }
    }

    // The key chest as the shop's key item opens it: the client draws the item, the server gives it its id.
    [Fact]
    public void OpenKeyChestRegistersItem()
    {
        // ToGame returns the session, so the using block can be opened on the logged-in session
        // straight away.
        using (GameSession game = new GameSession().ToGame())
        {
            // Counted before opening, so that the growth by exactly one shows the chest gave one
            // item and nothing else.
            int before = Items().Count;
            // The null closes the argument list the panel takes; the chest opens as soon as it is
            // shown, without a tap.
            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_KEY_RANDOM, ChestPanel.OpenMode.Repeat, null);
            game.Wait(2);

            GameServer.Item made = game.Server.Game.Items.Last();
            Assert.True(made.Id > 1000);
            Assert.Equal(before + 1, Items().Count);
            Assert.Contains(Items(), x => x.Key == made.Id && x.Index == made.Index);
            Assert.Contains("ItemNameLabel: ", game.Show());
        }
    }

    [Fact]
    public void AlchemyTurnsAncientItemIntoLegend()
    {
        // Grade 3 is raised by alchemy to grade 4.
        using (GameSession game = Start(3))
        {
            UiPanel.Show("ItemMakerPanel");
            game.Wait(1);
            // Key 1 is one of the three weapons Start adds; the event opens the alchemy view on
            // it.
            EventDispatcher.Instance.FireEvent(true, "EVENT_OpenAlchemyPanel", (object)Items().First(x => x.Key == 1));
            game.Tap("ItemMakerPanel", "OnClickTryBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Wait(4);

            // Alchemy yields a new server item rather than changing item 1, which is why key 1
            // must be gone from the client.
            GameServer.Item made = game.Server.Game.Items.Last();
            Assert.Equal(4, made.Grade);
            Assert.Contains(Items(), x => x.Key == made.Id && x.Grade == 4);
            Assert.DoesNotContain(Items(), x => x.Key == 1);
            // Alchemy takes 3 of the 100 shards.
            Assert.Equal(97, GameContext.Options.ShardCount);
        }
    }

    // Revive and quenching re-roll the main attribute, touch the legend attribute; the server keeps what the client shows.
    [Theory]
    [InlineData("EVENT_OpenItemRevivePanel", "OnClickTryBtn", true)]
    [InlineData("EVENT_OpenQuenchingPanel", "OnClickTryBtn", true)]
    [InlineData("EVENT_OpenTouchPanel", "OnClickGemBtn", false)]
    public void ItemMakerRerollsLegendItem(string open, string button, bool main)
    {
        using (GameSession game = Start(4))
        {
            UiPanel.Show("ItemMakerPanel");
            game.Wait(1);
            // The item is captured before the reroll, so the comparison below only holds if the
            // client changes this same object in place.
            ItemInventory.Item item = Items().First(x => x.Key == 1);
            EventDispatcher.Instance.FireEvent(true, open, (object)item);
            game.Tap("ItemMakerPanel", button);
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Wait(4);

            // The item keeps id 1 on the server; only its attribute blob changes.
            GameServer.Item kept = game.Server.Game.Items.First(x => x.Id == 1);
            // main picks which blob is compared: main attributes for revive and quenching, legend
            // attributes for touch.
            Assert.Equal(main ? kept.Main : kept.Legend, main ? item.GetMainAttrBinary() : item.GetLegendAttrBinary());
            // The blob must differ from its starting value, so a roll that returns the old blob
            // unchanged fails the test.
            Assert.NotEqual(main ? Blob(22, 100f) : GameServer.Item.Empty, main ? kept.Main : kept.Legend);
        }
    }

    [Fact]
    public void MakeSetItemFromThreePieces()
    {
        using (GameSession game = new GameSession())
        {
            int id = 1;
            // Three grade-4 pieces with these indexes make up the recipe.
            foreach (int index in new[] { 300002, 400002, 500002 })
                game.Server.Game.Items.Add(new GameServer.Item { Id = id++, Index = index, Grade = 4, Main = Blob(20, 10f) });
            game.Server.Game.Money["shard"] = 100;
            game.ToGame();
            Recipe(game, ActionLabel.ActionMode.FUNC_SETITEMATTR);
            // Every slot is clicked, so each piece on the panel goes into the recipe.
            foreach (ItemSlot slot in GameObject.Find("MakingPanel").GetComponentsInChildren<ItemSlot>())
                slot.SendMessage("OnClickItem");
            Assert.Contains("TargetNameLabel: Guardian Boots", game.Show());
            game.Tap("MakingPanel", "OnClickMakeBtn");
            game.Wait(3);

            GameServer.Item made = game.Server.Game.Items.Last();
            // The set recipe yields index 600002 at the pieces' grade 4.
            Assert.Equal(600002, made.Index);
            Assert.Contains(Items(), x => x.Key == made.Id && x.Index == 600002 && x.Grade == 4);
            Assert.DoesNotContain(Items(), x => x.Key <= 3);
            // Making the set item takes 20 of the 100 shards.
            Assert.Equal(80, GameContext.Options.ShardCount);
        }
    }

    [Fact]
    public void ChangeAttributesWithHerbs()
    {
        using (GameSession game = new GameSession())
        {
            // Grade 2 with one sub attribute in Attr, which the herb change rerolls.
            game.Server.Game.Items.Add(new GameServer.Item { Id = 1, Index = 10001, Grade = 2, Main = Blob(22, 100f), Attr = Blob(3, 0.01f) });
            game.Server.Game.Money["herb"] = 100;
            game.ToGame();
            UiPanel.Show("InventoryPanel");
            game.Wait(1);
            ItemInventory.Item item = Items().First(x => x.Key == 1);
            EventDispatcher.Instance.FireEvent(true, "EVENT_OpenChangeAttrPanel", (object)item);
            // The cost label reads 3 as soon as the panel opens, before any tap.
            Assert.Contains("HerbCostLabel: 3", game.Show());
            game.Tap("InventoryPanel", "OnClickHerbBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Wait(3);

            Assert.Contains("AttrChangeLabels1: ", game.Show());
            // Herbs fall from 100 to 97, matching the cost label.
            Assert.Equal(97, GameContext.Options.HerbCount);
            // The client's object captured before the tap must now hold the server's new blob.
            Assert.Equal(game.Server.Game.Items.First(x => x.Id == 1).Attr, item.GetAttrBinary());
            Assert.NotEqual(Blob(3, 0.01f), item.GetAttrBinary());
        }
    }

    // Rules: the attribute blob is [count:u8] then count x ([type:int16 LE][amount:float32 LE]); the count stops at
    // the first empty slot; a reply carrying the blobs gives the same attributes back.
    [Fact]
    public void AttributeBlobsRoundTrip()
    {
        // Works only on the item object and the message type, without a session, so this test
        // needs no login.
        ItemInventory.EquipmentItem item = new ItemInventory.EquipmentItem();
        item.MainAttrs[0] = new ItemInventory.AttrEntry { Tier = 22, Amount = 150.5f };
        item.SubAttrs[0] = new ItemInventory.AttrEntry { Tier = 3, Amount = 0.25f };
        item.SubAttrs[1] = new ItemInventory.AttrEntry { Tier = 300, Amount = -2f };
        // Two filled sub slots give count 2 and 1 + 2 × 6 = 13 bytes, in slot order.
        byte[] sub = item.GetAttrBinary();
        Assert.Equal(new byte[] { 2 }.Concat(BitConverter.GetBytes((short)3)).Concat(BitConverter.GetBytes(0.25f))
            .Concat(BitConverter.GetBytes((short)300)).Concat(BitConverter.GetBytes(-2f)), sub);
        // The main blob holds a single attribute, so it matches the one-entry helper byte for
        // byte.
        Assert.Equal(Blob(22, 150.5f), item.GetMainAttrBinary());

        ItemInventory.EquipmentItem back = new ItemInventory.EquipmentItem();
        // A legend blob of one zero byte carries a count of 0, so no legend slot is filled.
        back.Init(new MessageDef.Recv_Msg_C_GetItems.EquipmentInfo { id = 7, index = 10001, grade = 2, main_attr = item.GetMainAttrBinary(), attr = sub, legend_attr = new byte[] { 0 } });
        Assert.Equal(7L, back.Key);
        Assert.Equal(2, (int)back.Grade);
        Assert.Equal(22, (int)back.MainAttrs[0].Tier);
        Assert.Equal(150.5f, back.MainAttrs[0].Amount);
        Assert.Equal(300, (int)back.SubAttrs[1].Tier);
        Assert.Equal(-2f, back.SubAttrs[1].Amount);
        // Only two sub entries came in, so the third slot stays null and is not filled with a
        // default.
        Assert.Null(back.SubAttrs[2]);
        Assert.Null(back.LegendAttrs[0]);

        // Emptying slot 1 while slot 2 is filled shows that the count stops at the first gap: it
        // becomes 1, and the entry in slot 2 is not written.
        item.SubAttrs[1] = null;
        item.SubAttrs[2] = new ItemInventory.AttrEntry { Tier = 5, Amount = 1f };
        Assert.Equal(1, item.GetAttrBinary()[0]);
    }

    // Rules: composition grade chances (the fixed terms, the rest shared by the grades supplied, a legend's share
    // going to ancient) and the gold cost 5^grade per percent; skill composition 10% per skill.
    [Fact]
    public void CompositionChancesAndCost()
    {
        // The array is passed by ref and filled in place; a fresh array is needed for each call.
        float[] chances = new float[5];
        // Three grade-0 items; the chances for grades 0 to 4 come out rounded to three places.
        GameDataTables.Instance.GetRandomGradeChanceByComposition(new[] { 3, 0, 0, 0, 0 }, ref chances);
        Assert.Equal(new[] { 0.742f, 0.24f, 0.006f, 0.006f, 0.006f }, chances.Select(c => (float)Math.Round(c, 3)));
        // The cost adds one term per grade from that grade's chance, giving the 969 the
        // composition panel shows.
        Assert.Equal(969, Enumerable.Range(0, 5).Sum(i => GameDataTables.Instance.GetItemCompositionCost(i, chances[i])));

        chances = new float[5];
        // One grade-2 and two grade-4 items: grades 0 and 1 get nothing, and the chances still add
        // up to 1.
        GameDataTables.Instance.GetRandomGradeChanceByComposition(new[] { 0, 0, 1, 0, 2 }, ref chances);
        Assert.Equal(new[] { 0f, 0f, 0.1927f, 0.4453f, 0.362f }, chances.Select(c => (float)Math.Round(c, 4)));
        Assert.Equal(1f, chances.Sum(), 4);
        // A grade with chance 0 adds no cost.
        Assert.Equal(0, GameDataTables.Instance.GetItemCompositionCost(4, 0f));

        float[] skill = new float[2];
        // For three skills the two results are 0.3 and 0.7, and the panel shows the second one as
        // 70%.
        GameDataTables.Instance.GetRandomSkillChanceByComposition(3, ref skill);
        Assert.Equal(new[] { 0.3f, 0.7f }, skill.Select(c => (float)Math.Round(c, 3)));
    }

    // Rules: a rolled item gets as many sub attributes as its grade, each of a different kind from its category's AttrInfo.
    [Fact]
    public void RolledAttributesComeFromAttrInfo()
    {
        // Load fills AttrInfosById, which the lookup below reads.
        GameDataTables.Instance.Load();
        for (int grade = 0; grade <= 4; grade++)
            for (int n = 0; n < 20; n++)
            {
                ItemInventory.EquipmentItem item = (ItemInventory.EquipmentItem)ItemInventory.Instance.GetRandomItemByIndex(10001, grade);
                List<ItemModifier> pool = GameDataTables.Instance.AttrInfosById[item.GetCategory()];
                ItemInventory.AttrEntry[] subs = item.SubAttrs.Where(a => a != null).ToArray();
                // Grade 0 gets no sub attributes, and each higher grade gets one more.
                Assert.Equal(grade, subs.Length);
                // Distinct kinds: no kind may be rolled twice on the same item.
                Assert.Equal(grade, subs.Select(a => a.Tier).Distinct().Count());
                // Every kind must be a "sub" modifier in the pool of the item's own category.
                Assert.All(subs, a => Assert.Contains(pool, m => m.Kind == a.Tier && m.Label == "sub"));
                Assert.All(subs, a => Assert.True(a.Amount > 0));
            }
    }
}
