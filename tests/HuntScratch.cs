using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("EngineLoop")]
public class HuntScratch
{
    readonly ITestOutputHelper o;
    public HuntScratch(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Scratch()
    {
        using (var game = new GameSession())
        {
            game.ToLobby();
            game.Tap("DownMenuPanel", "OnClickStartHuntModeBtn");
            game.Tap("HuntPanel", "OnClickPlayBtn");
            game.Wait(4);
            o.WriteLine("before auto: " + GameContext.ClientHandler.Hero.IsPaused2 + " " + GameContext.ClientHandler.Hero.transform.position);
            o.WriteLine(game.Tap("PadPanel", "OnClickAutoBtn"));
            for (int i = 0; i < 20; i++)
            {
                game.Wait(2);
                var sc = GameContext.ClientHandler;
                var hero = sc.Hero;
                string s = "t=" + Time.time.ToString("0") + " state=" + ((StateMachine2)typeof(StageController).GetField("stateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).GetValue(sc)).CurrentState;
                if (hero != null) s += " hero=" + hero.transform.position + " v=" + hero.GetComponent<Rigidbody2D>().velocity + " hp=" + hero.CurrentHp + " dead=" + hero.IsDead + " auto=" + hero.IsPaused2 + "/" + GameContext.Options.bAuto + " ts=" + Time.timeScale;
                s += " enemies=" + sc.ActiveEnemyCount + " chars=" + sc.characters_.Count + " exc=" + EngineLoop.Exceptions.Count;
                s += " result=" + UiPanel.IsShow("ResultPanel") + " srvExp=" + game.Server.Game.Exp + " srvHunt=" + game.Server.Game.HuntLevel + " gold=" + sc.RunStats.Durability + " items=" + GameObject.FindGameObjectsWithTag("Item").Length;
                o.WriteLine(s);
                if (i % 5 == 1) foreach (var c in sc.characters_) o.WriteLine("   " + c.name + " " + c.transform.position + " hp=" + c.CurrentHp + " dead=" + c.IsDead + " v=" + c.GetComponent<Rigidbody2D>().velocity + " grounded=" + c.IsGrounded + " role=" + (int)c.Role);
                if (i % 5 == 1) foreach (var pj in GameObject.FindGameObjectsWithTag("Projectile").Take(2)) { var sp = pj.GetComponent<SkillProjectile>(); var bc = pj.GetComponent<BoxCollider2D>(); o.WriteLine("   P " + pj.name + " " + pj.transform.position + " active=" + pj.activeInHierarchy + " box=" + bc.bounds.center + "/" + bc.bounds.size + " en=" + bc.enabled + " trig=" + bc.isTrigger + " st=" + typeof(SkillProjectile).GetField("stateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)?.GetValue(sp)?.GetType().GetProperty("StateName")?.GetValue(typeof(SkillProjectile).GetField("stateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).GetValue(sp))); }
                if (i % 5 == 1 && hero != null) { var ai = hero.GetComponent<PlayerAI>(); var f = typeof(PlayerAI).GetField("fsm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ai); o.WriteLine("   AI " + f.GetType().GetField("currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)?.GetValue(f) + " target=" + typeof(PlayerAI).GetField("target_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ai) + " anim=" + hero.BodyAnimator.GetCurrentAnimatorStateInfo(0).IsName("TriggerAttack") + " projs=" + GameObject.FindGameObjectsWithTag("Projectile").Length + " lock=" + hero.IsBehaviorLock() + " idle=" + typeof(PlayerAI).GetField("idleTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ai) + " gp=" + GameContext.IsPaused + " ready=" + sc.IsTutorialMode + " human=" + hero.IsHuman + " trig=" + hero.BodyAnimator.GetBool("TriggerAttack") + " atkdata=" + (typeof(PlayerCharacter).GetField("AttackData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).GetValue(hero) != null) + " inrange=" + hero.IsInAttackRange(9f)); }
            }
            foreach (var e in EngineLoop.Exceptions.Select(e => e.GetType().Name + ": " + e.Message + " @ " + e.StackTrace.Split('\n')[0]).Distinct().Take(20)) o.WriteLine(e);
            o.WriteLine(game.Show());
        }
    }
}
