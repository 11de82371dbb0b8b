/*
 * Runs a series of automatic rounds in hunt, ice dungeon, boss and legend play. A Play method
 * clears the run's counters, sets isRunning and works out the round limit. Each
 * "EVENT_NotifyGameResult" either schedules the next replay through the ResultPanel or ends the
 * run with an alarm. The ByAuto methods add one to the round count and send the server a request
 * for the matching mode. AddHuntResultInfo adds each result to totals that can be read back
 * through the properties.
 */
using UnityEngine;
using System.Collections;
using MessageDef;


public class AutoPlayManager : MonoBehaviour
{
	public int hits { get { return m_Hits.Value; } set { m_Hits.Value = value; } }
	
	public bool isRunning;

	private ProtectedInt m_Round = new ProtectedInt();
	private ProtectedInt m_RoundLimit = new ProtectedInt();
	private ProtectedInt m_Stage = new ProtectedInt();
	private ProtectedInt m_SavedRound = new ProtectedInt();
	private ProtectedInt m_SavedStage = new ProtectedInt();
	private SecureFloat m_HuntExp = new SecureFloat();
	private ProtectedInt m_MaxHunt = new ProtectedInt();
	private SecureLong m_TotalGold = new SecureLong();
	private ProtectedInt m_KillTotal = new ProtectedInt();
	private ProtectedInt m_BossKillTotal = new ProtectedInt();
	private ProtectedInt m_Hits = new ProtectedInt();
	private SecureFloat m_LevelExp = new SecureFloat();

	/// <summary>
	/// Gets the instance lazily: it first looks for an AutoPlayManager in the scene and otherwise
	/// creates a GameObject named "AutoManager" with one attached.
	/// </summary>
	public static AutoPlayManager Instance
	{
		get
		{
			if (s_Intance == null)
			{
				s_Intance = GameObject.FindObjectOfType<AutoPlayManager>();
				if (s_Intance == null)
				{
					GameObject go = new GameObject("AutoManager");
					s_Intance = go.AddComponent<AutoPlayManager>();
				}
			}

			return s_Intance;
		}
	}

	static AutoPlayManager s_Intance;

	public int stage
	{
		get { return m_Stage.Value; }
		set { m_Stage.Value = value; }
	}

	/// <summary>
	/// ResetLogInfo runs first because it sets roundLimit to zero. With playMaxTryCnt 5, the no-ads
	/// purchase and ticket 2, the limit is 10 + 5 + 10 + 20 = 45. Round starts at 1, so the first
	/// round counts as already played.
	/// </summary>
	public void PlayIceDungeon()
	{
		ResetLogInfo();
		isRunning = true;
		round = 1;
		stage = 0;
		roundLimit = 10 + GameContext.Options.playMaxTryCnt;
		if( MonetizationManager.Instance.HasNoAds() )
		{
			roundLimit += 10;
		}

		if( GameContext.Options.HasTicket( 2 ) )
		{
			roundLimit += 10;
			roundLimit += 10;
		}
	}

	public void AskStop()
	{
		SoundManager.Instance.PlaySND( "Error", 0f );
		MessagePopup.SimpleYesNoMsg( "#MSG_STOP_AUTOPLAY", OnAskStopResult );
	}

	/// <summary>
	/// Does nothing unless a run is active and rounds remain. With roundLimit 10 and round 10 it
	/// returns, so round never passes the limit here. The drop-rate tracker is reset before each
	/// request, and buff is sent as 1 only when the multiplier is above 1.
	/// </summary>
	public void PlayIceDungeonByAuto()
	{
		if( !isRunning )
		{
			return;
		}

		if( roundLimit <= round )
		{
			return;
		}
		round++;

		BuffManager.DropRate.Tracker.Reset();
		UiPanel.Show( "LoadingPanel" );

		MessageDef.Send_Msg_C_PlayIceDungeon msg = new MessageDef.Send_Msg_C_PlayIceDungeon();
		msg.type = 1;
		msg.try_level = GameContext.ClientHandler.selectedGoldDungeonLevel;
		msg.buff = ( BuffManager.DropRate.Multiplier > 1f ) ? 1 : 0;
		GameContext.LoginNetwork.Send( msg );
	}

	/// <summary>
	/// Works out the limit the same way as PlayIceDungeon.
	/// </summary>
	public void PlayHunt()
	{
		ResetLogInfo();
		isRunning = true;
		round = 1;
		stage = 0;
		roundLimit = 10 + GameContext.Options.playMaxTryCnt;
		if( MonetizationManager.Instance.HasNoAds() )
		{
			roundLimit += 10;
		}
		
		if( GameContext.Options.HasTicket( 2 ) )
		{
			roundLimit += 10;
			roundLimit += 10;
		}
	}

	/// <summary>
	/// After the first delay it keeps waiting in 4-second steps while "MsgPanel" is shown. If
	/// Replay fails, Stop is called with false so that the CoVibrate coroutine just started keeps
	/// running.
	/// </summary>
	IEnumerator CoPlayAfter( float delay )
	{
		yield return new WaitForSeconds( delay );

		while( UiPanel.IsShow( "MsgPanel" ) )
		{
			delay = 4f;
			yield return new WaitForSeconds( delay );
		}

		if( isRunning )
		{
			UiPanel panel = UiPanel.Manager.GetPanel( "ResultPanel" );
			if( null != panel )
			{
				if( ( ( ResultPanel )panel ).Replay( true ) )
				{
					round++;
				}
				else
				{
					StartCoroutine( "CoVibrate" );
					Stop( false );
				}
			}
		}
	}

	IEnumerator CoVibrate()
	{
		// Any AfterHuntAlarm other than 1 or 2 gives no alarm. Otherwise there are four pulses, one
		// second apart.
		if( GameContext.Options.AfterHuntAlarm == 1 )
		{
			yield return new WaitForEndOfFrame();
			for( int i = 0; i < 4; i++ )
			{
				if( i > 0 )
				{
					yield return new WaitForSeconds( 1f );
				}
				Handheld.Vibrate();
			}
		}
		else if( GameContext.Options.AfterHuntAlarm == 2 )
		{
			yield return new WaitForEndOfFrame();
			for( int i = 0; i < 4; i++ )
			{
				if( i > 0 )
				{
					yield return new WaitForSeconds( 1f );
				}
				SoundManager.Instance.PlaySNDForce( "Alarm" );
			}
		}

		// Sets the sleep timeout back to the system setting when the keep-screen-on option is
		// enabled.
		if( GameContext.Options.keepScreenOn )
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	/// <summary>
	/// The early return means the stop event fires at most once per run.
	/// </summary>
	public void Stop( bool stopCoroutines = true )
	{
		if( !isRunning )
		{
			return;
		}

		isRunning = false;
		if( stopCoroutines )
		{
			StopAllCoroutines();
		}

		EventDispatcher.Instance.FireEvent( true, "EVENT_NotifySuccessivePlayStop" );
	}

	/// <summary>
	/// Legend runs always allow 10 rounds.
	/// </summary>
	public void PlayLegend()
	{
		ResetLogInfo();
		isRunning = true;
		roundLimit = 10;
		round = 1;
		stage = 0;
	}

	public bool isRoundComplete
	{
		get { return roundLimit <= round; }
	}

	public float levelExpValue
	{
		get { return m_LevelExp.Value; }
		set { m_LevelExp.Value = value; }
	}

	public long totalGoldValue
	{
		get { return m_TotalGold.Value; }
	}

	public int killTotal
	{
		get { return m_KillTotal.Value; }
	}

	public int bossKillTotal
	{
		get { return m_BossKillTotal.Value; }
	}

	public float huntExpValue
	{
		get { return m_HuntExp.Value; }
	}

	public int maxHuntValue
	{
		get { return m_MaxHunt.Value; }
	}

	public int savedRound
	{
		get { return m_SavedRound.Value; }
		set { m_SavedRound.Value = value; }
	}

	public int savedStage
	{
		get { return m_SavedStage.Value; }
		set { m_SavedStage.Value = value; }
	}

	/// <summary>
	/// Round and stage are copied into the saved values even when apply is false. The highest Tier
	/// seen is kept as the maximum hunt. Durability is added both to the gold total and, cast to
	/// int, to hits.
	/// </summary>
	public void AddHuntResultInfo( Session result, bool apply = true )
	{
		m_SavedRound.Value = m_Round.Value;
		m_SavedStage.Value = m_Stage.Value;
		if( apply )
		{
			m_HuntExp.Value += result.Height;

			if( m_MaxHunt.Value < result.Tier )
			{
				m_MaxHunt.Value = result.Tier;
			}

			m_TotalGold.Value += result.Durability;
			m_KillTotal.Value += result.Reserve;
			if( result.IsEnabled )
			{
				m_BossKillTotal.Value++;
			}

			hits += (int)result.Durability;
			// 경험치 증가
			levelExpValue += GameDataTables.Instance.GetExpPercentageOnCurLevel( GameContext.Options.RewardStage, GameContext.Options.StoneCount - result.Level, result.Level );
		}
	}

	public void PlayHuntByAuto()
	{
		if( !isRunning )
		{
			return;
		}

		if( roundLimit <= round )
		{
			return;
		}
		round++;

		BuffManager.DropRate.Tracker.Reset();
		UiPanel.Show( "LoadingPanel" );

		MessageDef.Send_Msg_C_PlayHuntMode msg = new MessageDef.Send_Msg_C_PlayHuntMode();
		msg.type = 1;
		msg.try_level = GameContext.ClientHandler.huntingChallengeLev;
		msg.buff = ( BuffManager.DropRate.Multiplier > 1f ) ? 1 : 0;
		GameContext.LoginNetwork.Send( msg );
	}

	/// <summary>
	/// Every start method calls this before it sets round and roundLimit.
	/// </summary>
	void ResetLogInfo()
	{
		m_Round.Value = 0;
		m_RoundLimit.Value = 0;
		m_Stage.Value = 0;
		hits = 0;
		levelExpValue = 0f;
		m_SavedRound.Value = 0;
		m_SavedStage.Value = 0;
		m_Stage.Value = 0;
		m_HuntExp.Value = 0f;
		m_MaxHunt.Value = 0;
		m_TotalGold.Value = 0L;
		m_KillTotal.Value = 0;
		m_BossKillTotal.Value = 0;
	}

	/// <summary>
	/// Results only count during an active run in one of the four modes. When rounds remain, the
	/// next play is scheduled 4 seconds later. Otherwise the alarm plays and isRunning is cleared
	/// directly, without Stop, so no stop event is fired from here.
	/// </summary>
	void OnNotifyGameResult()
	{
		if( isRunning )
		{
			if( GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon()
				|| GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsLegendMode() )
			{
				if( round < roundLimit )
				{
					StartCoroutine( "CoPlayAfter", 4f );
				}
				else
				{
					StartCoroutine( "CoVibrate" );
					isRunning = false;
				}
			}
		}
	}

	/// <summary>
	/// A tryLimit of 1 or less allows no automatic rounds, because round already starts at 1.
	/// </summary>
	public void PlayBoss( int tryLimit )
	{
		ResetLogInfo();
		isRunning = true;
		roundLimit = tryLimit;
		round = 1;
		stage = 0;
	}

	public int round
	{
		get { return m_Round.Value; }
		set { m_Round.Value = value; }
	}

	public int roundLimit
	{
		get { return m_RoundLimit.Value; }
		set { m_RoundLimit.Value = value; }
	}

	/// <summary>
	/// The listener is added here and removed in OnDisable, so results are handled only while the
	/// component is enabled.
	/// </summary>
	void OnEnable()
	{
		EventDispatcher.Instance.AddListener( "EVENT_NotifyGameResult", OnNotifyGameResult );
	}

	void OnAskStopResult( int answer )
	{
		// Only an answer of 1 stops the run, and it also stops any pending coroutines.
		if( answer == 1 )
		{
			Stop( true );
		}
	}

	public void PlayBossByAuto()
	{
		if( !isRunning )
		{
			return;
		}

		if( roundLimit <= round )
		{
			return;
		}
		round++;

		BuffManager.DropRate.Tracker.Reset();
		UiPanel.Show( "LoadingPanel" );

		// Boss requests use type 4 and also send the current key and coin counts.
		MessageDef.Send_Msg_C_PlayBossMode msg = new MessageDef.Send_Msg_C_PlayBossMode();
		msg.type = 4;
		msg.key = GameContext.Options.KeyCount;
		msg.try_level = GameContext.ClientHandler.selectedBossDungeonLevel;
		msg.gold = GameContext.Options.CoinCount;
		msg.buff = ( BuffManager.DropRate.Multiplier > 1f ) ? 1 : 0;
		GameContext.LoginNetwork.Send( msg );
	}

	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener( "EVENT_NotifyGameResult", OnNotifyGameResult );
	}
} 
