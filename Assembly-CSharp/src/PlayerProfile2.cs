/*
 * Holds one player's profile: settings, counters and account lists, with most numeric values kept
 * in SecureLong or ProtectedInt wrappers and exposed through properties that read and write their
 * Value. Persistence runs in two separate pairs. GetJson and SetJson cover the base record stored
 * under "playerbase", and GetLastInfoJson and SetLastInfoJson cover the last-played levels, sell
 * flags and blocked players stored under "playerlastinfo". In both pairs, saving turns the
 * hand-built JSON into UTF-8 bytes and then Base64 before passing it to ResourceLoader, and
 * loading reverses those steps, so the key names written by each Get method must match the ones
 * its Set method reads. The account helpers work on the shared GameContext.Options.Accounts list,
 * limited to this instance's ServerId, while the ticket and date-content helpers search this
 * instance's own lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class PlayerProfile2
{
	/// <summary>
	/// True when Gauge is zero or positive. Gauge starts at 0f, so a new profile reports ready; any
	/// negative value, and also NaN (every comparison with NaN is false), reports not ready.
	/// </summary>
	public bool IsGaugeReady
	{
		get
		{
			return 0f <= this.Gauge;
		}
	}

	public long PlayerId
	{
		get
		{
			return this.playerId.Value;
		}
		set
		{
			this.playerId.Value = value;
		}
	}

	public long GameId
	{
		get
		{
			return this.gameId.Value;
		}
		set
		{
			this.gameId.Value = value;
		}
	}

	public string PlayerName
	{
		get
		{
			return this.playerName;
		}
		set
		{
			this.playerName = value;
		}
	}

	public bool ReviewEnabled
	{
		get
		{
			return this.reviewEnabled;
		}
		set
		{
			this.reviewEnabled = value;
		}
	}

	public int GemBalance
	{
		get
		{
			return this.gemBalance.Value;
		}
		set
		{
			this.gemBalance.Value = value;
		}
	}

	public long CoinCount
	{
		get
		{
			return this.coinCount.Value;
		}
		set
		{
			this.coinCount.Value = value;
		}
	}

	public int KeyCount
	{
		get
		{
			return this.keyCount.Value;
		}
		set
		{
			this.keyCount.Value = value;
		}
	}

	public int HerbCount
	{
		get
		{
			return this.herbCount.Value;
		}
		set
		{
			this.herbCount.Value = value;
		}
	}

	public int ShardCount
	{
		get
		{
			return this.shardCount.Value;
		}
		set
		{
			this.shardCount.Value = value;
		}
	}

	public int LegendKeyCount
	{
		get
		{
			return this.legendKeyCount.Value;
		}
		set
		{
			this.legendKeyCount.Value = value;
		}
	}

	public int RewardStage
	{
		get
		{
			return this.rewardStage.Value;
		}
		set
		{
			this.rewardStage.Value = value;
		}
	}

	public long StoneCount
	{
		get
		{
			return this.stoneCount.Value;
		}
		set
		{
			this.stoneCount.Value = value;
		}
	}

	public int ShopLevel
	{
		get
		{
			return this.shopLevel.Value;
		}
		set
		{
			this.shopLevel.Value = value;
		}
	}

	public int MailCount
	{
		get
		{
			return this.mailCount.Value;
		}
		set
		{
			this.mailCount.Value = value;
		}
	}

	public int ChestCount
	{
		get
		{
			return this.chestCount.Value;
		}
		set
		{
			this.chestCount.Value = value;
		}
	}

	public int NotifyLevel
	{
		get
		{
			return this.notifyLevel.Value;
		}
		set
		{
			this.notifyLevel.Value = value;
		}
	}

	public int ChatLevel
	{
		get
		{
			return this.chatLevel.Value;
		}
		set
		{
			this.chatLevel.Value = value;
		}
	}

	public bool MusicMute
	{
		get
		{
			return this.musicMute;
		}
		set
		{
			this.musicMute = value;
		}
	}

	public bool SoundMute
	{
		get
		{
			return this.soundMute;
		}
		set
		{
			this.soundMute = value;
		}
	}

	public long ExpGain
	{
		get
		{
			return this.expGain.Value;
		}
		set
		{
			this.expGain.Value = value;
		}
	}

	public long PurchaseDate
	{
		get
		{
			return this.purchaseDate.Value;
		}
		set
		{
			this.purchaseDate.Value = value;
		}
	}

	public int MaxHunt
	{
		get
		{
			return this.maxHunt.Value;
		}
		set
		{
			this.maxHunt.Value = value;
		}
	}

	public long TimeAttackCount
	{
		get
		{
			return this.timeAttackCount.Value;
		}
		set
		{
			this.timeAttackCount.Value = value;
		}
	}

	public long MonthlyGems
	{
		get
		{
			return this.monthlyGems.Value;
		}
		set
		{
			this.monthlyGems.Value = value;
		}
	}

	public long WeeklyCount
	{
		get
		{
			return this.weeklyCount.Value;
		}
		set
		{
			this.weeklyCount.Value = value;
		}
	}

	public long LastUpdateTime
	{
		get
		{
			return this.lastUpdateTime.Value;
		}
		set
		{
			this.lastUpdateTime.Value = value;
		}
	}

	public long RuneCount
	{
		get
		{
			return this.runeCount.Value;
		}
		set
		{
			this.runeCount.Value = value;
		}
	}

	public long GemCount
	{
		get
		{
			return this.gemCount.Value;
		}
		set
		{
			this.gemCount.Value = value;
		}
	}

	public long DailyCount
	{
		get
		{
			return this.dailyCount.Value;
		}
		set
		{
			this.dailyCount.Value = value;
		}
	}

	public bool Review
	{
		get
		{
			return this.review;
		}
		set
		{
			this.review = value;
		}
	}

	public bool HasPendingGift
	{
		get
		{
			return this.hasPendingGift;
		}
		set
		{
			this.hasPendingGift = value;
		}
	}

	public int ItemSlot
	{
		get
		{
			return this.itemSlot.Value;
		}
		set
		{
			this.itemSlot.Value = value;
		}
	}

	public bool GameCenterEnabled
	{
		get
		{
			return this.gameCenterEnabled;
		}
		set
		{
			this.gameCenterEnabled = value;
		}
	}

	public int DropCount
	{
		get
		{
			return this.dropCount.Value;
		}
		set
		{
			this.dropCount.Value = value;
		}
	}

	public int ExtraSlot
	{
		get
		{
			return this.extraSlot.Value;
		}
		set
		{
			this.extraSlot.Value = value;
		}
	}

	public bool CostumeEnabled
	{
		get
		{
			return this.costumeEnabled;
		}
		set
		{
			this.costumeEnabled = value;
		}
	}

	public bool HideHitEffect
	{
		get
		{
			return this.hideHitEffect;
		}
		set
		{
			this.hideHitEffect = value;
		}
	}

	public int DamageDisplay
	{
		get
		{
			return this.damageDisplay;
		}
		set
		{
			this.damageDisplay = value;
		}
	}

	public float MusicVolume
	{
		get
		{
			return this.musicVolume;
		}
		set
		{
			this.musicVolume = value;
		}
	}

	public float SoundVolume
	{
		get
		{
			return this.soundVolume;
		}
		set
		{
			this.soundVolume = value;
		}
	}

	public bool LowQuality
	{
		get
		{
			return this.lowQuality;
		}
		set
		{
			this.lowQuality = value;
		}
	}

	public bool ScreenSystemSetting
	{
		get
		{
			return this.screenSystemSetting;
		}
		set
		{
			this.screenSystemSetting = value;
		}
	}

	public bool ShowTutorial
	{
		get
		{
			return this.showTutorial;
		}
		set
		{
			this.showTutorial = value;
		}
	}

	public bool ShowOtherPlayers
	{
		get
		{
			return this.showOtherPlayers;
		}
		set
		{
			this.showOtherPlayers = value;
		}
	}

	public long Bonus
	{
		get
		{
			return this.bonus.Value;
		}
		set
		{
			this.bonus.Value = value;
		}
	}

	public int StoryStage
	{
		get
		{
			return this.storyStage.Value;
		}
		set
		{
			this.storyStage.Value = value;
		}
	}

	public long DiamondCount
	{
		get
		{
			return this.diamondCount.Value;
		}
		set
		{
			this.diamondCount.Value = value;
		}
	}

	public int ArenaLevel
	{
		get
		{
			return this.arenaLevel.Value;
		}
		set
		{
			this.arenaLevel.Value = value;
		}
	}

	public int PvpLevel
	{
		get
		{
			return this.pvpLevel.Value;
		}
		set
		{
			this.pvpLevel.Value = value;
		}
	}

	public long ArenaPoints
	{
		get
		{
			return this.arenaPoints.Value;
		}
		set
		{
			this.arenaPoints.Value = value;
		}
	}

	public int GuideStep
	{
		get
		{
			return this.guideStep.Value;
		}
		set
		{
			this.guideStep.Value = value;
		}
	}

	public long ExpPoints
	{
		get
		{
			return this.expPoints.Value;
		}
		set
		{
			this.expPoints.Value = value;
		}
	}

	public int DungeonCount
	{
		get
		{
			return this.dungeonCount.Value;
		}
		set
		{
			this.dungeonCount.Value = value;
		}
	}

	public long TicketExpire
	{
		get
		{
			return this.ticketExpire.Value;
		}
		set
		{
			this.ticketExpire.Value = value;
		}
	}

	public int HeroSlot
	{
		get
		{
			return this.heroSlot.Value;
		}
		set
		{
			this.heroSlot.Value = value;
		}
	}

	public int LastHuntModeLevel
	{
		get
		{
			return this.lastHuntModeLevel.Value;
		}
		set
		{
			this.lastHuntModeLevel.Value = value;
		}
	}

	public int IceDungeonLevel
	{
		get
		{
			return this.iceDungeonLevel.Value;
		}
		set
		{
			this.iceDungeonLevel.Value = value;
		}
	}

	public int LastBossModeLevel
	{
		get
		{
			return this.lastBossModeLevel.Value;
		}
		set
		{
			this.lastBossModeLevel.Value = value;
		}
	}

	/// <summary>
	/// Only 0 to 5 are kept. Any other value is stored as 0, so setting 6 or -1 both leave the
	/// index at 0 rather than throwing.
	/// </summary>
	public int EquipSetIndex
	{
		get
		{
			return this.equipSetIndex.Value;
		}
		set
		{
			if (0 <= value && value < 6)
			{
				this.equipSetIndex.Value = value;
			}
			else
			{
				this.equipSetIndex.Value = 0;
			}
		}
	}

	public int ClassSetIndex
	{
		get
		{
			return this.classSetIndex.Value;
		}
		// Same 0 to 5 range as EquipSetIndex. Out-of-range values fall back to 0.
		set
		{
			if (0 <= value && value < 6)
			{
				this.classSetIndex.Value = value;
			}
			else
			{
				this.classSetIndex.Value = 0;
			}
		}
	}

	public int StatSetIndex
	{
		get
		{
			return this.statSetIndex.Value;
		}
		// Same 0 to 5 range as EquipSetIndex. Out-of-range values fall back to 0.
		set
		{
			if (0 <= value && value < 6)
			{
				this.statSetIndex.Value = value;
			}
			else
			{
				this.statSetIndex.Value = 0;
			}
		}
	}

	public int AfterHuntAlarm
	{
		get
		{
			return this.afterHuntAlarm.Value;
		}
		set
		{
			this.afterHuntAlarm.Value = value;
		}
	}

	/// <summary>
	/// Builds the base JSON, encodes it as UTF-8 and then Base64, and stores the text under
	/// "playerbase". Load reverses exactly these steps, so both must use the same key.
	/// </summary>
	public void Save()
	{
		byte[] bytes = Encoding.UTF8.GetBytes(this.GetJson());
		string encoded = Convert.ToBase64String(bytes);
		ResourceLoader.Instance.SaveString("playerbase", encoded);
	}

	/// <summary>
	/// Reads "playerbase", decodes Base64 and then the bytes, and applies the result through
	/// SetJson. If LoadString returns null, Convert.FromBase64String throws ArgumentNullException
	/// here, since no empty-string substitute is used as in LoadGameInfo.
	/// </summary>
	public void Load()
	{
		string encoded = ResourceLoader.Instance.LoadString("playerbase");
		this.SetJson(Encoding.Default.GetString(Convert.FromBase64String(encoded)));
		// Must run after SetJson, because Review only holds the saved value once the JSON has been
		// applied.
		GameContext.IsTouchActive = this.Review;
	}

	/// <summary>
	/// Same pipeline as Save but for the last-info JSON, stored under its own "playerlastinfo" key
	/// so the two records load independently.
	/// </summary>
	public void SaveLastInfo()
	{
		byte[] bytes = Encoding.UTF8.GetBytes(this.GetLastInfoJson());
		string encoded = Convert.ToBase64String(bytes);
		ResourceLoader.Instance.SaveString("playerlastinfo", encoded);
	}

	/// <summary>
	/// Counterpart of SaveLastInfo. As in Load, a null stored value makes the Base64 decode throw.
	/// </summary>
	public void LoadLastInfo()
	{
		string encoded = ResourceLoader.Instance.LoadString("playerlastinfo");
		this.SetLastInfoJson(Encoding.Default.GetString(Convert.FromBase64String(encoded)));
	}

	public void SaveGameInfo()
	{
	}

	public void LoadGameInfo()
	{
		// The ?? string.Empty turns a missing "playerdata" value into an empty string, which
		// Base64-decodes to an empty byte array instead of throwing.
		string encoded = ResourceLoader.Instance.LoadString("playerdata") ?? string.Empty;
		this.SetGameInfoJson(Encoding.Default.GetString(Convert.FromBase64String(encoded)));
	}

	public string GetGameInfoJson()
	{
		return "{" + "}";
	}

	public void SetGameInfoJson(string json)
	{
	}

	public string GetJson()
	{
		// The JSON is built by plain concatenation with no escaping. Booleans go through
		// bool.ToString and so appear as True or False, and numbers use their default ToString.
		// Each key here must match the key SetJson reads, for example AfterHuntAlarm is written as
		// "nAfterAutoHuntAlarm".
		string json = "{";
		json = json + "\"nPlayerID\":" + this.PlayerId;
		json = json + ",\"nGameID\":" + this.GameId;
		json = json + ",\"bMusicMute\":" + this.MusicMute;
		json = json + ",\"bSoundMute\":" + this.SoundMute;
		json = json + ",\"bReview\":" + this.Review;
		json = json + ",\"bGameCenter\":" + this.GameCenterEnabled;
		json = json + ",\"bSkipStory\":" + this.SkipStory;
		json = json + ",\"bCostume\":" + this.CostumeEnabled;
		json = json + ",\"bHideHitEffect\":" + this.HideHitEffect;
		json = json + ",\"nDamageDisplay\":" + this.DamageDisplay;
		// "#.0" keeps one decimal and always uses "." as the separator. For example, 1 gives
		// "1.0", 0.5 gives ".5" and 0 gives ".0".
		json = json + ",\"fMusicVolume\":" + this.MusicVolume.ToString("#.0", CultureInfo.InvariantCulture);
		json = json + ",\"fSoundVolume\":" + this.SoundVolume.ToString("#.0", CultureInfo.InvariantCulture);
		json = json + ",\"bLayerDialog\":" + this.LayerDialog;
		json = json + ",\"bLowQuality\":" + this.LowQuality;
		json = json + ",\"bScreenSystemSetting\":" + this.ScreenSystemSetting;
		json = json + ",\"bShowOtherPlayers\":" + this.ShowOtherPlayers;
		json = json + ",\"bSetLink\":" + this.SetLink;
		json = json + ",\"nAfterAutoHuntAlarm\":" + this.AfterHuntAlarm;
		json = json + ",\"nServerId\":" + this.ServerId;
		json = json + ",\"nLanguage\":" + this.Language;
		json = json + ",\"nKorPlayerID\":" + this.KorPlayerId;
		// The "accounts" array is written only when the list is non-empty. SetJson treats a
		// missing array as empty, so both cases load back to an empty list.
		if (0 < this.Accounts.Count)
		{
			json += ",\"accounts\":[";
			for (int i = 0; i < this.Accounts.Count; i++)
			{
				if (i > 0)
				{
					json += ",";
				}
				// Each account writes its own JSON object, and a comma is added before every
				// element after the first, so three accounts give [a,b,c].
				json += this.Accounts[i].GetJson();
			}
			json += "]";
		}
		json += "}";
		return json;
	}

	/// <summary>
	/// Every key has a fallback used when it is absent. Most fallbacks match the field
	/// initializers, for example CostumeEnabled and ShowOtherPlayers default to true, both volumes
	/// to 1, AfterHuntAlarm to 1 and Language to -1, so loading an empty object gives the same
	/// settings as a new profile.
	/// </summary>
	public void SetJson(string json)
	{
		JsonReader reader = new JsonReader(json);
		this.PlayerId = reader.GetInt64("nPlayerID", 0L);
		this.GameId = reader.GetInt64("nGameID", 0L);
		this.MusicMute = reader.GetBool("bMusicMute", false);
		this.SoundMute = reader.GetBool("bSoundMute", false);
		this.Review = reader.GetBool("bReview", false);
		this.GameCenterEnabled = reader.GetBool("bGameCenter", false);
		this.SkipStory = reader.GetBool("bSkipStory", false);
		this.CostumeEnabled = reader.GetBool("bCostume", true);
		this.HideHitEffect = reader.GetBool("bHideHitEffect", false);
		this.DamageDisplay = reader.GetInt32("nDamageDisplay", 0);
		this.MusicVolume = reader.GetFloat("fMusicVolume", 1f);
		this.SoundVolume = reader.GetFloat("fSoundVolume", 1f);
		this.LayerDialog = reader.GetBool("bLayerDialog", false);
		this.LowQuality = reader.GetBool("bLowQuality", false);
		this.ScreenSystemSetting = reader.GetBool("bScreenSystemSetting", false);
		this.ShowOtherPlayers = reader.GetBool("bShowOtherPlayers", true);
		this.SetLink = reader.GetBool("bSetLink", false);
		this.AfterHuntAlarm = reader.GetInt32("nAfterAutoHuntAlarm", 1);
		this.ServerId = reader.GetInt32("nServerId", 0);
		this.Language = reader.GetInt32("nLanguage", -1);
		this.KorPlayerId = reader.GetInt64("nKorPlayerID", 0L);
		// Accounts is cleared before the array is read, so loading replaces the list rather than
		// merging. With no "accounts" key it ends up empty.
		this.Accounts.Clear();
		ArrayList entries = reader.GetArray("accounts", null);
		if (entries != null)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				// A non-object entry stops the loop. Accounts read before it stay in the list and
				// any after it are dropped.
				JsonReader entry = entries[i] as JsonReader;
				if (entry == null)
				{
					break;
				}
				PlayerProfile account = new PlayerProfile();
				account.SetJson(entry);
				this.Accounts.Add(account);
			}
		}
	}

	/// <summary>
	/// Writes three level values and then fixed-length flag arrays: five auto-sell flags, four
	/// category flags and five grade flags, whatever the BitField holds beyond those positions.
	/// </summary>
	public string GetLastInfoJson()
	{
		string json = "{";
		json = json + "\"nLastHuntModeLevel\":" + this.LastHuntModeLevel;
		json = json + ",\"nLastIceDungeonLevel\":" + this.IceDungeonLevel;
		json = json + ",\"nLastBossModeLevel\":" + this.LastBossModeLevel;
		json += ",\"autoSellFlag\":[";
		for (int i = 0; i < 5; i++)
		{
			if (i > 0)
			{
				json += ",";
			}
			json += this.AutoSellFlags.Get(i);
		}
		json += "]";
		json += ",\"allSellCategoryFlag\":[";
		for (int i = 0; i < 4; i++)
		{
			if (i > 0)
			{
				json += ",";
			}
			json += this.SellCategoryFlags.Get(i);
		}
		json += "]";
		json += ",\"allSellGradeFlag\":[";
		for (int i = 0; i < 5; i++)
		{
			if (i > 0)
			{
				json += ",";
			}
			json += this.SellGradeFlags.Get(i);
		}
		json += "]";
		// Each blocked name is Base64-encoded and quoted. The Base64 alphabet has no quotes or
		// backslashes, so names containing them cannot break the concatenated JSON.
		json += ",\"listBlockPlayers\":[";
		for (int i = 0; i < this.BlockedPlayers.Count; i++)
		{
			if (0 < i)
			{
				json += ",";
			}
			byte[] bytes = Encoding.Default.GetBytes(this.BlockedPlayers[i]);
			json = json + "\"" + Convert.ToBase64String(bytes) + "\"";
		}
		json += "]";
		json += "}";
		return json;
	}

	/// <summary>
	/// Reads back what GetLastInfoJson writes. Missing level keys fall back to 0.
	/// </summary>
	public void SetLastInfoJson(string json)
	{
		JsonReader reader = new JsonReader(json);
		this.LastHuntModeLevel = reader.GetInt32("nLastHuntModeLevel", 0);
		this.IceDungeonLevel = reader.GetInt32("nLastIceDungeonLevel", 0);
		this.LastBossModeLevel = reader.GetInt32("nLastBossModeLevel", 0);
		// Flags are applied by array position, and the loop runs over as many entries as the
		// stored array has. Positions not covered by the array keep their current values, because
		// the flags are not cleared first.
		ArrayList entries = reader.GetArray("autoSellFlag", null);
		if (entries != null)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				JsonReader entry = entries[i] as JsonReader;
				this.AutoSellFlags.Set(i, entry.BoolValue);
			}
		}
		entries = reader.GetArray("allSellCategoryFlag", null);
		if (entries != null)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				JsonReader entry = entries[i] as JsonReader;
				this.SellCategoryFlags.Set(i, entry.BoolValue);
			}
		}
		entries = reader.GetArray("allSellGradeFlag", null);
		if (entries != null)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				JsonReader entry = entries[i] as JsonReader;
				this.SellGradeFlags.Set(i, entry.BoolValue);
			}
		}
		// Unlike the flags, BlockedPlayers is cleared first, so the stored list fully replaces the
		// current one, and a missing array leaves it empty.
		entries = reader.GetArray("listBlockPlayers", null);
		this.BlockedPlayers.Clear();
		if (entries != null)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				JsonReader entry = entries[i] as JsonReader;
				// Entries with no string value are skipped. A string that is not valid Base64
				// makes Convert.FromBase64String throw FormatException, which the empty catch
				// swallows, so only that name is lost and the loop continues.
				if (entry.StringValue != null)
				{
					try
					{
						byte[] bytes = Convert.FromBase64String(entry.StringValue);
						if (bytes != null)
						{
							this.BlockedPlayers.Add(Encoding.Default.GetString(bytes));
						}
					}
					catch
					{
					}
				}
			}
		}
	}

	/// <summary>
	/// Searches the shared GameContext.Options.Accounts list, not this instance's Accounts field.
	/// It returns the first entry whose ServerId equals this profile's ServerId and whose PlayerId
	/// matches, or null if none does.
	/// </summary>
	public PlayerProfile GetAccount(long playerId)
	{
		for (int i = 0; i < GameContext.Options.Accounts.Count; i++)
		{
			if (this.ServerId == GameContext.Options.Accounts[i].ServerId && playerId == GameContext.Options.Accounts[i].PlayerId)
			{
				return GameContext.Options.Accounts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first shared account on this profile's server, in list order, or null when there
	/// is none.
	/// </summary>
	public PlayerProfile GetAccountAtCurrentServer()
	{
		for (int i = 0; i < GameContext.Options.Accounts.Count; i++)
		{
			if (this.ServerId == GameContext.Options.Accounts[i].ServerId)
			{
				return GameContext.Options.Accounts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Counts shared accounts on this profile's server. For example, server ids 1, 2 and 1 with
	/// ServerId 1 give 2.
	/// </summary>
	public int GetAccountCntAtCurrentServer()
	{
		int count = 0;
		for (int i = 0; i < GameContext.Options.Accounts.Count; i++)
		{
			if (this.ServerId == GameContext.Options.Accounts[i].ServerId)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Adds a shared account unless one with the same ServerId and playerId already exists. The
	/// duplicate check ignores gameId, so the same player with a different gameId still returns
	/// false and changes nothing.
	/// </summary>
	public bool AddAccount(long playerId, long gameId)
	{
		for (int i = 0; i < GameContext.Options.Accounts.Count; i++)
		{
			if (this.ServerId == GameContext.Options.Accounts[i].ServerId && playerId == GameContext.Options.Accounts[i].PlayerId)
			{
				return false;
			}
		}
		// A new entry gets a fixed placeholder name and this profile's ServerId, which scopes it
		// for the lookup methods above.
		PlayerProfile account = new PlayerProfile();
		account.PlayerId = playerId;
		account.GameId = gameId;
		account.PlayerName = "Unknown HERO";
		account.ServerId = this.ServerId;
		GameContext.Options.Accounts.Add(account);
		return true;
	}

	/// <summary>
	/// Removes the first shared account matching this ServerId and playerId, and returns false when
	/// there is no match.
	/// </summary>
	public bool RemoveAccount(long playerId, long gameId)
	{
		for (int i = 0; i < GameContext.Options.Accounts.Count; i++)
		{
			if (this.ServerId == GameContext.Options.Accounts[i].ServerId && playerId == GameContext.Options.Accounts[i].PlayerId)
			{
				// The method returns right after RemoveAt, so the index shift caused by removal
				// never affects a later loop step.
				GameContext.Options.Accounts.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only when a ticket has the requested Duration and its IsValid check passes. A matching
	/// but invalid ticket does not count.
	/// </summary>
	public bool HasTicket(int duration)
	{
		for (int i = 0; i < this.Tickets.Count; i++)
		{
			if (this.Tickets[i].Duration == duration && this.Tickets[i].IsValid())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same match as HasTicket and returns that ticket's Deadline value.
	/// </summary>
	public long GetTicketExpireDate(int duration)
	{
		for (int i = 0; i < this.Tickets.Count; i++)
		{
			if (this.Tickets[i].Duration == duration && this.Tickets[i].IsValid())
			{
				return this.Tickets[i].Deadline.Value;
			}
		}
		// 0 means no valid ticket of this duration was found.
		return 0L;
	}

	/// <summary>
	/// Finds the entry whose Tally equals type, or returns null. The first match wins if several
	/// share a Tally.
	/// </summary>
	public ForwardingFacade GetDateContentsInfo(int type)
	{
		for (int i = 0; i < this.DateContents.Count; i++)
		{
			if (this.DateContents[i].Tally == type)
			{
				return this.DateContents[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Updates the first entry with a matching Tally in place and returns. Otherwise it appends a
	/// new one, so calls made only through this method keep at most one entry per type.
	/// </summary>
	public void SetDateContentsInfo(int type, int count, long lastTime)
	{
		for (int i = 0; i < this.DateContents.Count; i++)
		{
			if (this.DateContents[i].Tally == type)
			{
				this.DateContents[i].IntValue = count;
				this.DateContents[i].LongValue = lastTime;
				return;
			}
		}
		ForwardingFacade info = new ForwardingFacade();
		info.Tally = type;
		info.IntValue = count;
		info.LongValue = lastTime;
		this.DateContents.Add(info);
	}

	/// <summary>
	/// Forwards the message's type, count and last_time to the overload above.
	/// </summary>
	public void SetDateContentsInfo(MessageDef.Default_DateContentsInfo info)
	{
		this.SetDateContentsInfo(info.type, info.count, info.last_time);
	}

	/// <summary>
	/// Saved and restored as "nKorPlayerID" in the base JSON.
	/// </summary>
	public long KorPlayerId;

	/// <summary>
	/// Read by IsGaugeReady, where any value of zero or more counts as ready.
	/// </summary>
	public float Gauge;

	public int NoticeCount;

	/// <summary>
	/// Limits every shared-account lookup, add and remove to one server, and is saved as
	/// "nServerId".
	/// </summary>
	public int ServerId;

	public long StartTime;

	public long EndTime;

	public int CheckCount;

	public long LastSeen;

	public bool Enabled;

	public bool SetLink;

	/// <summary>
	/// Pending and Announced start as true, unlike the other plain flags, which start false.
	/// </summary>
	public bool Pending = true;

	public bool Announced = true;

	public bool SkipStory;

	public bool LayerDialog;

	public bool Accepted;

	public bool Notified;

	public int PageIndex;

	public SlotBank ClientOptions = new SlotBank();

	/// <summary>
	/// Filled only by SetJson and written by GetJson. The account helpers in this class work on
	/// GameContext.Options.Accounts instead.
	/// </summary>
	public List<PlayerProfile> Accounts = new List<PlayerProfile>();

	public List<Expiration> Tickets = new List<Expiration>();

	public List<ForwardingFacade> DateContents = new List<ForwardingFacade>();

	/// <summary>
	/// GetLastInfoJson writes positions 0 to 4 of this field, 0 to 3 of SellCategoryFlags and 0 to
	/// 4 of SellGradeFlags.
	/// </summary>
	public BitField AutoSellFlags = new BitField(1);

	public BitField SellCategoryFlags = new BitField(1);

	public BitField SellGradeFlags = new BitField(1);

	/// <summary>
	/// Stored Base64-encoded in the last-info JSON, and replaced as a whole on load.
	/// </summary>
	public List<string> BlockedPlayers = new List<string>();

	/// <summary>
	/// -1 is also the SetJson fallback for "nLanguage", so a missing key and a new profile agree.
	/// </summary>
	public int Language = -1;

	public int FallbackLanguage = -1;

	public bool bAuto;

	public bool bSkillManual;

	public bool bSkillOrder;

	public bool bTargetNearEnemy;

	public float fSkillManual;

	public int iChaseFleeMode;

	public int gameLevel;

	public bool OnePadSkill;

	public float AutoDelay;

	public bool mbGameOver;

	public bool IsDefenseMode;

	public bool IsInRaidZone;

	public int NetId;

	public long RaidStatus;

	public bool QuitRequested;

	public bool keepScreenOn;

	public int playMaxTryCnt;

	public bool gyq;

	public bool IsKind18Disabled;

	public SdVersion SdVersion;

	public bool ShortRetry;

	public bool UseLongIdleWait;

	public long TotalScore;

	public long TotalTickets;

	public long DefenseTokens;

	public long RareTokens;

	public bool FilterChatWords = true;

	public bool UseLowQualityMonsterSprite;

	public int EventTicketCount;

	/// <summary>
	/// Exposed through PlayerId and saved as "nPlayerID". Like the other wrapper fields it is
	/// created here, so every property can read Value without a null check.
	/// </summary>
	private SecureLong playerId = new SecureLong();

	private SecureLong gameId = new SecureLong();

	private string playerName = string.Empty;

	private bool reviewEnabled;

	private ProtectedInt gemBalance = new ProtectedInt();

	private SecureLong coinCount = new SecureLong();

	private ProtectedInt keyCount = new ProtectedInt();

	private ProtectedInt herbCount = new ProtectedInt();

	private ProtectedInt shardCount = new ProtectedInt();

	private ProtectedInt legendKeyCount = new ProtectedInt();

	private ProtectedInt rewardStage = new ProtectedInt();

	private SecureLong stoneCount = new SecureLong();

	private ProtectedInt shopLevel = new ProtectedInt();

	private ProtectedInt mailCount = new ProtectedInt();

	private ProtectedInt chestCount = new ProtectedInt();

	private ProtectedInt notifyLevel = new ProtectedInt();

	private ProtectedInt chatLevel = new ProtectedInt();

	private bool musicMute;

	private bool soundMute;

	private bool hasPendingGift;

	/// <summary>
	/// Starts true, matching the SetJson fallback for "bCostume".
	/// </summary>
	private bool costumeEnabled = true;

	private bool hideHitEffect;

	private int damageDisplay;

	/// <summary>
	/// Both volumes start at 1, matching the SetJson fallbacks. GetJson writes them with the "#.0"
	/// format.
	/// </summary>
	private float musicVolume = 1f;

	private float soundVolume = 1f;

	private ProtectedInt equipSetIndex = new ProtectedInt();

	private ProtectedInt classSetIndex = new ProtectedInt();

	private ProtectedInt statSetIndex = new ProtectedInt();

	private bool review;

	private bool gameCenterEnabled;

	private ProtectedInt maxHunt = new ProtectedInt();

	private SecureLong timeAttackCount = new SecureLong();

	private SecureLong monthlyGems = new SecureLong();

	private SecureLong weeklyCount = new SecureLong();

	private SecureLong expGain = new SecureLong();

	private SecureLong purchaseDate = new SecureLong();

	private ProtectedInt dropCount = new ProtectedInt();

	private ProtectedInt extraSlot = new ProtectedInt();

	private SecureLong gemCount = new SecureLong();

	private SecureLong dailyCount = new SecureLong();

	private ProtectedInt itemSlot = new ProtectedInt();

	private SecureLong lastUpdateTime = new SecureLong();

	private SecureLong runeCount = new SecureLong();

	private SecureLong bonus = new SecureLong();

	private ProtectedInt storyStage = new ProtectedInt();

	private SecureLong diamondCount = new SecureLong();

	private ProtectedInt arenaLevel = new ProtectedInt();

	private ProtectedInt pvpLevel = new ProtectedInt();

	private SecureLong arenaPoints = new SecureLong();

	private ProtectedInt guideStep = new ProtectedInt();

	private SecureLong expPoints = new SecureLong();

	private ProtectedInt dungeonCount = new ProtectedInt();

	private SecureLong ticketExpire = new SecureLong();

	private ProtectedInt heroSlot = new ProtectedInt();

	private bool lowQuality;

	private bool screenSystemSetting;

	private bool showTutorial = true;

	private bool showOtherPlayers = true;

	private ProtectedInt lastHuntModeLevel = new ProtectedInt();

	private ProtectedInt iceDungeonLevel = new ProtectedInt();

	private ProtectedInt lastBossModeLevel = new ProtectedInt();

	/// <summary>
	/// Built with 1, which matches the SetJson fallback of 1 for "nAfterAutoHuntAlarm".
	/// </summary>
	private ProtectedInt afterHuntAlarm = new ProtectedInt(1);
}
