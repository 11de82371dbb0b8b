/*
 * Maps a large set of alternative member names onto a handful of StageController values: three
 * character lists, the hero, the run's Session, the per-mode level numbers and the mode checks.
 * Almost every property is a getter that reads its backing value on each call, so an alias never
 * goes stale, but most can't be assigned through. A few members hold state of their own (IsHost,
 * the counters, ChestItemIds, Coupons, RaidInfo, MenuState). Three nested classes wrap raid
 * progress, the player's level and the rank-dungeon condition, and some methods act instead of
 * reading, forwarding to Unity or to the network.
 */
using System.Collections.Generic;
using UnityEngine;

// Members of StageController that callers reach under other names; each stands for one stored value.
public partial class StageController
{
	// Characters: all (characters), player side (activeUnits, tag "Player") and enemies (bossList).
	public List<PlayerCharacter> ItemList { get { return activeUnits; } }
	/// <summary>
	/// Every one of these names returns the same activeUnits instance, so an Add or Remove through
	/// one is seen through all the others.
	/// </summary>
	public List<PlayerCharacter> Allies { get { return activeUnits; } }
	public List<PlayerCharacter> Players { get { return activeUnits; } }
	public List<PlayerCharacter> players { get { return activeUnits; } }
	public List<PlayerCharacter> NetPlayers { get { return activeUnits; } }
	public List<PlayerCharacter> boats { get { return activeUnits; } }
	/// <summary>
	/// bossList backs eight names here, plus ActiveEnemyCount, attackMonCount and BossInfo, all of
	/// which read it live.
	/// </summary>
	public List<PlayerCharacter> EnemyList { get { return bossList; } }
	public List<PlayerCharacter> Enemies { get { return bossList; } }
	public List<PlayerCharacter> Monsters { get { return bossList; } }
	public List<PlayerCharacter> MonsterList { get { return bossList; } }
	public List<PlayerCharacter> ActivePuppets { get { return bossList; } }
	public List<PlayerCharacter> TargetList { get { return bossList; } }
	public List<PlayerCharacter> characters_ { get { return bossList; } }
	public List<PlayerCharacter> trainingAgents { get { return bossList; } }
	public List<PlayerCharacter> UnitList { get { return characters; } }
	public List<PlayerCharacter> Units { get { return characters; } }
	public List<PlayerCharacter> SpawnPoints { get { return characters; } }
	public List<TagPrefabDestroyer> ObstacleList { get { return Pickups; } }
	public int ActiveEnemyCount { get { return bossList.Count; } }
	public int attackMonCount { get { return bossList.Count; } }

	/// <summary>
	/// All five names return Hero and give null when there is no hero; isExistHero is that null
	/// check.
	/// </summary>
	public PlayerCharacter MyCharacter { get { return Hero; } }
	public PlayerCharacter LocalPlayer { get { return Hero; } }
	public PlayerCharacter heroPlayer { get { return Hero; } }
	public PlayerCharacter Player { get { return Hero; } }
	public PlayerCharacter GameProperty { get { return Hero; } }
	public bool isExistHero { get { return Hero != null; } }

	/// <summary>
	/// RunStats stands behind Session, battleResult, GameResult, Spawner and gameItemService.
	/// </summary>
	public Session Session { get { return RunStats; } }
	public Session battleResult { get { return RunStats; } }
	public Session GameResult { get { return RunStats; } }

	/// <summary>
	/// HuntLevel backs these five names and GetMapIndex.
	/// </summary>
	public int huntingChallengeLev { get { return HuntLevel; } }
	public int huntStageId { get { return HuntLevel; } }
	public int huntStep { get { return HuntLevel; } }
	public int HuntStage { get { return HuntLevel; } }
	public int DungeonLevel { get { return HuntLevel; } }
	/// <summary>
	/// Comes from the global GameContext.Options, not from this controller, so it follows those
	/// options rather than the current stage.
	/// </summary>
	public int huntMaxStepInVillage { get { return GameContext.Options.ChestCount; } }
	/// <summary>
	/// IceDungeonLevel backs these four names plus GetIceDungeonBonus and GetIceDungeonCode.
	/// </summary>
	public int iceDungeonStep { get { return IceDungeonLevel; } }
	public int IceDungeonStage { get { return IceDungeonLevel; } }
	public int IceDungeonMonsterSize { get { return IceDungeonLevel; } }
	public int selectedGoldDungeonLevel { get { return IceDungeonLevel; } }
	/// <summary>
	/// BossSpawnLimit backs these three names plus GetBossStage and GetMapType.
	/// </summary>
	public int BossLevel { get { return BossSpawnLimit; } }
	public int BossStage { get { return BossSpawnLimit; } }
	public int selectedBossDungeonLevel { get { return BossSpawnLimit; } }
	public int SecretRoomFloor { get { return LegendStage; } }
	public int RaidLevel { get { return RoundNumber; } }
	// Characters carry the round they were spawned in (PlayerCharacter.ExpGauge).
	public int SkullRate { get { return RoundNumber; } }
	public int ExpGauge { get { return RoundNumber; } }

	public bool IsHost;
	public bool _is_raid_auto { get { return IsHost; } }
	public bool UseRealTimeNetwork { get { return IsRaidMode(); } }
	// Read by SkillProjectile.Clash: in town no swing hurts anyone (only a projectile aimed at its own target does).
	public bool NoFriendlyDamage { get { return IsLobbyMode(); } }
	/// <summary>
	/// True only when raid mode is on and the raid has started; IsRaidStarted checks the flag
	/// alone, in any mode.
	/// </summary>
	public bool IsRaidActive { get { return IsRaidMode() && RaidInfo.HasStarted; } }
	public bool IsRaidStarted { get { return RaidInfo.HasStarted; } }
	public bool bossStarted { get { return BossSpawned; } }
	public bool IsBossSpawned { get { return BossSpawned; } }
	public bool boss_mode_ready_on { get { return BossSpawned; } }
	public bool IsPaused { get { return IsPause(); } }
	// Read by the auto hero (PlayerAI idle): it walks on while neither a wave (isReady, set by the spawner until the
	// wave is cleared) nor a boss is up; otherwise it stops and searches for a target.
	public bool IsTutorialMode { get { return isReady; } }
	/// <summary>
	/// The same BossSpawned flag as bossStarted, IsBossSpawned and boss_mode_ready_on.
	/// </summary>
	public bool mission_with_objective { get { return BossSpawned; } }
	public bool isEnableDefenseMode { get { return IsDefenseMode(); } }

	/// <summary>
	/// Plain int fields with no logic here; each starts at zero.
	/// </summary>
	public int MonsterCount, EliteCount, BossCount, PlayerSpawnCount, HuntCount, PuppetCount, IceStack, MonsterSize, Stage;
	/// <summary>
	/// Created with the controller so adding never hits null; ReceivedItemKeys hands out this same
	/// list.
	/// </summary>
	public List<long> ChestItemIds = new List<long>();
	public List<long> ReceivedItemKeys { get { return ChestItemIds; } }
	public List<int> Coupons = new List<int>();
	public Canvas MainCanvas { get { return BottomCanvas; } }
	public Canvas DialogCanvas { get { return TopCanvas; } }
	public Session Spawner { get { return RunStats; } }
	/// <summary>
	/// Returns bossList[0], or null on an empty list, so with three bosses only the first is
	/// reported and callers must handle null.
	/// </summary>
	public PlayerCharacter BossInfo { get { return 0 < bossList.Count ? bossList[0] : null; } }
	/// <summary>
	/// Created once per controller; IsRaidActive and IsRaidStarted read its HasStarted flag.
	/// </summary>
	public RaidState RaidInfo = new RaidState();
	public ModeData RankCondition { get { return modeData; } }
	public ModeData UserData { get { return modeData; } }
	public ModeData rankStepInfo { get { return modeData; } }
	public ModeData curRankDungeonTable { get { return modeData; } }
	public Session gameItemService { get { return RunStats; } }
	public int ply_Lv { get { return GameContext.Options.RewardStage; } }
	/// <summary>
	/// Builds a fresh PlayerLevelInfo on every read, so two reads give different objects that still
	/// share the owner's RunStats and the global options.
	/// </summary>
	public PlayerLevelInfo deckinfo { get { return new PlayerLevelInfo { Owner = this }; } }
	public PlayerLevelInfo playerInfoMgr { get { return deckinfo; } }
	public ModeData RankDungeonState { get { return modeData; } }
	public MenuStateData MenuState = new MenuStateData();

	public bool IsBossModeGame() { return IsBossMode(); }
	public bool IsChallengeMode() { return IsIceDungeon(); }
	public bool IsInfiniteMode() { return IsDefenseMode(); }
	public bool IsTowersMode() { return IsRankDungeon(); }
	public bool IsNightmareMode() { return IsSecretRoom(); }
	public bool IsBossCoop() { return IsRaidMode(); }
	/// <summary>
	/// Stage skip is on in hunt mode and the ice dungeon only.
	/// </summary>
	public bool IsStageSkipEnabled() { return IsHuntMode() || IsIceDungeon(); }
	/// <summary>
	/// Allowed only while IsPlaying returns false.
	/// </summary>
	public bool CanShutdown() { return !IsPlaying(); }
	public int GetIceDungeonBonus() { return IceDungeonLevel; }
	public void ClearPadKey() { GameContext.TouchPosition = Vector3.zero; }
	/// <summary>
	/// Unity's Destroy defers removal to the end of the current frame, so the object is still
	/// reachable later in this frame.
	/// </summary>
	public void DestroyGameObject(GameObject go) { Destroy(go); }
	public int GetIceDungeonCode() { return IceDungeonLevel; }
	public bool IsPartyBossMode() { return IsBossMode(); }
	public int GetBossStage() { return BossSpawnLimit; }
	public int GetMapType() { return BossSpawnLimit; }
	public int GetMapIndex() { return HuntLevel; }
	/// <summary>
	/// One past the stored round: RoundNumber 3 gives 4.
	/// </summary>
	public int GetStartRound() { return RoundNumber + 1; }
	/// <summary>
	/// Only stores level into LegendLevel; nothing is sent here.
	/// </summary>
	public void SendDefenseComplete(int level) { LegendLevel = level; }
	/// <summary>
	/// Forwards all four arguments to SendHackWithParams in the same order.
	/// </summary>
	public void SendMomo(int type, int value, float param1, float param2) { SendHackWithParams(type, value, param1, param2); }
	/// <summary>
	/// Builds the enter-zone message with a fixed zone_id and sends it on the chat connection.
	/// </summary>
	public void SendBreakoutContinue() { GameContext.ChatNetwork.Send(new MessageDef.Send_Msg_C_Raid_EnterZone { zone_id = 1 }); }

	// The player's level (Options.RewardStage) and the exp this run has earned (RunStats.Level).
	public class PlayerLevelInfo
	{
		/// <summary>
		/// Set by deckinfo to the controller that created it; currentExp dereferences it.
		/// </summary>
		public StageController Owner;
		public int lv { get { return GameContext.Options.RewardStage; } }
		public int level { get { return lv; } }
		/// <summary>
		/// Reads and writes RunStats.Level on the owner, so setting it changes the run's stored
		/// value directly.
		/// </summary>
		public long currentExp { get { return Owner.RunStats.Level; } set { Owner.RunStats.Level = value; } }
	}

	// State of a co-op raid (RaidEventListener, Raid_* messages).
	public class RaidState
	{
		/// <summary>
		/// Flags start false and numbers zero; nothing in this class resets them.
		/// </summary>
		public bool HasStarted, HasFinish, Evaded;
		public float Timeout, Playtime, BossHp;
		public int TrainingScore;
		/// <summary>
		/// Clamped at zero: Timeout 120 and Playtime 130 give 0, not -10.
		/// </summary>
		public float GetRemainingTime() { return Mathf.Max(0f, Timeout - Playtime); }
		public float GetRemainingBossHp() { return BossHp; }
		public int GetTrainingScore() { return TrainingScore; }
		/// <summary>
		/// Linear in level: score 50 at level 3 gives 150; unchecked int multiplication wraps on
		/// overflow.
		/// </summary>
		public int GetTrainingScoreOfLevel(int level) { return TrainingScore * level; }
	}

	// The weekly rank dungeon condition (GetRankDungeonCondition reply) under the names its readers use.
	public partial class ModeData
	{
		/// <summary>
		/// Each property renames one ModeData field; where two names share a field, such as
		/// BossIndex and BossId, only one of them can set it.
		/// </summary>
		public int Seq { get { return Mode; } set { Mode = value; } }
		public int ConditionId { get { return mapIndex; } set { mapIndex = value; } }
		public int BossIndex { get { return Direction; } set { Direction = value; } }
		public int BossId { get { return Direction; } }
		public int BossAttackElem { get { return Active; } set { Active = value; } }
		public int ElementType { get { return Active; } }
		public int BossAttackElemImmune { get { return Paused; } set { Paused = value; } }
		public float BossRageHpRate { get { return Sharpness; } set { Sharpness = value; } }
		public float BerserkHpRate { get { return Sharpness; } }
		/// <summary>
		/// Turns the flag into an int: true reads as 1, and any non-zero write sets it, so writing
		/// 5 reads back as 1.
		/// </summary>
		public int Maintenance { get { return isFinished ? 1 : 0; } set { isFinished = value != 0; } }
		public bool IsClosed { get { return isFinished; } }
		public long StartTime { get { return startTick; } set { startTick = value; } }
		public long EndTime { get { return endTick; } set { endTick = value; } }
		/// <summary>
		/// These return the stored lists themselves; the three immune names all share PendingCodes,
		/// and skill_num shares PendingIds.
		/// </summary>
		public List<int> BossSkillIndex { get { return PendingIds; } }
		public List<int> RestrictionItemIndex { get { return PendingKeys; } }
		public List<int> RestrictionSkillIndex { get { return PendingTags; } }
		public List<int> BossCrowdControllImmune { get { return PendingCodes; } }
		public List<int> BossCrowdControlImmune { get { return PendingCodes; } }
		public List<int> ImmuneBuffIds { get { return PendingCodes; } }
		/// <summary>
		/// Depth backs Level, GetFloor, GetDifficulty, step and RankDungeonMonsterSize, none of
		/// which can set it.
		/// </summary>
		public int Level { get { return Depth; } }
		public int GetFloor() { return Depth; }
		public int GetDifficulty() { return Depth; }
		public int step { get { return Depth; } }
		public int RankDungeonMonsterSize { get { return Depth; } }
		public List<int> skill_num { get { return PendingIds; } }
	}

	public class MenuStateData
	{
		/// <summary>
		/// Starts true for every new controller, since MenuState is created with it.
		/// </summary>
		public bool AllMenuOut = true;
	}
}
