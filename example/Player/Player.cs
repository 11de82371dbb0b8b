// Stands in for the Unity player: builds the scenes "Logo" and "Game" and the Resources prefabs from the project's
// classes (looked up by name, so it runs whatever Assembly-CSharp holds), runs the frame loop and takes typed taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Player
{
    public const string Redirect = "http://serverlist.example=http://127.0.0.1:8080;https://gate-cdn.example=http://127.0.0.1:8080";
    static readonly Assembly Game = Assembly.Load("Assembly-CSharp");
    static readonly Assembly[] Where = { Game, typeof(Object).Assembly, typeof(UILabel).Assembly };
    static readonly HashSet<string> reported = new HashSet<string>();
    static readonly List<string> missing = new List<string>();
    static GameObject[] panels;

    // Panel name=class (docs/jobs.md §1); a bare name is its own class.
    const string Panels = "LogoPanel=SplashScreen TitlePanel=ConnectionController2,StatusLabel/TweenScale,TitleView/TweenScale,StoryImage/TweenColor,"
        + "StoryLabel/TweenScale ServerListPanel=ItemListPanel LanguagePanel=ItemListPopup MsgPanel=MessagePopup,formPanels*6 "
        + "LoadingImagePanel=PanelHideFadeView,CanvasGroup TopBarPanel=MainHudPanel DownMenuPanel=MainMenuPanel,LockIcons*9 "
        + "FrontMenuPanel=CountdownSequence,CharacteristicSlots*3,LoadingOverlays*1+BuffPanel,CenterRoot/TweenScale,MainLabel/TweenScale,MainLabel/TweenAlpha,StatusLabel/TweenAlpha "
        + "PadPanel=SkillPanelController,SkillSlots*3 EtcPanel=ChatNoticePanel,ChatSlots*4+TweenScale+TweenPosition RandomItemPanel=ChestPanel,OpenedChestObject/UIPlayTween,ItemDetailPanel/ItemDetailPanel,ItemSlots*10+UIPlayTween "
        + "ShopPanel=AdShopPanel CashShopPanel RankPanel=RankingPanel HuntPanel=HuntModePanel,categoryObjects*5 BossPanel=BossModePanel,SlotObjects*5 "
        + "LegendDungeonPanel=LegendModePanel,TitleLabel/UILocalize,DescriptionLabel/UILocalize ClassPanel=CharacteristicPanel,Emblems*3,TierMarks*7,SetButtonSprites*6,SetNameLabels*6,UpgradeGainLabel/TweenScale,UpgradeGainLabel/TweenAlpha,UpgradeGainLabel/TweenPosition CharacteristicEffectPanel=ActionPanel "
        + "CharacterDetailPanel=CharacterStatPanel LevelUpEffectPanel=LevelUpPanel ChangeNicknamePanel=NicknamePanel "
        + "RevivePanel=PopupBase TrainingGroundPanel=DungeonPanel SavePanel=AccountPanel LoadPanel=TransferAccountPanel,TransferIdInput/UIInput "
        + "AccountPanel=AccountSelectPanel,Slots*2 MakingPanel=MakingPanel2 LoadingPanel=UiPanel TipMsgPanel=MessagePanel "
        + "PickMsgPanel=RewardPanel,ItemSlots*2 ChatItemDetail=ItemDetailPanel,AttrLabels*5,SetItemLabels*6 GuideItemDetail=ItemDetailPanel,AttrLabels*5,SetItemLabels*6 AntiMacroPanel "
        + "AbilityPanel=StatSetPanel,MainStat/StatUpgradePanel,SpecialStat/StatUpgradePanel,SetTabGraphics*6,SetTabLabels*6 AttendancePanel ChatPanel=ChatPanel,PanelRoots*3 CollectionPanel GuideBookPanel=GuideBookPanel,TabObjects*5 IceDungeonPanel=IceDungeonPanel,TabButtons*5 InventoryPanel=InventoryPanel,ShowTabButtons*5+UIToggle,ShowTabLabels*5,SetTabLabels*6,SetTabValueLabels*6 ItemMakerPanel=ItemMakerPanel,ActionButton/TweenScale,gemIcon/UISprite,herbIcon/UISprite OptionPanel "
        + "RandomDungeonPanel RankDungeonPanel RepositoryPanel ResultPanel=ResultPanel,TitleLabel/TweenAlpha,ClearLabel/TweenAlpha";

    // Resources prefabs: folder | components the callers get | tag | names (name=own components; @Table:column reads names from data).
    const string Body = "PlayerCharacter,Rigidbody2D,BoxCollider2D,Animator,SpriteRenderer,BackLayer/SpriteRenderer,AuraEffect2/SpriteRenderer,DeepestObject/SpriteRenderer,BurnEffect/SpriteRenderer";
    static readonly string[][] Prefabs =
    {
        new[] { "Prefabs/", "", null, "AllSellPanel=SellPanel AttendancePanelItem=AdRewardButton,rewardIcon/TweenColor BlinkCameraNoImage=Camera "
            + "Buff=BuffStatusView BuffInfo=BuffStatusView CashShopPanelItem=ChestPurchasePanel ChangeAttrPanel=AttrChangePanel,AttrValueLabels*6,AttrChangeLabels*6+TweenScale,HoldSlots*6 "
            + "ChatPanelBlockName=PanelLauncher ChatPanelChannel=ChannelClickRelay,UILabel,UIToggle ChatPanelMsg=UILabel,ChatMessageLine "
            + "ChatPanelTwoLineMsg=UILabel,ChatMessageLine ClassPanelTier=TierOptionPanel Cloud CloudParticle=ParticleSystem,Animator,Rigidbody2D "
            + "CollectionItemDetail=ItemDetailPanel,AttrLabels*5,SetItemLabels*6 CollectionItemTab=TabLabelView CollectionPanelAttr=UILabel CollectionPanelItem=ItemSlot,UISprite "
            + "EatItemSpr=SpriteRenderer GuideBookPanelItem=ItemEntryView InventoryPanelItem=ItemSlot,UISprite InventoryPanelStat=AttributeTooltip "
            + "ItemCompositionPanel=CompositionPanel,labelTexts*5,itemIcons*5,itemFrames*5 ItemDetail=ItemDetailPanel,AttrLabels*5,SetItemLabels*6 ItemDetailEx=ItemDetailPanel,AttrLabels*5,SetItemLabels*6 LanguagePanelItem=LanguageButton "
            + "MakeMaterialPanel=MakingPanel,titleLabel/TweenScale,titleLabel/UILocalize,ResultHint/TweenScale,HintLabel/TweenScale "
            + "MakeSetItemPanel=MakeSetItemPanel,MainActionLabel/TweenScale,MainActionLabel/UILocalize,SuccessEffect/TweenScale MakingPanelInvenItem=ItemSlot MakingPanelItem=ActionLabel "
            + "RankDungeonPanelItem=RankInfoPanel RankDungeonPanelRewardItem=TooltipPanel RankPanelItem=RankInfoPanel "
            + "RepositoryPanelItem=RewardItemPanel ResultPanelItem=ItemInfoPanel ServerListPanelItem=ServerListItem ShopPanelItem=AdRewardPanel "
            + "SkillCompositionPanel=CompositionPanel,labelTexts*5,itemIcons*5,itemFrames*5 SkillUpPanel=SkillUpgradePanel,BonusLabels*5,BottomLabels*5,DetailButtonA/TweenScale,DetailButtonB/TweenScale,SkillIcon/TweenScale TipAttrItem=AttributeSlot UpgradeStatsPanel=StatUpgradePanel "
            + "UpgradeStatsPanelMainStat=StatUpgradePanel2 UpgradeStatsPanelSpecialStat=StatUpgradePanel2 UpgradeStatsPanelStat=StatUpgradePanel2 "
            + "itemExtractionPanel=ItemExtractionPanel,slotViews*9" },
        new[] { "Maps/Prefabs/", "EffectSpawner,PlayerSpawnPos/,PlayStartPos/,LeftWall/,RightWall/,StartPos/,EndPos/,LeftSpawnPos/,RightSpawnPos/,Pillar/PositionEffectPlayer", "Map", "Lobby Hunt1 Hunt2 Hunt101 IceDungeon Boss Legend LegendSecret Defense Halloween RankDungeon TrainingGround Raid Pvp" },
        new[] { "Maps/Prefabs/", "TargetLabelFollower", null, "Firefly Firefly2 Flower Snow" },
        new[] { "Characters/Prefabs/", Body + ",PlayerAI", "Player", "Human_Male_Default NetPlayer PlayerMirror" },
        new[] { "Characters/Prefabs/", Body + ",EnemyAI", "Puppet", "@MonsterInfo:prefab" },
        new[] { "Projectiles/Prefabs/", "SkillProjectile,BoxCollider2D,Rigidbody2D,SpriteRenderer,ResourceTimer", "Projectile", "@ProjectileInfo:prefab" },
        new[] { "Items/Prefabs/", "ItemPickup,BoxCollider2D,Rigidbody2D,SpriteRenderer,Animator,ResourceTimer", "Item", "Gold Gem Key Herb Shard Sword Bow Staff Shield "
            + "Armor Helm Glove Boots Belt Book Quiver Guarder Necklace Materials LuckyBag BigLuckyBag GoldenEgg GoldBar PumpkinCoin PumpkinGold "
            + "EventItem EventItem_3 EventCarrot ChristmasEventItem RankDungeonToken" },
        new[] { "Effects/Prefabs/", "EffectPlayer,FollowTarget", null, "Orb=CharacterView UI/Effect_Spot Effect_Avatar Effect_Berserker Effect_BloodHit Effect_DefaultSkill Effect_DotHeal Effect_DustCloud Effect_EatItem Effect_Focus "
            + "Effect_GreatMeteoCall Effect_Heal Effect_HealDamage Effect_HealExplosion Effect_HiggsPoisonExplosion Effect_Invincible Effect_InvincibleForBoss Effect_Revive Effect_Shield Effect_SwordDance Effect_Teleport" },
        new[] { "Atlas/", "UIAtlas", null, "Atlas_Icons Atlas_Items Atlas_Skills" },
        new[] { "InGameUI/Prefabs/", "", null, "DamageTextReuse=FloatingText,UIPlayTween Dialog=SpeechBubble,TargetLabelFollower HPTracer=PlayerStatusBar" },
        new[] { "InGameObjects/Prefabs/", Body, null, "HiggsPosion" },
    };

    // A class of the game, the Unity stand-in or the plug-ins; a missing one is reported once.
    public static Type Class(string name)
    {
        var t = Where.Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(x => x != null);
        if (t == null && reported.Add(name)) missing.Add(name);
        return t;
    }

    static void Report()
    {
        if (missing.Count > 0) Console.WriteLine("Player: not in the build yet, skipped: " + string.Join(" ", missing));
        missing.Clear();
    }

    // A root is built inactive (activated once the scene is complete, as Unity awakes a loaded scene); a child stays active.
    // spec: "Class", "child/Class" (on a wired or new child), "field*N+Class" (an array field filled with N children).
    static GameObject Make(string name, Transform parent, string spec, string tag = null)
    {
        var g = new GameObject(name);
        if (parent == null) g.SetActive(false); else g.transform.SetParent(parent, false);
        if (tag != null) g.tag = tag;
        foreach (var c in spec.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var a = c.Split('*');
            var kid = a[0].Split('/');
            if (a.Length > 1) Fill(g, a[0], a[1].Split('+'));
            else if (kid.Length > 1) Add(g.transform.Find(kid[0])?.gameObject ?? Make(kid[0], g.transform, ""), kid[1].Length > 0 ? Class(kid[1]) : null);
            else Add(g, Class(c));
        }
        return g;
    }

    static Component Add(GameObject g, Type t)
    {
        try { return g == null || t == null ? null : g.GetComponent(t) ?? g.AddComponent(t); }
        catch (Exception e) { Console.WriteLine("Player: " + g.name + " AddComponent(" + t.Name + "): " + (e.InnerException ?? e).Message); return null; }
    }

    // What a scene author puts in an array field: n children of the element type (a plain class gets its object fields wired).
    static void Fill(GameObject g, string field, string[] n)
    {
        var owner = g.GetComponents<MonoBehaviour>().FirstOrDefault(m => m.GetType().GetField(field) != null);
        if (owner == null) return;
        var f = owner.GetType().GetField(field);
        var et = f.FieldType.GetElementType();
        var arr = Array.CreateInstance(et, int.Parse(n[0]));
        for (int i = 0; i < arr.Length; i++) arr.SetValue(Part(et, field + i, g.transform, n.Skip(1)), i);
        f.SetValue(owner, arr);
    }

    static object Part(Type t, string name, Transform parent, IEnumerable<string> extra)
    {
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            var k = Make(name, parent, string.Join(",", extra));
            return t == typeof(GameObject) ? k : (object)Add(k, t);
        }
        var o = Activator.CreateInstance(t);
        foreach (var x in t.GetFields().Where(x => x.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(x.FieldType)))
            x.SetValue(o, Part(x.FieldType, name + "." + x.Name, parent, new string[0]));
        return o;
    }

    static void Set(Component c, string field, object v) => c?.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(c, v);

    public static void RegisterScenes()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // Actors are spawned at run time (and the skill-up panel loaded from its prefab); a scene author leaves fields of their types empty.
        foreach (var a in "PlayerCharacter SkillProjectile ItemPickup EffectSpawner TagPrefabDestroyer SkillUpgradePanel".Split(' ').Select(Class).Where(t => t != null)) EngineLoop.Unwired.Add(a);
        if (panels == null) BuildAssets();
        SceneManager.RegisterScene("Logo", () => Build(false));
        SceneManager.RegisterScene("Game", () => Build(true));
    }

    // An asset as the author saved it: its labels carry the game's font.
    static GameObject Asset(GameObject g)
    {
        foreach (var l in g.GetComponentsInChildren<UILabel>(true)) if (l.font == null) l.font = Resources.Load<Font>("Fonts/NanumBarunGothicBold");
        return EngineLoop.Prefab(g);
    }

    static void BuildAssets()
    {
        var list = new List<GameObject>();
        foreach (var e in Panels.Split(' '))
        {
            var kv = e.Split('=');
            if (Class(kv[kv.Length - 1].Split(',')[0]) != null) list.Add(Asset(Make(kv[0], null, kv[kv.Length - 1])));
        }
        panels = list.ToArray();
        // The scene author's mode of the chat's item detail (ItemDetailPanel defaults to Inventory).
        Set(panels.FirstOrDefault(p => p.name == "ChatItemDetail")?.GetComponent("ItemDetailPanel"), "Mode", Enum.Parse(Class("ItemDetailPanel+DetailMode"), "Chat"));
        // The guide book's item detail is in GuideBook mode.
        var guideDetail = panels.FirstOrDefault(p => p.name == "GuideItemDetail")?.GetComponent("ItemDetailPanel");
        Set(guideDetail, "Mode", guideDetail == null ? null : Enum.Parse(Class("ItemDetailPanel+DetailMode"), "GuideBook"));
        // Each input field writes into the label that the code reads the typed text from.
        foreach (var w in new[] { "MsgPanel inputField couponText", "ChangeNicknamePanel nicknameInput nicknameValue" }.Select(x => x.Split(' ')))
        {
            var m = panels.FirstOrDefault(p => p.name == w[0])?.GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetField(w[1]) != null);
            if (m != null) ((UIInput)m.GetType().GetField(w[1]).GetValue(m)).label = (UILabel)m.GetType().GetField(w[2]).GetValue(m);
        }
        foreach (var p in Prefabs)
            foreach (var n in p[3].StartsWith("@") ? Column(p[3].Substring(1).Split(':')) : p[3].Split(' '))
            {
                var kv = n.Split('=');
                Resources.Register(p[0] + kv[0], Asset(Author(Make(Path.GetFileName(kv[0]), null, kv.Length > 1 ? kv[1] : p[1], p[2]))));
            }
        // The chest's open clip ends with the animation event OnOpenChest, which the relay beside the animator hands to the panel.
        var chest = panels.FirstOrDefault(p => p.name == "RandomItemPanel")?.GetComponent("ChestPanel");
        var chestClip = chest?.GetType().GetField("ChestAnimator").GetValue(chest) as Animator;
        if (chestClip != null) { Set(Add(chestClip.gameObject, Class("ChestInteractionRelay")), "Chest", chest); chestClip.AddClip("OpenTrigger", 1f, "1:OnOpenChest"); }
        var chestDetail = chest?.GetType().GetField("ItemDetailPanel").GetValue(chest) as GameObject;
        if (chestDetail != null) { Fill(chestDetail, "AttrLabels", new[] { "5" }); Fill(chestDetail, "SetItemLabels", new[] { "6" }); }
        // The skill composition panel is saved in skill mode.
        Set(Resources.Load<GameObject>("Prefabs/SkillCompositionPanel")?.GetComponent("CompositionPanel"), "panelMode", Enum.Parse(Class("CompositionPanel+PanelMode"), "Skill"));
        // The collection panel's slots are saved as collection slots.
        Set(Resources.Load<GameObject>("Prefabs/CollectionPanelItem")?.GetComponent("ItemSlot"), "Kind", Enum.Parse(Class("ItemSlot+SlotKind"), "Chest_Collection"));
        // The defense statue is saved with the object role.
        var statue = Resources.Load<GameObject>("InGameObjects/Prefabs/HiggsPosion")?.GetComponent("PlayerCharacter");
        Set(statue, "Role", statue == null ? null : Enum.Parse(Class("PlayerCharacter+CharacterRole"), "Object"));
        // The ability panel's special-stat part and the stat rows are saved in their modes (main stats are the default).
        Set(panels.FirstOrDefault(p => p.name == "AbilityPanel")?.transform.Find("SpecialStat")?.GetComponent("StatUpgradePanel"), "mode", Enum.Parse(Class("StatUpgradePanel+UpgradeMode"), "SpecialStat"));
        Set(Resources.Load<GameObject>("Prefabs/UpgradeStatsPanelStat")?.GetComponent("StatUpgradePanel2"), "Mode", Enum.Parse(Class("StatUpgradePanel2+PanelMode"), "Misc"));
        Set(Resources.Load<GameObject>("Prefabs/UpgradeStatsPanelSpecialStat")?.GetComponent("StatUpgradePanel2"), "Mode", Enum.Parse(Class("StatUpgradePanel2+PanelMode"), "Special"));
        Report();
    }

    // What the author set beyond the components: projectiles and items move themselves through trigger boxes (a
    // projectile's hit box is its own; a swing's reaches the 7 units a hero without a sword or rolling weapon attacks from, and stays above the ground, which ends a swing); characters
    // stand on the Ground layer with the pivot at their feet and strike from mid-body, and their body's clips send the animation events the scripts name; a map has its ground, walls
    // and, along x, the spawn point, the play start, two enemy triggers, the boss trigger and the end, each trigger
    // relayed to the map's EffectSpawner.
    static GameObject Author(GameObject g)
    {
        int ground = LayerMask.NameToLayer("Ground"), wall = LayerMask.NameToLayer("Wall");
        if (g.tag == "Projectile" || g.tag == "Item") { g.GetComponent<BoxCollider2D>().isTrigger = true; g.GetComponent<Rigidbody2D>().isKinematic = true; }
        // An item prefab is saved with its pickup kind: weapons, sub-weapons (shield, book, guarder, quiver), armor pieces, gold piles, event items, materials.
        var ip = g.GetComponent("ItemPickup");
        if (ip != null) Set(ip, "kind", Enum.Parse(Class("ItemPickup+ItemKind"), new[] { "Gold", "Gem", "Key", "Herb", "Shard" }.Contains(g.name) ? g.name
            : "Sword Bow Staff".Contains(g.name) ? "Weapon" : "Shield Book Guarder Quiver".Contains(g.name) ? "SubWeapon" : "Armor Helm Glove Boots Belt Necklace".Contains(g.name) ? "Armor"
            : "LuckyBag BigLuckyBag GoldenEgg GoldBar PumpkinGold".Contains(g.name) ? "GoldPile" : g.name == "Materials" ? "Material" : "EventItem"));
        var sp = g.GetComponent("SkillProjectile");
        if (sp != null) { g.transform.Find("HitCollider").GetComponent<Collider2D>().enabled = false; Set(sp, "HitCollider", g.GetComponent<BoxCollider2D>()); g.GetComponent<BoxCollider2D>().size = g.name.Contains("Swing") ? new Vector2(14, 0.9f) : new Vector2(2, 2); }
        var pc = g.GetComponent("PlayerCharacter");
        if (pc != null)
        {
            Set(pc, "GroundLayer", (LayerMask)(1 << ground));
            g.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.5f);
            g.transform.Find("AttackPoint").localPosition = new Vector3(0, 0.5f, 0);
            // The body's animator sits on its own child; its clips' events reach the character through the relay there.
            var a = (Animator)pc.GetType().GetField("BodyAnimator").GetValue(pc) ?? g.GetComponent<Animator>();
            if (a.gameObject != g) Set(Add(a.gameObject, Class("AnimationEventRelay")), "Wielder", pc);
            // The body's parts hang under the animator's Skeleton.
            if (a.transform.Find("Skeleton") == null) Make("Skeleton", a.transform, "");
            // Skill clips (SkillInfo's trigger column) play the states OnCastComplete fires a skill in; they last the cast time GameDataTables gives them (Mass),
            // and, added first, win over a swing's trigger set at the same time.
            foreach (var t in "QuickCast 0.8,ImmediatelyCast 0.3,Throw 0.8,Buff 1".Split(',')) a.AddClip("TriggerSkill" + t.Split(' ')[0], float.Parse(t.Split(' ')[1], CultureInfo.InvariantCulture), "0.2:OnCastComplete", t.StartsWith("Buff") ? "SkillCast" : "Skill" + t.Split(' ')[0]);
            foreach (var t in new[] { "TriggerAttack", "TriggerQuickAttack", "TriggerRollingAttack" }) a.AddClip(t, 0.4f, "0.2:OnSwing");
            a.AddClip("TriggerCast", 0.8f, "0.3:OnCastEffect 0.7:OnCastComplete");
            a.AddClip("TriggerThrowMain", 0.5f, "0.4:OnThrowMainComplete");
            a.AddClip("TriggerThrowOff", 0.5f, "0.4:OnThrowOffComplete");
        }
        if (g.tag != "Map") return g;
        var spawner = g.GetComponent("EffectSpawner");
        foreach (var e in "PlayerSpawnPos -10 1,PlayStartPos -5 0,EnemyTrigger1 20 0,EnemyTrigger2 50 0,BossTrigger 80 0,EndPos 100 0,LeftWall -20 0,RightWall 110 0,LeftSpawnPos -8 0,RightSpawnPos 8 0,Ground 40 -0.5".Split(','))
        {
            var w = e.Split(' ');
            var k = g.transform.Find(w[0])?.gameObject ?? Make(w[0], g.transform, "");
            k.transform.localPosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
            if (w[0].EndsWith("Wall") || w[0] == "Ground") { k.layer = w[0] == "Ground" ? ground : wall; k.tag = w[0] == "Ground" ? "Ground" : "Wall"; k.AddComponent<BoxCollider2D>().size = w[0] == "Ground" ? new Vector2(400, 1) : new Vector2(1, 20); }
            if (!w[0].StartsWith("PlayStart") && !w[0].Contains("Trigger")) continue;
            if (w[0] != "PlayStartPos") k.tag = w[0].TrimEnd('1', '2');
            k.AddComponent<BoxCollider2D>().size = new Vector2(1, 20);
            k.GetComponent<BoxCollider2D>().isTrigger = true;
            Set(Add(k, Class("TriggerRelay")), "Handler", spawner);
        }
        return g;
    }

    // The distinct values of a column of a Scripts table (header row, then base64 CSV rows).
    static IEnumerable<string> Column(string[] tc)
    {
        var lines = (Resources.Load<TextAsset>("Scripts/" + tc[0])?.text ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        int i = lines.Count == 0 ? -1 : Array.IndexOf(lines[0].Split(','), tc[1]);
        var r = new List<string>();
        foreach (var l in lines.Skip(1))
        {
            try { var f = Encoding.UTF8.GetString(Convert.FromBase64String(l)).Split(','); if (i >= 0 && i < f.Length && f[i].Length > 0) r.Add(f[i]); }
            catch (FormatException) { }
        }
        return r.Distinct();
    }

    static void Build(bool game)
    {
        var roots = new List<GameObject>();
        EngineLoop.Unwired.Add(typeof(Camera));
        try
        {
            if (game)
            {
                foreach (var n in new[] { "PlayGround", "DialogLayer", "DamageLayer" }) roots.Add(Make(n, null, ""));
                var cam = Make("PlayCamera", null, "Camera,BoxCollider2D,TargetFollower,CameraFollower", "MainCamera");
                Set(cam.GetComponent("TargetFollower"), "ViewCamera", cam.GetComponent<Camera>());
                cam.GetComponent<BoxCollider2D>().isTrigger = true;
                roots.Add(cam);
            }
            var sound = Make("SoundManager", null, "SoundManager,AudioSource");
            Make("Effect1", sound.transform, "AudioSource");
            Make("Effect2", sound.transform, "AudioSource");
            roots.Add(sound);
            var ui = Make("UI Root (2D)", null, "LobbyController");
            var lobby = ui.GetComponent("LobbyController");
            Set(lobby, "UiCamera", Make("Camera", ui.transform, "Camera,UICamera").GetComponent<Camera>());
            Set(lobby, "EffectCamera", Make("EffectCamera", ui.transform, "Camera").GetComponent<Camera>());
            Set(lobby, "PanelPrefabs", panels);
            roots.Add(ui);
            if (game) { roots.Add(Make("StageController", null, "StageController")); roots.Add(Make("ConnectionManager", null, "ConnectionManager")); }
        }
        finally { EngineLoop.Unwired.Remove(typeof(Camera)); }
        Report();
        foreach (var r in roots) r.SetActive(true);
    }

    // Runs frames for that much game time, giving the network threads a moment each frame.
    public static void Wait(float seconds)
    {
        var end = Time.time + seconds;
        while (Time.time < end && !EngineLoop.QuitRequested) { EngineLoop.Frame(); Thread.Sleep(1); }
    }

    // The active objects under the shown panels, in the order that show lists them.
    static List<GameObject> Shown()
    {
        var up = Class("UiPanel");
        return up == null ? new List<GameObject>() : Object.FindObjectsOfType(up).SelectMany(p => ((Component)p).GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Distinct().ToList();
    }

    // Calls the handler as NGUI's OnClick binding does (SendMessage) on the first active object under target that has it.
    // Target "Name#N" is the Nth active object of that name, counted as show lists them.
    public static string Tap(string target, string handler, string arg = null)
    {
        int at = target.LastIndexOf('#');
        var g = at > 0 && int.TryParse(target.Substring(at + 1), out var n) ? Shown().Where(x => x.name == target.Substring(0, at)).ElementAtOrDefault(n - 1) : GameObject.Find(target);
        if (g == null) return "no active object " + target;
        var m = g.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(b => Has(b.GetType(), handler));
        if (m == null) return "no " + handler + " under " + target;
        m.gameObject.SendMessage(handler, Button(m, handler, arg), SendMessageOptions.DontRequireReceiver);
        return "tapped " + m.GetType().Name + "." + handler + " on " + m.name;
    }

    // NGUI's button message hands a GameObject parameter the button itself: arg names that button on the panel.
    static object Button(MonoBehaviour m, string handler, string arg)
    {
        bool wants = false;
        for (var t = m.GetType(); arg != null && t != typeof(MonoBehaviour); t = t.BaseType)
            wants |= t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(x => x.Name == handler && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(GameObject));
        return !wants ? arg : m.transform.Find(arg)?.gameObject ?? Make(arg, m.transform, "");
    }

    static bool Has(Type t, string name)
    {
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(x => x.Name == name && x.GetParameters().Length <= 1)) return true;
        return false;
    }

    // The active panels and the text of their labels; a label inside a game object (one with a game's component) whose name
    // repeats on the panel is listed under that object's Name#N, the target that tap takes.
    public static void Show(TextWriter o)
    {
        var up = Class("UiPanel");
        if (up == null) return;
        var all = Shown();
        foreach (Component p in Object.FindObjectsOfType(up))
        {
            o.WriteLine(p.name + " (" + p.GetType().Name + ")");
            var names = p.GetComponentsInChildren<Transform>().Select(t => t.name).ToList();
            foreach (var l in p.GetComponentsInChildren<UILabel>())
            {
                if (string.IsNullOrEmpty(l.text)) continue;
                string row = "";
                for (var t = l.transform; t != null && t != p.transform; t = t.parent)
                    if (names.Count(x => x == t.name) > 1 && t.GetComponents<MonoBehaviour>().Any(b => b.GetType().Assembly == Game)) row = t.name + "#" + (all.Where(x => x.name == t.name).ToList().IndexOf(t.gameObject) + 1) + " ";
                o.WriteLine("  " + row + l.name + ": " + l.text.Replace("\n", " / "));
            }
        }
    }

    // Types text into the first input field under the panel, as a player types before tapping send.
    public static string Enter(string target, string text)
    {
        var input = GameObject.Find(target)?.GetComponentInChildren<UIInput>();
        if (input == null) return "no input under " + target;
        input.value = text;
        return "typed into " + input.name;
    }

    public static int Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_URL_REDIRECT"))) Environment.SetEnvironmentVariable("UNITY_URL_REDIRECT", Redirect);
        RegisterScenes();
        SceneManager.LoadScene("Logo");
        Wait(1);
        for (string line; !EngineLoop.QuitRequested && (line = Console.ReadLine()) != null;)
        {
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            if (w[0] == "tap" && w.Length > 2) Console.WriteLine(Tap(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null));
            else if (w[0] == "type" && w.Length > 2) Console.WriteLine(Enter(w[1], string.Join(" ", w.Skip(2))));
            else if (w[0] == "show") Show(Console.Out);
            else if (w[0] == "wait" && w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) { Wait(s); continue; }
            else if (w[0] == "quit") break;
            else Console.WriteLine("commands: tap <panel> <handler> [arg] | type <panel> <text> | show | wait <seconds> | quit");
            Wait(1);
        }
        Application.Quit();
        Console.Out.Flush();
        Environment.Exit(0);
        return 0;
    }
}
