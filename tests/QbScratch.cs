// Scratch harness (temporary): runs /tmp/qb/scratch.txt when QB_SCRATCH is set.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[Collection("EngineLoop")]
public class QbScratch
{
    [Fact]
    public void Scratch()
    {
        if (Environment.GetEnvironmentVariable("QB_SCRATCH") == null) return;
        var old = Console.Out;
        using (var w = new StreamWriter("/tmp/qb/scratch.out") { AutoFlush = true })
        {
            Console.SetOut(w);
            try
            {
                using (var game = new GameSession())
                {
                    foreach (var line in File.ReadAllLines("/tmp/qb/scratch.txt"))
                    {
                        var a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (a.Length == 0 || a[0].StartsWith("#")) continue;
                        w.WriteLine("> " + line);
                        try
                        {
                            switch (a[0])
                            {
                                case "togame": game.ToGame(); break;
                                case "tolobby": game.ToLobby(); break;
                                case "addacct": GameContext.Options.AddAccount(long.Parse(a[1]), long.Parse(a[2])); break;
                                case "addtransfer": lock (game.Server.Game) game.Server.Game.Transfers[long.Parse(a[1])] = new[] { long.Parse(a[2]), long.Parse(a[3]) }; break;
                                case "tap": w.WriteLine(game.Tap(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null)); break;
                                case "show": w.Write(game.Show()); break;
                                case "wait": game.Wait(float.Parse(a[1])); break;
                                case "ui": UiPanel.Show(a[1]); game.Wait(1); break;
                                case "get": w.WriteLine(Get(a[1])); break;
                                case "srv": w.WriteLine(Describe(game.Server.Game.GetType().GetField(a[1])?.GetValue(game.Server.Game))); break;
                                case "settext":
                                    {
                                        var g = UnityEngine.GameObject.Find(a[1]);
                                        var m = g.GetComponentsInChildren<UnityEngine.MonoBehaviour>(true).First(b => b.GetType().GetField(a[2]) != null);
                                        ((TextLabel)m.GetType().GetField(a[2]).GetValue(m)).text = string.Join(" ", a.Skip(3));
                                        break;
                                    }
                                case "setopt":
                                    {
                                        var o = GameContext.Options; var t = o.GetType();
                                        var f = t.GetField(a[1]); var pr = t.GetProperty(a[1]);
                                        var ty = f != null ? f.FieldType : pr.PropertyType;
                                        var v = Convert.ChangeType(a[2], ty);
                                        if (f != null) f.SetValue(o, v); else pr.SetValue(o, v);
                                        break;
                                    }
                                case "call": // static Type.Method no-arg
                                    Type.GetType(a[1] + ", Assembly-CSharp").GetMethod(a[2], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, a.Length > 3 ? new object[] { a[3] } : null); game.Wait(1); break;
                                case "lang":
                                    {
                                        var b = UnityEngine.Object.FindObjectsOfType<LanguageButton>().First(x => x.View.text == a[1]);
                                        b.gameObject.SendMessage("OnClick"); game.Wait(1); break;
                                    }
                                case "font":
                                    w.WriteLine(string.Join(",", UnityEngine.GameObject.Find(a[1]).GetComponentsInChildren<TextLabel>(true).Select(l => l.font == null ? "null" : l.font.name).Distinct())); break;
                                case "push":
                                    {
                                        object msg = null;
                                        if (a[1] == "give") { var g = new MessageDef.Recv_Msg_S_GiveItems(); g.materials.Add(new MessageDef.Default_MaterialInfo { index = 900001, count = 3 }); msg = g; }
                                        if (a[1] == "buffs") { var g = new MessageDef.Recv_Msg_S_EventBuffs(); g.buffs.Add(int.Parse(a[2])); msg = g; }
                                        if (a[1] == "gm") msg = new MessageDef.Recv_Msg_C_GMCommand { cmd = int.Parse(a[2]), float_value = 2.5f, int32_value = 1234 };
                                        if (a[1] == "money") msg = new MessageDef.Recv_Msg_C_UpdateMoney { gold = 777, gem = 55, key = 3, herb = 9 };
                                        if (a[1] == "news") msg = new MessageDef.Recv_Msg_S_ItemNews { type = 5, nickname = "Zed", level = 3, random_value = 12345 };
                                        game.Server.Broadcast(msg, false, 0); game.Wait(1); break;
                                    }
                                case "pos": UICamera.currentTouch.pos = new UnityEngine.Vector2(float.Parse(a[1]), float.Parse(a[2])); break;
                                case "prefs": w.WriteLine(string.Join("\n", Directory.GetFiles(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")).Select(f => f + ":\n" + File.ReadAllText(f)))); break;
                            }
                        }
                        catch (Exception e) { w.WriteLine("THROW " + e); }
                    }
                }
            }
            finally { Console.SetOut(old); }
        }
    }

    static string Describe(object o) => o is System.Collections.IEnumerable e && !(o is string) ? string.Join(", ", e.Cast<object>().Select(Describe)) : o is System.Collections.DictionaryEntry d ? d.Key + "=" + Describe(d.Value) : o?.ToString() ?? "null";

    // get Type.Member.Member...
    static string Get(string path)
    {
        var p = path.Split('.');
        var t = Type.GetType(p[0] + ", Assembly-CSharp");
        object o = null;
        const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        foreach (var n in p.Skip(1))
        {
            var f = t.GetField(n, F); var pr = t.GetProperty(n, F);
            o = f != null ? f.GetValue(o) : pr.GetValue(o);
            if (o == null) return "null";
            t = o.GetType();
        }
        return Describe(o);
    }
}
