/*
 * Stage-specific behaviour hangs off virtual callbacks that receive a StageController or player;
 * most are empty, so subclasses override only what they need. A protected phase value is readable
 * through CurrentPhase. The result callback restores game speed, stops music, marks run stats
 * ready and reports a suspicious damage ratio through SendHack.
 */
using MessageDef;
using UnityEngine;

public class StageHooks
{

	public enum StagePhase
	{
		Lobby, Hunt, IceDungeon, Boss, Legend, Raid, Pvp, Defense, NotDefenseServer, RankDungeon, TrainingGround,
		Init, Ready, Start, Playing, Pause, Resume, BossAppear, BossDead, Clear, Bonus, Fail, Retry, Result, End,
		ShowDefenceMainPanel, ShowDefenceEnemyHPRateUpPanel, SetAntiMacroPanelPosition
	}


	/// <summary>
	/// Protected so subclasses can update it; CurrentPhase only reads it.
	/// </summary>
	protected StageHooks.StagePhase phaseState;


	public virtual void GiveStageBuff(PlayerCharacter player)
	{
	}


	public virtual void OnLoadMap(StageController stage)
	{
	}


	public virtual bool IsBuffImmune(StageController stage, PlayerCharacter player, int buffId)
	{
		return false;
	}


	public virtual void OnPlayingRun(StageController stage)
	{
	}


	public virtual void SpawnEnemy(StageController stage, Vector3 position)
	{
	}


	public virtual void GameStart(StageController stage)
	{
	}


	public virtual void OnPauseStart(StageController stage)
	{
	}


	public virtual void SpawnBoss(StageController stage, Vector3 position)
	{
	}


	public virtual void OnReadyStart(StageController stage)
	{
	}


	public StageHooks.StagePhase CurrentPhase
	{

		get
		{
			return phaseState;
		}
	}

	public virtual void OnEndStart(StageController stage)
	{
	}


	public virtual void OnNotifyBossDie(StageController stage)
	{
	}

	public StageHooks()
	{
	}


	public virtual void InitBoss(PlayerCharacter player, MonsterData monster)
	{
	}


	public virtual void OnResultStart(StageController stage)
	{
		// Restores normal game speed before results show.
		Time.timeScale = 1f;
		SoundManager.Instance.StopBGM();
		stage.RunStats.IsReady = true;
		// Damage per unit of Height, cast to long after dividing; for example 1000 damage over
		// Height 10 gives 100.
		long num = (long)(stage.RunStats.TotalDamage / stage.RunStats.Height);
		// Reaching the cap counts too, so a ratio equal to MaxExpCap is reported.
		if (GameDataTables.MaxExpCap <= num)
		{
			this.SendHack(2, (int)num);
		}
	}


	public virtual void AskQuitInGame()
	{
	}


	public virtual void OnPlayingStart(StageController stage)
	{
	}

	public void SendHack(int type, int value)
	{
		// Packs the report type and value into one message sent over the login connection.
		Send_Msg_C_Hack message = new Send_Msg_C_Hack();
		message.type = type;
		message.value = value;
		GameContext.LoginNetwork.Send(message);
	}
}
