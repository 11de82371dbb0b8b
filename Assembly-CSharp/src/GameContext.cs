/*
 * Holds the game's process-wide state as static fields, including scene objects, three network
 * managers, event listeners, options, server list and UI flags, plus time and language helpers.
 * Time handling centers on ServerTimeOffset: SetServerTime sets it from a server timestamp,
 * GetUniversalTime, GetLocalTime and GetKorTime add it to the device clock, and CheckDateHack
 * measures the corrected time elapsed since LastServerSyncTime. Language handling maps between
 * UnityEngine.SystemLanguage and display names and accepts only names present in
 * GameInfo.Languages. Nothing here is instance state; every member is shared by all callers.
 */
using UnityEngine;

public class GameContext
{
	#region Static Unity Component
	/// <summary>
	/// Starts null and is assigned elsewhere; readers must tolerate null until then.
	/// </summary>
	public static UnityEngine.GameObject MainCanvasObject = null;

	/// <summary>
	/// OnDisconnect forwards to this handler and does nothing while it is null.
	/// </summary>
	public static StageController ClientHandler = null;
	// 네트워크.
	public static ConnectionManager PanelHandler = null;
	// 설정 정보.
	public static PlayerProfile2 Options = new PlayerProfile2();
	public static bool IsPaused = false;
	public static bool IsLoading = false;
	// 마지막 Touch
	public static Vector2 TouchPosition = Vector2.zero;
	public static bool IsTouchActive = false;
	// Network Manager
	public static meldelin.NetworkManager LoginNetwork = new meldelin.NetworkManager();
	public static meldelin.NetworkManager GameNetwork = new meldelin.NetworkManager();
	public static meldelin.NetworkManager ChatNetwork = new meldelin.NetworkManager();
	// Event manager
	public static NetworkEventHandler ChatService = new NetworkEventHandler();
	public static ChatNetworkListener ItemService = new ChatNetworkListener();
	public static RaidEventListener MissionService = new RaidEventListener();
	public static ItemInventory.Item Loader = null;
    public static bool IsInitialized = false;
    public static bool IsConnected = false;
    public static int ReconnectCount = 0;
    public static bool ShowChatLevel = false;
    #endregion

	#region Page
	// 페이지 상태
    public static ConnectionController CurrentGameMode = ConnectionController.Instance;
    #endregion

	#region Combat Server Info
	// 전투 서버리스트
    public static System.Collections.Generic.List<SettingsRecord> ServerList = new System.Collections.Generic.List<SettingsRecord>();
    public static SettingsRecord SelectedServer = null;
    public static bool IsServerSelectionOpen = false;
    public static bool IsLoginPending = false;
    public static bool IsChatReady = false;
    #endregion

	#region Create Object
    public static UnityEngine.GameObject LoadingImageObject = null;
    public static UnityEngine.GameObject PopupObject = null;
    #endregion

	#region Time Info
    /// <summary>
    /// Created with DateTimeKind.Unspecified; ToLocalTime treats such values as UTC, which the
    /// local-time conversions below rely on.
    /// </summary>
    public static System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
    /// <summary>
    /// Zero until SetServerTime succeeds, so the corrected clocks equal the device clock before the
    /// first sync.
    /// </summary>
    public static System.TimeSpan ServerTimeOffset = new System.TimeSpan(0);
    
    /// <summary>
    /// Starting at the epoch makes a non-forced CheckDateHack before any sync see a huge elapsed
    /// time and return true.
    /// </summary>
    public static System.DateTime LastServerSyncTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
    public static System.TimeSpan LastDateCheckElapsed = new System.TimeSpan(0);
    /// <summary>
    /// Used only by GetKorTimeToLocalTime; the other Korean-time helpers add a fixed 9 hours and
    /// ignore this field.
    /// </summary>
    public static System.TimeSpan KoreaTimeZoneOffset = new System.TimeSpan(9, 0, 0);
    #endregion

    #region Time
    // 유니버셜 타임 == 서버시간(UTC)
    public static long UniversalTimeToUnixTimeStamp()
    {
        // UtcNow already has Utc kind, so ToUniversalTime leaves it unchanged; the device clock is
        // used without ServerTimeOffset, and the cast truncates, e.g. 1.9 seconds gives 1.
        return (long)(System.DateTime.UtcNow.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }
    public static long UniversalTimeToUnixTimeStampMilliSec()
    {
        return (long)(System.DateTime.UtcNow.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
    }
    /// <summary>
    /// Offset is server time minus device UTC: a server 100 seconds ahead gives +100 s, which
    /// GetUniversalTime then adds. Beyond ±180 seconds it returns false without refreshing
    /// LastServerSyncTime; exactly 180 is accepted.
    /// </summary>
    public static bool SetServerTime(long timestamp)
    {
        ServerTimeOffset = UnixTimeStampToUniversalTime(timestamp) - System.DateTime.UtcNow;
        if (ServerTimeOffset.TotalSeconds < -180 || 180 < ServerTimeOffset.TotalSeconds)
        {
            return false;
        }
        LastServerSyncTime = GetUniversalTime();
        return true;
    }
    // DateTime == 한국시간(UTC + 9:00)
    public static long UniversalTimeToUnixTimeStamp(System.DateTime target)
    {
        // ToUniversalTime converts a Local or Unspecified target from device local time and leaves
        // a Utc target as it is.
        return (int)(target.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }
    public static bool IsValidLanguage( string lang )
	{
		for( int i=0; i < GameInfo.Languages.Length; ++i )
		{
			// String.CompareTo is culture-sensitive; a null lang compares as smaller, so the loop
			// finds no match and returns false.
			if( GameInfo.Languages[i].CompareTo( lang ) == 0 )
			{
				return true;
			}
		}
		
		return false;
	}

	public static void LoadLogoScene()
	{
		// The game connection is shut down before the Logo scene loads; login and chat connections
		// are left as they are.
		GameNetwork.Shutdown();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Logo");
	}

    public static void OnDisconnect()
	{
        if (null != ClientHandler)
        {
            ClientHandler.OnDisconnect();
        }
	}

    public static void SetDefaultLanguage()
    {
        string language = string.Empty;
        // A negative saved option means no explicit choice, so the device language is used;
        // unsupported languages map to "English" either way.
        if (0 <= GameContext.Options.Language)
        {
            language = GetSystemLanguageToString((UnityEngine.SystemLanguage)GameContext.Options.Language);
        }
        else
        {
            language = GetSystemLanguageToString(UnityEngine.Application.systemLanguage);
        }

        for (var i = 0; i < GameInfo.Languages.Length; i++)
        {
            if (GameInfo.Languages[i].CompareTo(language) == 0)
            {
                GameInfo.CurrentLanguage = language;
                return;
            }
        }
        // When the name is absent from GameInfo.Languages, the option is reset to English and
        // index 1 is taken directly, so GameInfo.Languages needs at least two entries.
        GameContext.Options.Language = (int)UnityEngine.SystemLanguage.English;
        GameInfo.CurrentLanguage = GameInfo.Languages[1];
    }
    
    public static string GetLocalizeString(string localizeKey)
    {
        return GameInfo.Get(localizeKey);
    }

    public static bool IsKorServer()
    {
        // ServerId 0 or 1, or any negative value, counts as Korean; 2 and above do not.
        return GameContext.Options.ServerId < 2;
    }

    public static System.DateTime GetLocalTime()			// 로컬시간
	{
        return System.DateTime.Now.Add(ServerTimeOffset);
	}

    public static int GetStringToSystemLanguage(string language)
    {
        // Inverse of GetSystemLanguageToString for its four names; anything else returns English,
        // and a null language throws at the first CompareTo.
        if (language.CompareTo("English") == 0)
        {
            return (int)UnityEngine.SystemLanguage.English;
        }
        else if (language.CompareTo("한국어") == 0)
        {
            return (int)UnityEngine.SystemLanguage.Korean;
        }
        else if (language.CompareTo("繁體中文") == 0)
        {
            return (int)UnityEngine.SystemLanguage.ChineseTraditional;
        }
        else if (language.CompareTo("日本語") == 0)
        {
            return (int)UnityEngine.SystemLanguage.Japanese;
        }
        return (int)UnityEngine.SystemLanguage.English;
    }
    // 실제 게임 서버에 연결된 기준 시간
    // 실제 게임 서버에 연결된 시간을 checkForDateHack로 전달하면 계산을 해서 시간차이를 계산해 놓는다.
    public static System.DateTime GetUniversalTime()
    {
        return System.DateTime.UtcNow.Add(ServerTimeOffset);
    }

    private static string GetSystemLanguageToString(UnityEngine.SystemLanguage systemLanguage)
    {
        // These four names must stay in step with GetStringToSystemLanguage and the entries of
        // GameInfo.Languages, or SetDefaultLanguage falls back to index 1.
        switch (systemLanguage)
        {
            case UnityEngine.SystemLanguage.English:
                return "English";
            case UnityEngine.SystemLanguage.Korean:
                return "한국어";
            case UnityEngine.SystemLanguage.ChineseTraditional:
                return "繁體中文";
            case UnityEngine.SystemLanguage.Japanese:
                return "日本語";
            default:
                return "English";
        }
    }
    public static void FireMissionTriger(int category, float amount)
    {
        var mscf = new MissionManager.MissionUpdateArgs();
        mscf.MissionId = category;
        mscf.Amount = amount;
        MissionManager.Mission mission = MissionManager.Instance.GetMission();
        if (mission != null)
        {
            // The current mission, if any, is updated first; the event below is fired whether or
            // not a mission exists, under a literal name rather than a GameConstants entry.
            mission.UpdateInfo(mscf.MissionId, mscf.Amount);
        }
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMissionInfo", mscf);
    }
    public static System.DateTime UnixTimeStampToUniversalTime(double unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp);
    }

    public static SettingsRecord GetServerInfo(int index)
	{
		for( int i=0; i < ServerList.Count; ++i )
		{
			// Matches on the record's Id, not its position in the list; the first match wins and
			// null means no record has that Id.
			if( index == ServerList[i].Id )
			{
				return ServerList[i];
			}
		}
		
		return null;
	}

    public static System.DateTime GetKorTimeToLocalTime(System.DateTime target)		// 한국 서버기준시간을 클라이언트 타임존으로 변경한다.
	{
        // Subtracting 9 hours yields an Unspecified value that ToLocalTime treats as UTC; e.g.
        // 18:00 Korean becomes 09:00 UTC, then device local time.
        return target.Subtract(KoreaTimeZoneOffset).ToLocalTime();
    }

    public static System.DateTime GetKorTime()		// 한국 시간
	{
        return System.DateTime.UtcNow.Add(ServerTimeOffset).AddHours(9);
	}

	public static long GenerateUniqueKey()
	{
		var guid = System.Guid.NewGuid().ToByteArray();
		// Takes the first 8 of the GUID's 16 bytes in machine byte order, so the key can be any
		// long, negative included.
		return System.BitConverter.ToInt64(guid, 0);
	}

	public static string GetDBDateTime()
	{
		// Short date and long time formats follow the current culture, so the quoted text differs
		// between devices.
		return "\"" + GameContext.GetLocalTime().ToShortDateString() + " " + GameContext.GetLocalTime().ToLongTimeString() + "\"";
	}

    public static System.DateTime UnixTimeStampToLocalTime(double unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();
    }

    public static System.DateTime UnixTimeStampToKorTime(double unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp).AddHours(9);
    }

    public static System.DateTime UnixTimeStampToLocalTime(long unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();
    }
    public static bool CheckDateHack(int maxSecond = 120, bool isForce = false)
    {
        if (!isForce)
        {
            LastDateCheckElapsed = GetUniversalTime() - LastServerSyncTime;
            // A negative elapsed time means the corrected clock is now earlier than the last sync
            // point.
            if (LastDateCheckElapsed.TotalSeconds < 0)
            {
                return true;
            }
            // Example: maxSecond 120, last sync 130 s ago returns true and keeps the old sync
            // point, so later calls stay true until a forced call or a successful SetServerTime;
            // at 100 s it returns false and resets the point.
            if (maxSecond < LastDateCheckElapsed.TotalSeconds)
            {
                return true;
            }
        }
        LastServerSyncTime = GetUniversalTime();
        return false;
    }

    public static System.DateTime UnixTimeStampToUniversalTime(long timestamp)
    {
        return UnixEpoch.AddSeconds(timestamp);
    }

    public static string RemainTimeString(System.TimeSpan target)
	{
		// Seconds are dropped and "#0" prints at least one digit, so 45 seconds gives "0m" and 1
		// day 2 hours 3 minutes gives "1d 2h 3m".
		if( 0 < target.Days )
		{
			return target.Days.ToString("#0") + "d " + target.Hours.ToString("#0") + "h " + target.Minutes.ToString("#0") + "m";
		}
		else if( 0 < target.Hours )
		{
			return target.Hours.ToString("#0") + "h " + target.Minutes.ToString("#0") + "m";
		}
		else
		{
			return target.Minutes.ToString("#0") + "m";
		}
    }
    public static System.DateTime UnixTimeStampToKorTime(long unixTimeStamp)
    {
        // The timestamp is already absolute, so no server offset is applied; the 9 hours are fixed
        // and the result has Unspecified kind.
        return UnixEpoch.AddSeconds(unixTimeStamp).AddHours(9);
    }
    #endregion
}
