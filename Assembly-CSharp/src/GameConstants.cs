/// <summary>
/// Holds the game's shared fixed values: a client version code, tag and effect names, event message
/// names, capacity limits and save keys, followed by static server endpoints and session values
/// that can be reassigned at runtime. The const members are copied into each caller when it is
/// compiled, while the static fields are single process-wide variables whose current value every
/// reader sees. The class has no methods and no instance state. Other code reads these members
/// directly, for example passing an event name string of the kind GameContext passes to
/// EventDispatcher.FireEvent.
/// </summary>
public class GameConstants
{
	#region Reservation Const
	/// <summary>
	/// As a const, 241 is copied into each referencing piece of code at compile time, so a changed
	/// value reaches a caller only after that caller is rebuilt.
	/// </summary>
	public const int ClientVersionCode = 241;	// 기타
	#endregion
	#region Effect Prefab Const
	/// <summary>
	/// Anything comparing against these tags sees only the literal text, so renaming the identifier
	/// is harmless while editing the string changes what matches; the two tags differ only by the
	/// RO_ prefix.
	/// </summary>
	public const string BlockTag = "Block";				// 블록
	public const string RoBlockTag = "RO_Block";			// 블록
	/// <summary>
	/// The two block-destroy names share a trailing comment but are different strings, so which
	/// constant a caller picks decides which effect is meant.
	/// </summary>
	public const string EffectBlockDestroyEx = "Effect_BlockDestroyEx";	// 블록파괴
	public const string EffectBlockDestroyIconWars = "Effect_BlockDestroyIconWars";	// 블록파괴
	/// <summary>
	/// Each effect name is matched by its exact text; the identifiers and the literals happen to
	/// read alike, but only the literal counts at runtime.
	/// </summary>
	public const string EffectCritical = "Effect_Critical";		// 크리티컬
	public const string EffectDoubleScore = "Effect_DoubleScore";	// 두배점수
	public const string EffectColorChange = "Effect_ColorChange";	// 색상변환피버
	public const string EffectBomb = "Effect_Bomb";			// 폭탄파괴
	/// <summary>
	/// Money and cash pickups use two separate effect names, so they can be changed independently.
	/// </summary>
	public const string EffectGetMoney = "Effect_GetMoney";		// 돈획득
	public const string EffectGetCash = "Effect_GetCash";		// 캐시획득
	public const string EffectBestRecord = "Effect_BestRecord";	// 최고기록
	#endregion

	#region Message Const
	/// <summary>
	/// Event names are plain strings: a sender and a listener meet only when their strings are
	/// equal, so the identifier is irrelevant and two constants with the same text are one event.
	/// </summary>
	public const string EventUpdateEquipState = "EVENT_UpdateEquipState";
	public const string EventUpdateStateInvenItem = "EVENT_UpdateStateInvenItem";
	public const string EventOpenItemDetail = "EVENT_OpenItemDetail";
	public const string EventUpdateInventory = "EVENT_UpdateInventory";
	public const string EventStartLobbyMode = "EVENT_StartLobbyMode";
	public const string EventStartHuntMode = "EVENT_StartHuntMode";
	public const string EventStartIceDungeon = "EVENT_StartIceDungeon";
	public const string EventStartBossMode = "EVENT_StartBossMode";
	public const string EventStartLegendMode = "EVENT_StartLegendMode";
	public const string EventStartRaidMode = "EVENT_StartRaidMode";
	public const string EventStartDefenseMode = "EVENT_StartDefenseMode";
	public const string EventStartPvpMode = "EVENT_StartPvpMode";
	public const string EventStartPlayMode = "EVENT_StartPlayMode";
	/// <summary>
	/// Its text equals EventStartPlayMode, so firing or listening with either constant reaches the
	/// same listeners and the two cannot be told apart.
	/// </summary>
	public const string EventStartPlayModeAlt = "EVENT_StartPlayMode";
	public const string EventHideLoadingImage = "EVENT_HideLoadingImage";
	public const string EventDestroyGObject = "EVENT_DestroyGObject";
	public const string EventOpenChangeAttrPanel = "EVENT_OpenChangeAttrPanel";
	public const string EventOpenItemCompositionPanel = "EVENT_OpenItemCompositionPanel";
	public const string EventOpenSkillCompositionPanel = "EVENT_OpenSkillCompositionPanel";
	public const string EventOpenSkillUpPanel = "EVENT_OpenSkillUpPanel";
	public const string EventSetCameraTarget = "EVENT_SetCameraTarget";
	public const string EventUpdateMoney = "EVENT_UpdateMoney";
	public const string EventUpdateLevel = "EVENT_UpdateLevel";
	public const string EventAcquisionItemCnt = "EVENT_AcquisionItemCnt";
	public const string EventUpdateRepository = "EVENT_UpdateRepository";
	public const string EventUpgradeSkillResult = "EVENT_UpgradeSkillResult";
	public const string EventResetPositionInventory = "EVENT_ResetPositionInventory";
	public const string EventAddChatMsg = "EVENT_AddChatMsg";
	public const string EventAddErrorMsg = "EVENT_AddErrorMsg";
	/// <summary>
	/// Plain, WithData and the AddNew variants below are distinct strings, so a listener registered
	/// for one of them does not receive the others.
	/// </summary>
	public const string EventAddChatMsgWithData = "EVENT_AddChatMsgWithData";
	public const string EventUpdateItemDetail = "EVENT_UpdateItemDetail";
	public const string EventAddNoticeMsg = "EVENT_AddNoticeMsg";
	public const string EventAddNewChatMsg = "EVENT_AddNewChatMsg";
	public const string EventAddNewNoticeMsg = "EVENT_AddNewNoticeMsg";
	public const string EventAddNewChatMsgWithData = "EVENT_AddNewChatMsgWithData";
	public const string EventChatModeChange = "EVENT_ChatModeChange";
	public const string EventGetRank = "EVENT_GetRank";
	public const string EventOpenItemExtractionPanel = "EVENT_OpenItemExtractionPanel";
	/// <summary>
	/// The Ex suffix makes this a different event from EventOpenItemExtractionPanel; listeners must
	/// register for each separately.
	/// </summary>
	public const string EventOpenItemExtractionPanelEx = "EVENT_OpenItemExtractionPanelEx";
	public const string EventOpenMakeMaterialPanel = "EVENT_OpenMakeMaterialPanel";
	public const string EventOpenMakeSetItemPanel = "EVENT_OpenMakeSetItemPanel";
	public const string EventItemExtractionResult = "EVENT_ItemExtractionResult";
	public const string EventMakeMaterialResult = "EVENT_MakeMaterialResult";
	public const string EventMakeSetItemResult = "EVENT_MakeSetItemResult";
	public const string EventOpenItemRevivePanel = "EVENT_OpenItemRevivePanel";
	public const string EventOpenAlchemyPanel = "EVENT_OpenAlchemyPanel";
	public const string EventOpenItemDetailInItemMaker = "EVENT_OpenItemDetailInItemMaker";
	public const string EventItemReviveResult = "EVENT_ItemReviveResult";
	public const string EventItemAlchemyResult = "EVENT_ItemAlchemyResult";
	public const string EventAddItemNews = "EVENT_AddItemNews";
	public const string EventClickCollectionItem = "EVENT_ClickCollectionItem";
	public const string EventClickMakingItem = "EVENT_ClickMakingItem";
	public const string EventAddCenterMsg = "EVENT_AddCenterMsg";
	public const string EventAddCenterInfoMsg = "EVENT_AddCenterInfoMsg";
	public const string EventAddCenterInfoMsgByKey = "EVENT_AddCenterInfoMsgByKey";
	public const string EventStartCount = "EVENT_StartCount";
	public const string EventRankDungeonResult = "EVENT_RankDungeonResult";
	public const string EventSelectItemInInven = "EVENT_SelectItemInInven";
	public const string EventLoginProgressMsg = "EVENT_LoginProgressMsg";
	public const string EventSelectedServer = "EVENT_SelectedServer";
	public const string EventSetMaterialForItemRevive = "EVENT_SetMaterialForItemRevive";
	public const string EventUpdateItemCheck = "EVENT_UpdateItemCheck";
	public const string EventMakingPanelSelectedItem = "EVENT_MakingPanelSelectedItem";
	public const string EventSendRestoreSession = "EVENT_SendRestoreSession";
	public const string EventOpenRandomBox = "EVENT_OpenRandomBox";
	public const string EventOpenQuenchingPanel = "EVENT_OpenQuenchingPanel";
	public const string EventQuenchingResult = "EVENT_QuenchingResult";
	public const string EventOpenTouchPanel = "EVENT_OpenTouchPanel";
	public const string EventTouchResult = "EVENT_TouchResult";
	public const string EventHideUI = "EVENT_HideUI";
	public const string EventAllKill = "EVENT_AllKill";
	public const string EventShowOtherPlayers = "EVENT_ShowOtherPlayers";
	public const string EventShowBuffDetailInfo = "EVENT_ShowBuffDetailInfo";
	public const string EventAutoMaking = "EVENT_AutoMaking";
	public const string EventAddCenterErrorMsg = "EVENT_AddCenterErrorMsg";
	/// <summary>
	/// The Notify group uses the same prefix scheme as the events above; each value is still
	/// matched only by its full text.
	/// </summary>
	public const string EventNotifyPlayerDie = "EVENT_NotifyPlayerDie";
	public const string EventNotifyBossDie = "EVENT_NotifyBossDie";
	public const string EventNotifyChangeAttr = "EVENT_NotifyChangeAttr";
	public const string EventNotifySkillUp = "EVENT_NotifySkillUp";
	/// <summary>
	/// The Close notifications are strings of their own, not the Open names reused, so handling an
	/// Open event does not also handle the matching Close.
	/// </summary>
	public const string EventNotifyCloseChangeAttrPanel = "EVENT_NotifyCloseChangeAttrPanel";
	public const string EventNotifyCloseItemCompositionPanel = "EVENT_NotifyCloseItemCompositionPanel";
	public const string EventNotifyCloseSkillCompositionPanel = "EVENT_NotifyCloseSkillCompositionPanel";
	public const string EventNotifyCloseRandomItemPanel = "EVENT_NotifyCloseRandomItemPanel";
	public const string EventNotifyCloseSkillUpPanel = "EVENT_NotifyCloseSkillUpPanel";
	public const string EventNotifyLoadingStart = "EVENT_NotifyLoadingStart";
	public const string EventNotifyLoadingCompleted = "EVENT_NotifyLoadingCompleted";
	public const string EventNotifyNextWave = "EVENT_NotifyNextWave";
	public const string EventNotifySpawnPlayer = "EVENT_NotifySpawnPlayer";
	public const string EventNotifySpawnBoss = "EVENT_NotifySpawnBoss";
	public const string EventNotifyGameResult = "EVENT_NotifyGameResult";
	public const string EventNotifyTimeOverInBossMode = "EVENT_NotifyTimeOverInBossMode";
	public const string EventNotifyUpdateNickname = "EVENT_NotifyUpdateNickname";
	public const string EventNotifyEatItem = "EVENT_NotifyEatItem";
	public const string EventNotifyRepository = "EVENT_NotifyRepository";
	public const string EventNotifyRepositoryRemain = "EVENT_NotifyRepositoryRemain";
	public const string EventNotifySuccessivePlayStop = "EVENT_NotifySuccessivePlayStop";
	public const string EventNotifyUpgradeMainStat = "EVENT_NotifyUpgradeMainStat";
	public const string EventNotifyMainStatRedistribution = "EVENT_NotifyMainStatRedistribution";
	public const string EventNotifyPurchasedSku = "EVENT_NotifyPurchasedSku";
	public const string EventNotifyAddCharacteristic = "EVENT_NotifyAddCharacteristic";
	public const string EventNotifyUpgradeCharacteristic = "EVENT_NotifyUpgradeCharacteristic";
	public const string EventNotifyUpdateCharacteristic = "EVENT_NotifyUpdateCharacteristic";
	public const string EventNotifyConnectedChatServer = "EVENT_NotifyConnectedChatServer";
	public const string EventNotifyEnterChatChannel = "EVENT_NotifyEnterChatChannel";
	public const string EventNotifyCopyItemInfo = "EVENT_NotifyCopyItemInfo";
	public const string EventNotifyNewAccount = "EVENT_NotifyNewAccount";
	public const string EventNotifySaveCode = "EVENT_NotifySaveCode";
	public const string EventNotifyCloseItemExtractionPanel = "EVENT_NotifyCloseItemExtractionPanel";
	public const string EventNotifyCloseMakeMaterialPanel = "EVENT_NotifyCloseMakeMaterialPanel";
	public const string EventNotifyCloseMakeSetItemPanel = "EVENT_NotifyCloseMakeSetItemPanel";
	public const string EventNotifyUpdateAutoState = "EVENT_NotifyUpdateAutoState";
	public const string EventNotifyGameEnd = "EVENT_NotifyGameEnd";
	public const string EventNotifyDefenseObjectDead = "EVENT_NotifyDefenseObjectDead";
	public const string EventNotifyClearAntiMacro = "EVENT_NotifyClearAntiMacro";
	public const string EventNotifySpecialStatRedistribution = "EVENT_NotifySpecialStatRedistribution";
	public const string EventNotifyUpgradeSpecialStat = "EVENT_NotifyUpgradeSpecialStat";
	public const string EventNotifyChangeAttrResult = "EVENT_NotifyChangeAttrResult";
	public const string EventNotifyCheckNicknameResult = "EVENT_NotifyCheckNicknameResult";
	public const string EventNotifySetCollectionItem = "EVENT_NotifySetCollectionIitem";
	public const string EventNotifyPurchasedByMaterial = "EVENT_NotifyPurchasedByMaterial";
	public const string EventNotifyGameStart = "EVENT_NotifyGameStart";
	public const string EventNotifyGetRankDungeonCondition = "EVENT_NotifyGetRankDungeonCondition";
	public const string EventNotifyCharacterDetailClose = "EVENT_NotifyCharacterDetailClose";
	public const string EventNotifyCompareStats = "EVENT_NotifyCompareStats";
	public const string EventNotifyUpdateLanguage = "EVENT_NotifyUpdateLanguage";
	public const string EventNotifyUpdateServerList = "EVENT_NotifyUpdateServerList";
	public const string EventNotifyAttendance = "EVENT_NotifyAttendance";
	public const string EventNotifyCloseItemDetail = "EVENT_NotifyCloseItemDetail";
	public const string EventNotifySetPlayEnd = "EVENT_NotifySetPlayEnd";
	public const string EventNotifyChatMessage = "EVENT_NotifyChatMessage";
	#endregion

	#region User Data Const
	/// <summary>
	/// These limits of 20, 10 and 20 are compile-time constants; code that sizes collections or
	/// loops from them picks up a new value only once rebuilt.
	/// </summary>
	public const int MaxRepositorySlots = 20;
	public const int MaxInventoryPageSize = 10;
	public const int MaxCharacterSlots = 20;
	#endregion

	#region PlayerPrefs Key
	/// <summary>
	/// Data saved under a key is read back only with the identical string, so editing a literal
	/// leaves anything already stored under the old text unread through this constant.
	/// </summary>
	public const string PlayerBaseSaveKey = "playerbase";
	public const string PlayerLastInfoSaveKey = "playerlastinfo";
	public const string PlayerDataSaveKey = "playerdata";
	/// <summary>
	/// The numbered keys run from 2 to 10 and are separate entries from PlayerDataSaveKey, whose
	/// text carries no digit.
	/// </summary>
	public const string PlayerData2SaveKey = "playerdata2";
	public const string PlayerData3SaveKey = "playerdata3";
	public const string PlayerData4SaveKey = "playerdata4";
	public const string PlayerData5SaveKey = "playerdata5";
	public const string PlayerData6SaveKey = "playerdata6";
	public const string PlayerData7SaveKey = "playerdata7";
	public const string PlayerData8SaveKey = "playerdata8";
	public const string PlayerData9SaveKey = "playerdata9";
	public const string PlayerData10SaveKey = "playerdata10";
	#endregion

	#region Server Info
	/// <summary>
	/// Ports and hosts are static fields rather than const, so they can be overwritten at runtime
	/// and every later reader sees the new value, unlike the inlined constants above.
	/// </summary>
	public static int LobbyPort = 30001;
	public static int ChatPort = 32001;
	public static int GamePort = 40001;
	/// <summary>
	/// ChatHost and LoginHost start with the same host; changing one does not change the other.
	/// </summary>
	public static string ChatHost = "game.example";
	public static string LoginHost = "game.example";
	#endregion

	#region Player Info
	/// <summary>
	/// These session values start at zero or empty and live only in memory; nothing in this class
	/// stores, restores or clears them.
	/// </summary>
	public static int PendingCount = 0;
	public static string SessionToken = string.Empty;
	public static string SessionId = string.Empty;
	/// <summary>
	/// A long is wide enough for Unix timestamps in seconds or milliseconds, such as those produced
	/// by GameContext.UniversalTimeToUnixTimeStampMilliSec.
	/// </summary>
	public static long LastTimestamp = 0;
	#endregion
}
