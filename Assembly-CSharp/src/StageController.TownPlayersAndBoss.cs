/*
 * Keeps the stage's town-player list, networked raid units, projectiles and drops, and switches
 * between hunt, defense and legend runs. Town players arrive as a bare id list in
 * UpdateTownPlayers, which starts a named coroutine; each later per-player reply goes through
 * UpdateTownPlayerInfo, which either drops the record or spawns a character and asks the login
 * server for that player's state. Raid units follow the same pattern: SpawnNetPlayer creates a
 * placeholder and sends an info request, and SetNetPlayerInfo and KillNetPlayer find units in
 * activeUnits by net id. Each eS_Start*_start handler stops running in-game coroutines, bumps
 * RoundNumber, resets RunStats, sets currentMode and loads a map by name through CoLoadMap.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class StageController : MonoBehaviour
{
    /// <summary>
    /// Rebuilds townPlayers from scratch, so ids missing from the new message are dropped and
    /// nothing from an earlier list survives. Only ids are filled in here; names, levels and friend
    /// ids come later through UpdateTownPlayerInfo.
    /// </summary>
    public void UpdateTownPlayers(MessageDef.Recv_Msg_C_GetTownPlayers a)
    {
        this.townPlayers.Clear();
        PlayerRecord townPlayer = null;
        for (int i = 0; i < a.players.Count; i++)
        {
            townPlayer = new PlayerRecord();
            townPlayer.PlayerId = a.players[i];
            this.townPlayers.Add(townPlayer);
        }
        // An empty list starts no fetch. Stopping by the same string name before starting leaves a
        // single CoGetTownPlayerInfo running even when several lists arrive in a row.
        if (0 < this.townPlayers.Count)
        {
            base.StopCoroutine("CoGetTownPlayerInfo");
            base.StartCoroutine("CoGetTownPlayerInfo");
        }
    }

    /// <summary>
    /// Holds the current state name; IsPause compares it as a string, and the FSM handlers below
    /// move it by name.
    /// </summary>
    private StateMachine2 stateMachine = new StateMachine2();
    private EventKind currentMode = EventKind.Hunt;
    private ProtectedInt huntLevelHolder = new ProtectedInt(1);
    private ProtectedInt itemCooldowns = new ProtectedInt(1);
    private ProtectedInt bossLevelHolder = new ProtectedInt(1);
    private Difficulty legendVariant = Difficulty.None;
    private ProtectedInt bossSpawnSettings = new ProtectedInt(21);
    private ProtectedInt progressData = new ProtectedInt(0);
    private ModeData modeData = new ModeData();
    /// <summary>
    /// Ten groups of three grade indices, rebuilt by SetBossEnemyGroup each time it runs.
    /// </summary>
    private List<int[]> enemyGroups = new List<int[]>();
    private List<int> dropCandidates = new List<int>();
    private ProtectedInt playerCounter = new ProtectedInt(0);
    private EventKind defaultDefenseMode = EventKind.Defense;
    /// <summary>
    /// Records keyed by PlayerId; UpdateTownPlayers replaces them, and UpdateTownPlayerInfo fills
    /// them in or removes them.
    /// </summary>
    private List<PlayerRecord> townPlayers = new List<PlayerRecord>();
    [HideInInspector]
    public Session RunStats = new Session();
    [HideInInspector]
    public List<PlayerCharacter> characters = new List<PlayerCharacter>();
    [HideInInspector]
    public List<PlayerCharacter> activeUnits = new List<PlayerCharacter>();
    [HideInInspector]
    public List<PlayerCharacter> bossList = new List<PlayerCharacter>();
    [HideInInspector]
    public List<SkillProjectile> Projectiles = new List<SkillProjectile>();
    [HideInInspector]
    public List<TagPrefabDestroyer> Pickups = new List<TagPrefabDestroyer>();
    [HideInInspector]
    public List<MonsterData> enemySpawnList = new List<MonsterData>();
    [HideInInspector]
    public List<MonsterData> bossSpawnList = new List<MonsterData>();
    [HideInInspector]
    public List<long> networkIds = new List<long>();
    private MessageDef.Send_Msg_C_Raid_SpawnObject spawnMessage = new MessageDef.Send_Msg_C_Raid_SpawnObject();

    /// <summary>
    /// Counts readyTimer down by frame time and moves to eS_Result once it reaches zero or below,
    /// so the result screen appears up to one frame late rather than early.
    /// </summary>
    private void FSM_eS_End_run()
    {
        this.readyTimer -= Time.deltaTime;
        if (this.readyTimer <= 0f)
        {
            this.stateMachine.ChangeState("eS_Result");
        }
    }

    /// <summary>
    /// Applies a raid player-info reply to the first unit with the same net id; a reply for an id
    /// not in activeUnits changes nothing. The equipped item ids are replaced wholesale, not
    /// merged, before the equipment and stat updates run.
    /// </summary>
    public void SetNetPlayerInfo(MessageDef.Recv_Msg_C_Raid_GetPlayerInfo a)
    {
        for (int i = 0; i < this.activeUnits.Count; i++)
        {
            if (this.activeUnits[i].Stats.NetId == a.net_id)
            {
                this.activeUnits[i].Stats.Nickname = a.nickname;
                this.activeUnits[i].Stats.Level = a.level;
                this.activeUnits[i].Stats.ItemIds.Clear();
                this.activeUnits[i].Stats.ItemIds.AddRange(a.items);
                this.activeUnits[i].UpdateHPLable();
                this.activeUnits[i].NetUpdateEquipedItems();
                this.activeUnits[i].NetSetStats(a);
                break;
            }
        }
    }

    public bool IsPause()
    {
        return this.stateMachine.CurrentState == "eS_Pause";
    }

    public void RemoveProjectile(SkillProjectile a)
    {
        this.Projectiles.Remove(a);
    }

    /// <summary>
    /// Hunt run setup. Setting Screen.sleepTimeout to -1 keeps the device screen from dimming
    /// during play.
    /// </summary>
    private void eS_StartHunt_start()
    {
        this.StopInGameCoroutine();
        this.RoundNumber++;
        Screen.sleepTimeout = -1;
        this.currentMode = EventKind.Hunt;
        this.RunStats.Reset();
        this.RunStats.Shield = 10;
        this.RunStats.Priority = 3;
        this.RunStats.Penalty = 3;
        this.RunStats.Reach = (int)ItemInventory.Instance.Stats[187];
        this.modeHandler = null;
        // Hunt levels above 100 always load Hunt101. At 100 or below, Random.Range(1, 3) yields 1
        // or 2, so the map is Hunt1 or Hunt2.
        if (100 < GameContext.ClientHandler.HuntLevel)
        {
            base.StartCoroutine("CoLoadMap", "Hunt101");
        }
        else
        {
            base.StartCoroutine("CoLoadMap", "Hunt" + Random.Range(1, 3));
        }
    }

    public bool IsDefenseMode()
    {
        return this.IsMode(EventKind.Defense);
    }

    /// <summary>
    /// Random.Range(0, 100) gives 0..99, so a shard drops on a roll of 0 (1 in 100); every other
    /// roll drops a RiceCakeSoup pickup with a count of 1000.
    /// </summary>
    public bool DropEventItemGold(Vector3 a)
    {
        int num = Random.Range(0, 100);
        if (num == 0)
        {
            return this.DropShard(a, false);
        }
        return this.DropEventItem("RiceCakeSoup", 1000, a);
    }

    /// <summary>
    /// Kills only the first unit whose NetId matches; an unknown id is ignored.
    /// </summary>
    public void KillNetPlayer(long a)
    {
        for (int i = 0; i < this.activeUnits.Count; i++)
        {
            if (this.activeUnits[i].Stats.NetId == a)
            {
                this.activeUnits[i].Kill();
                break;
            }
        }
    }

    /// <summary>
    /// Picks four grade indices from BossSpawnLimit % 5, spaced five apart. Example: BossSpawnLimit
    /// 7 gives remainder 2, so the grades are 2, 7, 12 and 17; a remainder of 0 (or a negative one)
    /// falls to the default of 5, 10, 15 and 20.
    /// </summary>
    private void SetBossEnemyGroup()
    {
        int num = 16;
        int num2 = 16;
        int num3 = 16;
        int num4 = 16;
        switch (this.BossSpawnLimit % 5)
        {
        case 1:
            num = 1;
            num2 = 6;
            num3 = 11;
            num4 = 16;
            break;
        case 2:
            num = 2;
            num2 = 7;
            num3 = 12;
            num4 = 17;
            break;
        case 3:
            num = 3;
            num2 = 8;
            num3 = 13;
            num4 = 18;
            break;
        case 4:
            num = 4;
            num2 = 9;
            num3 = 14;
            num4 = 19;
            break;
        default:
            num = 5;
            num2 = 10;
            num3 = 15;
            num4 = 20;
            break;
        }
        // Each group lists three grade indices; the first six use only the three lower grades, and
        // the last four each include the fourth grade.
        this.enemyGroups.Clear();
        int[] item = new int[]
        {
            num,
            num2,
            num2
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num,
            num3,
            num3
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num,
            num2,
            num3
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num2,
            num2,
            num2
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num3,
            num3,
            num3
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num2,
            num2,
            num3
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num,
            num4,
            num4
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num2,
            num2,
            num4
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num3,
            num3,
            num4
        };
        this.enemyGroups.Add(item);
        item = new int[]
        {
            num4,
            num4,
            num4
        };
        this.enemyGroups.Add(item);
        // The spawn pool is drawn only from the three lower grades; the fourth grade appears in
        // enemyGroups but adds no entries here.
        this.enemySpawnList.Clear();
        this.enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num]);
        this.enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num2]);
        this.enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num3]);
        // Walks backward so that RemoveAt does not shift an unvisited entry into the index just
        // checked. Entries whose Count is greater than BossSpawnLimit are removed, and entries
        // equal to it stay.
        for (int i = this.enemySpawnList.Count - 1; 0 <= i; i--)
        {
            if (this.BossSpawnLimit < this.enemySpawnList[i].Count)
            {
                this.enemySpawnList.RemoveAt(i);
            }
        }
    }

    public bool IsInitialized
    {
        get
        {
            return this.isReady;
        }
    }

    /// <summary>
    /// The id argument is ignored; any call ends the application.
    /// </summary>
    private void OnQuitUnknownID(int a)
    {
        Application.Quit();
    }

    public void AddProjectile(SkillProjectile a)
    {
        this.Projectiles.Add(a);
    }

    /// <summary>
    /// Spawns the unit at the player spawn point under a placeholder name and level 1, then asks
    /// the chat network for the real details. Those details come back as
    /// Recv_Msg_C_Raid_GetPlayerInfo, the message SetNetPlayerInfo applies by net id.
    /// </summary>
    public void SpawnNetPlayer(long a)
    {
        GameObject gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/NetPlayer", GameContext.MainCanvasObject);
        gameObject.transform.position = this.playerView.PlayerSpawnPoint.position;
        gameObject.GetComponent<PlayerCharacter>().InitNetPlayer(a, "Unknown HERO", 1);
        MessageDef.Send_Msg_C_Raid_GetPlayerInfo send_Msg_C_Raid_GetPlayerInfo = new MessageDef.Send_Msg_C_Raid_GetPlayerInfo();
        send_Msg_C_Raid_GetPlayerInfo.net_id = a;
        GameContext.ChatNetwork.Send(send_Msg_C_Raid_GetPlayerInfo);
    }

    /// <summary>
    /// Chooses the top of the count range with one roll of 0..99: under 5 (5%) gives 5000, 5..19
    /// (15%) gives 3500, 20..49 (30%) gives 2000, and the other 50% keep 1000.
    /// </summary>
    public bool DropEventItem(Vector3 a)
    {
        int num = Random.Range(0, 100);
        int num2 = 500;
        int num3 = 1000;
        if (num < 5)
        {
            num3 = 5000;
        }
        else if (num < 20)
        {
            num3 = 3500;
        }
        else if (num < 50)
        {
            num3 = 2000;
        }
        // Random.Range's int upper bound is exclusive, so adding 1 gives a count from 501 up to
        // the chosen cap. Example: cap 2000 yields 501..2000.
        num = Random.Range(num2, num3) + 1;
        GameObject gameObject = null;
        // The prefab depends only on whether the language option equals 23; the count and position
        // logic is the same for both.
        if (GameContext.Options.Language == 23)
        {
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/EventItem", GameContext.MainCanvasObject);
        }
        else
        {
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/EventItem_3", GameContext.MainCanvasObject);
        }
        gameObject.transform.localPosition = a;
        gameObject.GetComponent<ItemPickup>().Play();
        gameObject.GetComponent<ItemPickup>().SetCnt(num);
        // Every call lowers RunStats.Priority by one and returns true.
        this.RunStats.Priority--;
        return true;
    }

    public bool IsBusy
    {
        get
        {
            return this.isBusy;
        }
    }

    /// <summary>
    /// Does nothing in the lobby. Otherwise the drop position is passed to CoSpawnEnemyAtBossTime,
    /// which is started by name and so can be stopped by name.
    /// </summary>
    public void OnBossMode(Vector3 a)
    {
        if (this.IsLobbyMode())
        {
            return;
        }
        base.StartCoroutine("CoSpawnEnemyAtBossTime", a);
    }

    private void FSM_eS_Restart_run()
    {
    }

    private void FSM_eS_Restart_start()
    {
    }

    /// <summary>
    /// Maps the item's category to a pickup prefab. A category with no case returns false before
    /// anything is spawned, so callers can tell that no object was created. Example: category 20
    /// spawns Items/Prefabs/Shield.
    /// </summary>
    public bool DropItemObj(int a, int b, Vector3 c, bool e)
    {
        GameObject gameObject = null;
        switch (GameDataTables.Instance.GetItemIndexToCategory(a))
        {
        case 1:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Staff", GameContext.MainCanvasObject);
            break;
        case 2:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Sword", GameContext.MainCanvasObject);
            break;
        case 3:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Bow", GameContext.MainCanvasObject);
            break;
        case 20:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Shield", GameContext.MainCanvasObject);
            break;
        case 21:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Book", GameContext.MainCanvasObject);
            break;
        case 22:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Guarder", GameContext.MainCanvasObject);
            break;
        case 23:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Quiver", GameContext.MainCanvasObject);
            break;
        case 30:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Helm", GameContext.MainCanvasObject);
            break;
        case 40:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Armor", GameContext.MainCanvasObject);
            break;
        case 45:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Belt", GameContext.MainCanvasObject);
            break;
        case 50:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Glove", GameContext.MainCanvasObject);
            break;
        case 60:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Boots", GameContext.MainCanvasObject);
            break;
        case 70:
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Necklace", GameContext.MainCanvasObject);
            break;
        default:
            return false;
        }
        // Position is set first, then SetWeapon hands the pickup the item index, the second value
        // and the flag, and only then does Play start it.
        gameObject.transform.localPosition = c;
        gameObject.GetComponent<ItemPickup>().SetWeapon(a, b, e);
        gameObject.GetComponent<ItemPickup>().Play();
        return true;
    }

    /// <summary>
    /// Sends type-tagged report messages on the login network before the state change. A type 14
    /// report carries the auto-play round limit, round and stage when the limit is above 70. A type
    /// 13 report goes out for each of equip slots 7, 8 and 9 that holds an item with Grade2 above
    /// 10.
    /// </summary>
    private void OnStartHuntMode()
    {
        if (70 < AutoPlayManager.Instance.roundLimit)
        {
            MessageDef.Send_Msg_C_Hack send_Msg_C_Hack = new MessageDef.Send_Msg_C_Hack();
            send_Msg_C_Hack.type = 14;
            send_Msg_C_Hack.value = AutoPlayManager.Instance.roundLimit;
            send_Msg_C_Hack.param1 = (float)AutoPlayManager.Instance.round;
            send_Msg_C_Hack.param2 = (float)AutoPlayManager.Instance.stage;
            GameContext.LoginNetwork.Send(send_Msg_C_Hack);
        }
        ItemInventory.Item item = null;
        if (null != (item = ItemInventory.Instance.EquipSlotItems[7]) && 10 < item.Grade2)
        {
            MessageDef.Send_Msg_C_Hack send_Msg_C_Hack2 = new MessageDef.Send_Msg_C_Hack();
            send_Msg_C_Hack2.type = 13;
            send_Msg_C_Hack2.value = item.Index;
            send_Msg_C_Hack2.param1 = (float)item.Grade2;
            GameContext.LoginNetwork.Send(send_Msg_C_Hack2);
        }
        if (null != (item = ItemInventory.Instance.EquipSlotItems[8]) && 10 < item.Grade2)
        {
            MessageDef.Send_Msg_C_Hack send_Msg_C_Hack3 = new MessageDef.Send_Msg_C_Hack();
            send_Msg_C_Hack3.type = 13;
            send_Msg_C_Hack3.value = item.Index;
            send_Msg_C_Hack3.param1 = (float)item.Grade2;
            GameContext.LoginNetwork.Send(send_Msg_C_Hack3);
        }
        if (null != (item = ItemInventory.Instance.EquipSlotItems[9]) && 10 < item.Grade2)
        {
            MessageDef.Send_Msg_C_Hack send_Msg_C_Hack4 = new MessageDef.Send_Msg_C_Hack();
            send_Msg_C_Hack4.type = 13;
            send_Msg_C_Hack4.value = item.Index;
            send_Msg_C_Hack4.param1 = (float)item.Grade2;
            GameContext.LoginNetwork.Send(send_Msg_C_Hack4);
        }
        // The hunt state is entered whether or not any report was sent.
        this.stateMachine.ChangeState("eS_StartHunt");
    }

    /// <summary>
    /// Count is Random.Range(0, num2) + 1. Hunt and ice dungeon use num2 = 2, so 1 or 2 gems drop.
    /// Boss mode uses five percent of BossSpawnLimit, truncated: a limit of 100 gives 5 and so 1..5
    /// gems; a limit under 20 gives 0, and Random.Range(0, 0) returns 0, so 1 gem. Every other mode
    /// also drops 1 gem.
    /// </summary>
    public bool DropGem(Vector3 a, bool b = false)
    {
        int num = 0;
        int num2 = 0;
        if (this.IsHuntMode() || this.IsIceDungeon())
        {
            num2 = 2;
        }
        else if (this.IsBossMode())
        {
            num2 = (int)((float)this.BossSpawnLimit * 0.05f);
        }
        GameObject gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Gem", GameContext.MainCanvasObject);
        gameObject.transform.localPosition = a;
        gameObject.GetComponent<ItemPickup>().SetCnt(Random.Range(num, num2) + 1);
        gameObject.GetComponent<ItemPickup>().Play();
        // The bonus gem needs b set, a hero present, Stats2[77] between 4 and 6 inclusive, and a
        // roll under 36 out of 0..99 (36%). Each bonus adds one to the client handler's
        // RunStats.Cost.
        if (null != this.Hero && b && 4f <= this.Hero.Stats2[77] && this.Hero.Stats2[77] <= 6f && Random.Range(0, 100) < 36)
        {
            gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Gem", GameContext.MainCanvasObject);
            gameObject.transform.localPosition = a;
            gameObject.GetComponent<ItemPickup>().SetCnt(1);
            gameObject.GetComponent<ItemPickup>().Play();
            GameContext.ClientHandler.RunStats.Cost++;
        }
        return true;
    }

    /// <summary>
    /// Loads the prefab by name under Items/Prefabs and gives it a fixed count; the other drop
    /// helpers build on this pattern.
    /// </summary>
    public bool DropEventItem(string a, int b, Vector3 c)
    {
        GameObject gameObject = null;
        gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/" + a, GameContext.MainCanvasObject);
        gameObject.transform.localPosition = c;
        gameObject.GetComponent<ItemPickup>().Play();
        gameObject.GetComponent<ItemPickup>().SetCnt(b);
        return true;
    }

    /// <summary>
    /// Defense run setup. The map follows from defaultDefenseMode: if it is Halloween, the
    /// Halloween map loads; otherwise the Defense map loads. Unlike hunt and legend runs, a mode
    /// handler is set here.
    /// </summary>
    private void eS_StartDefense_start()
    {
        this.StopInGameCoroutine();
        this.RoundNumber++;
        this.modeHandler = RankDungeonMode2.Instance;
        Screen.sleepTimeout = -1;
        this.currentMode = this.defaultDefenseMode;
        this.RunStats.Reset();
        BuffManager.DropRate.RandomBuff.Reset();
        this.RunStats.Shield = 5;
        this.RunStats.Power = 1;
        this.RunStats.Armor = 40;
        if (this.currentMode == EventKind.Halloween)
        {
            base.StartCoroutine("CoLoadMap", "Halloween");
        }
        else
        {
            base.StartCoroutine("CoLoadMap", "Defense");
        }
    }

    /// <summary>
    /// Defense runs ignore boss deaths. Training grounds hand the event to modeHandler, which must
    /// therefore be set before that mode's boss can die.
    /// </summary>
    private void OnNotifyBossDie()
    {
        if (this.IsLegendMode())
        {
            this.isBossDefeated = true;
            // Legend stages run 1 to 10. A kill below stage 10 advances the stage and raises
            // LegendLevel by 1, or by 5 in the secret room. A kill at stage 10 marks the clear
            // instead. Example: stage 9 goes to 10, and the next kill sets isLegendClear.
            if (this.LegendStage < 10)
            {
                this.LegendStage++;
                if (this.IsSecretRoom())
                {
                    this.LegendLevel += 5;
                }
                else
                {
                    this.LegendLevel++;
                }
            }
            else
            {
                this.isLegendClear = true;
            }
        }
        else if (!this.IsDefenseMode())
        {
            if (this.IsTrainingGround())
            {
                this.modeHandler.OnNotifyBossDie(this);
            }
            else
            {
                this.isBossDefeated = true;
                // IsActive is set only while RunStats is not locked; a locked run keeps its
                // current value.
                if (!GameContext.ClientHandler.RunStats.IsLocked)
                {
                    GameContext.ClientHandler.RunStats.IsActive = true;
                }
            }
        }
    }

    public bool IsRankDungeon()
    {
        return this.IsMode(EventKind.RankDungeon);
    }

    public EventKind CurrentMode
    {
        get
        {
            return this.currentMode;
        }
    }

    /// <summary>
    /// Walks backward so that RemoveAt leaves the indices still to be visited in place.
    /// </summary>
    public void UpdateTownPlayerInfo(MessageDef.Recv_Msg_C_GetOtherPlayerInfo a)
    {
        for (int i = this.townPlayers.Count - 1; 0 <= i; i--)
        {
            if (a.id == this.townPlayers[i].PlayerId)
            {
                // A record is dropped only when the reply's name matches this device's own player
                // name and is not one of the two placeholder names. After a removal the loop keeps
                // going; after a spawn it stops.
                if (a.nickname.CompareTo("Unknown HERO") != 0 && a.nickname.CompareTo("Unknown Hero") != 0 && a.nickname.CompareTo(GameContext.Options.PlayerName) == 0)
                {
                    this.townPlayers.RemoveAt(i);
                }
                else
                {
                    this.townPlayers[i].Nickname = a.nickname;
                    this.townPlayers[i].Level = a.level;
                    this.townPlayers[i].FriendIds.Clear();
                    this.townPlayers[i].FriendIds.AddRange(a.items);
                    // The town character is placed at the player spawn point and then shifted by a
                    // random amount from -8 to 8 along local x, so that several players do not
                    // stack on one spot.
                    GameObject gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/Human_Male_Default", GameContext.MainCanvasObject);
                    gameObject.transform.position = this.playerView.PlayerSpawnPoint.position;
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + Random.Range(-8f, 8f), gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                    gameObject.GetComponent<PlayerCharacter>().InitPlayer(this.townPlayers[i].PlayerId, a.nickname, a.level, a.items);
                    // Asks the login network for this player's state once the character exists; a
                    // spawn also ends the search.
                    MessageDef.Send_Msg_C_GetOtherPlayerState send_Msg_C_GetOtherPlayerState = new MessageDef.Send_Msg_C_GetOtherPlayerState();
                    send_Msg_C_GetOtherPlayerState.id = this.townPlayers[i].PlayerId;
                    GameContext.LoginNetwork.Send(send_Msg_C_GetOtherPlayerState);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears the run flags, the unit, boss and pickup lists, and the global connection state and
    /// reconnect count. Unity also calls a MonoBehaviour method named Reset in the editor when the
    /// component is added or reset.
    /// </summary>
    private void Reset()
    {
        this.isBusy = false;
        this.bossSpawned = false;
        this.isBossDefeated = false;
        this.isReady = false;
        this.bossTriggerCount = 0;
        this.isExiting = false;
        this.isLegendClear = false;
        GameContext.IsConnected = false;
        GameContext.ReconnectCount = 0;
        this.hasReportedTimeScale = false;
        this.characters.Clear();
        this.activeUnits.Clear();
        this.bossList.Clear();
        this.Pickups.Clear();
    }

    /// <summary>
    /// Legend run setup. The run always starts at stage 1, with a start level looked up from the
    /// table by legendVariant, and with no mode handler.
    /// </summary>
    private void eS_StartLegend_start()
    {
        this.StopInGameCoroutine();
        this.RoundNumber++;
        Screen.sleepTimeout = -1;
        this.currentMode = EventKind.Legend;
        this.RunStats.Reset();
        BuffManager.DropRate.RandomBuff.Reset();
        this.LegendStage = 1;
        this.LegendLevel = GameDataTables.Instance.GetStartLegendLevel(this.legendVariant);
        this.modeHandler = null;
        // The secret room loads its own map, and in OnNotifyBossDie it raises the level by 5 per
        // stage instead of 1.
        if (this.IsSecretRoom())
        {
            base.StartCoroutine("CoLoadMap", "LegendSecret");
        }
        else
        {
            base.StartCoroutine("CoLoadMap", "Legend");
        }
    }
}
