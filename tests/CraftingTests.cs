using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class CraftingTests
{
    static void Dump(string name, GameSession game)
    {
        File.WriteAllText("/tmp/qd/" + name + ".txt", string.Join("\n----\n", EngineLoop.Exceptions.Where(e => !e.ToString().Contains("PlayerCharacter")).Select(e => e.ToString())) + "\n====\n" + game.Show());
    }

    // An attribute blob as the server keeps it: [count:u8] then count x ([type:int16 LE][amount:float32 LE]).
    static byte[] Blob(short type, float amount)
    {
        return new byte[] { 1 }.Concat(BitConverter.GetBytes(type)).Concat(BitConverter.GetBytes(amount)).ToArray();
    }

    [Fact]
    public void Explore_Extraction()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.Items.Add(new GameServer.Item { Id = 1, Index = 10001, Grade = 4, Main = Blob(22, 100f) });
            game.Server.Game.Money["gold"] = 100000;
            game.ToGame();
            EngineLoop.Exceptions.Clear();
            UiPanel.Show("MakingPanel");
            game.Wait(1);
            var labels = GameObject.Find("MakingPanel").GetComponentsInChildren<ActionLabel>(true);
            File.WriteAllText("/tmp/qd/labels.txt", string.Join("\n", labels.Select(l => l.CurrentMode + " " + l.gameObject.activeInHierarchy)));
            labels.First(l => l.CurrentMode == ActionLabel.ActionMode.MAT_SHARD).OnClick();
            game.Wait(1);
            game.Tap("MakingPanel", "OnClickAutoSelectionBtn");
            game.Tap("MakingPanel", "OnClickGoldBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Wait(4);
            Dump("extraction", game);
        }
    }

    static System.Collections.Generic.List<ItemInventory.Item> Items()
    {
        return (System.Collections.Generic.List<ItemInventory.Item>)typeof(ItemInventory).GetField("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ItemInventory.Instance);
    }

    static GameSession Open(string name, int grade = 4, int index = 10001)
    {
        GameSession game = new GameSession();
        game.Server.Game.Items.Add(new GameServer.Item { Id = 1, Index = index, Grade = grade, Main = Blob(22, 100f) });
        game.Server.Game.Items.Add(new GameServer.Item { Id = 2, Index = index, Grade = grade, Main = Blob(22, 100f) });
        game.Server.Game.Items.Add(new GameServer.Item { Id = 3, Index = index, Grade = grade, Main = Blob(22, 100f) });
        game.Server.Game.Money["gold"] = 10000000;
        game.Server.Game.Money["gem"] = 100000;
        game.ToGame();
        EngineLoop.Exceptions.Clear();
        return game;
    }

    static void Making(GameSession game, ActionLabel.ActionMode mode)
    {
        UiPanel.Show("MakingPanel");
        game.Wait(1);
        var l0 = GameObject.Find("MakingPanel").GetComponentsInChildren<ActionLabel>(true).First(l => l.CurrentMode == mode);
        try { l0.OnClick(); } catch (Exception e) { File.WriteAllText("/tmp/qd/click.txt", e.ToString()); }
        game.Wait(1);
    }

    [Fact]
    public void Explore_MakeMaterial()
    {
        using (GameSession game = Open("x"))
        {
            Making(game, ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL);
            var log = new System.Text.StringBuilder();
            var mp = GameObject.Find("MakingPanel").GetComponent<MakingPanel2>();
            log.AppendLine("RV0 " + (mp.ResultView == null) + " " + mp.ResultOpen);
            var lbl = GameObject.Find("MakingPanel").GetComponentsInChildren<ActionLabel>(true).First(l => l.CurrentMode == ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL);
            log.AppendLine("RV " + (mp.ResultView == null) + " " + mp.ResultOpen + " exc " + EngineLoop.Exceptions.Count + " sorted " + ItemInventory.Instance.GetSortedItemCnt());
            var slot = GameObject.Find("MakingPanel").GetComponentsInChildren<ItemSlot>().First();
            log.AppendLine("panel " + (UiPanel.Manager.GetPanel("MakingPanel") == mp) + " item " + (typeof(ItemSlot).GetField("mItemInfo", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(slot) == null) + " kind " + slot.Kind + " n2 " + UnityEngine.Object.FindObjectsOfType<MakingPanel2>().Length);
            slot.SendMessage("OnClickItem"); game.Wait(1);
            log.AppendLine("exc " + string.Join("\n", EngineLoop.Exceptions.Where(e => !e.ToString().Contains("PlayerCharacter"))));
            var rv = mp.ResultView;
            Func<string, object> F = n => typeof(MakingPanel).GetField(n, System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public).GetValue(rv);
            log.AppendLine("state " + F("currentState") + " slots " + ((Array)F("sacrificeSlots")).Cast<object>().Count(x => x != null) + " mode " + F("makingMode"));
            log.AppendLine(game.Tap("MakingPanel", "OnClickGoldBtn"));
            log.AppendLine("state " + F("currentState") + " slots " + ((Array)F("sacrificeSlots")).Cast<object>().Count(x => x != null));
            log.AppendLine(game.Show());
            log.AppendLine(game.Tap("MsgPanel", "OnClickYesBtn"));
            game.Wait(4);
            File.WriteAllText("/tmp/qd/log.txt", log.ToString());
            log.AppendLine("server items " + game.Server.Game.Items.Count + " mats " + string.Join(",", game.Server.Game.Materials.Select(kv => kv.Key + ":" + kv.Value)) + " client 910001=" + ItemInventory.Instance.GetMaterialCnt(910001));
            File.WriteAllText("/tmp/qd/log.txt", log.ToString());
            Dump("makematerial", game);
        }
    }

    [Fact]
    public void Explore_Composition()
    {
        using (GameSession game = Open("x", 0))
        {
            var log = new System.Text.StringBuilder();
            UiPanel.Show("InventoryPanel");
            game.Wait(1);
            var items = Items().Where(x => x.Key <= 3).ToList();
            EventDispatcher.Instance.FireEvent(true, "EVENT_OpenItemCompositionPanel", (object)items[0]);
            game.Wait(1);
            var inv = GameObject.Find("InventoryPanel").GetComponent<InventoryPanel>();
            inv.ItemCompositionPanel.SetSacrificeItem(items[1]);
            inv.ItemCompositionPanel.SetSacrificeItem(items[2]);
            log.AppendLine(game.Show());
            log.AppendLine(game.Tap("InventoryPanel", "OnClickGoldBtn"));
            log.AppendLine(game.Show());
            game.Tap("RandomItemPanel", "OnClickOpenBtn");
            game.Wait(3);
            log.AppendLine("server items " + string.Join(",", game.Server.Game.Items.Select(x => x.Id + ":" + x.Index + "/" + x.Grade)) + " client " + string.Join(",", Items().Select(x => x.Key + ":" + x.Index)));
            File.WriteAllText("/tmp/qd/log.txt", log.ToString());
            Dump("composition", game);
        }
    }
}
