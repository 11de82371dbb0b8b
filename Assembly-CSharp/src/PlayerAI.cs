/*
 * Drives a player-side character with a state machine: per-frame decisions turn into Input,
 * Offset, CurrentAction and finally Velocity passed to Body.Move. Init picks a combat set of
 * states for locally owned, special, companion or network-ready bodies, and a town set for the
 * rest; the PlayerAI_<state>_start/_run methods hold each state's logic. The combat cycle runs
 * idle, search, trace, attack and getout, returning to search or idle; the town cycle runs idle,
 * search, roam and back to idle. Shared fields (idleTime, target_, Offset, getSkill) carry data
 * between states, so the order in which states run matters.
 */
using UnityEngine;

public class PlayerAI : EnemyBehaviour
{
	/// <summary>
	/// Init must call fsm.Init(this) before the first ChangeState.
	/// </summary>
	private StateMachine3<PlayerAI> fsm = new StateMachine3<PlayerAI>();

	/// <summary>
	/// Filled by Init; roamState stays null in the combat set.
	/// </summary>
	private Lifecycle<PlayerAI> idleState;
	private Lifecycle<PlayerAI> roamState;
	private Lifecycle<PlayerAI> searchState;
	private Lifecycle<PlayerAI> traceState;
	private Lifecycle<PlayerAI> attackState;
	private Lifecycle<PlayerAI> getoutState;
	/// <summary>
	/// One countdown shared by every state: each _start sets it and each _run subtracts
	/// Time.deltaTime, so a state change restarts it.
	/// </summary>
	private float idleTime;

	private PlayerCharacter target_;
	/// <summary>
	/// Set to 30 in Init; SearchTarget compares squared distances against its square, 900.
	/// </summary>
	private float target_far_;
	/// <summary>
	/// Squared distance threshold set in attack_start and read by IsNearbyEnemy.
	/// </summary>
	private float very_near_;
	private bool getOut;
	private float getTime;
	/// <summary>
	/// -1 means no skill chosen; FireSkill overwrites it.
	/// </summary>
	private int getSkill;

	public void PlayerAI_idle_start()
	{
		idleTime = 0.5f;
		Input = Vector3.zero;
		MaxOffsetX = 1f;
	}

	public void PlayerAI_idle_run()
	{
		// In hunt, ice dungeon, boss and legend modes a ready body walks right and returns early.
		// A body that is not ready stops and falls through to the ownership checks below. Boss
		// mode also requires boss_mode_ready_on to be false.
		if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon())
		{
			if (GameContext.ClientHandler.IsReady())
			{
				Input.x = 1f;
				return;
			}
			else
			{
				Input = Vector3.zero;
			}
		}
		else if (GameContext.ClientHandler.IsBossMode())
		{
			if (GameContext.ClientHandler.IsReady() && !GameContext.ClientHandler.boss_mode_ready_on)
			{
				Input.x = 1f;
				return;
			}
			else
			{
				Input = Vector3.zero;
			}
		}
		else if (GameContext.ClientHandler.IsLegendMode())
		{
			if (GameContext.ClientHandler.IsReady())
			{
				Input.x = 1f;
				return;
			}
			else
			{
				Input = Vector3.zero;
			}
		}

		// The local body only counts down toward search while auto-playing in a playing state.
		// Without a target, outside tutorial and objective missions, it walks right instead.
		if (Body.IsOwnedByLocalPlayer)
		{
			if (GameContext.ClientHandler.IsLobbyMode())
			{
				Input = Vector3.zero;
			}
			else if (Body.IsAutoPlay && GameContext.ClientHandler.IsPlaying())
			{
				if (GameContext.ClientHandler.IsTrainingGround())
				{
					Input = Vector3.zero;

					idleTime -= Time.deltaTime;
					if (idleTime <= 0f)
					{
						fsm.ChangeState(searchState);
					}
				}
				else if (target_ == null && !GameContext.ClientHandler.IsTutorialMode && !GameContext.ClientHandler.mission_with_objective)
				{
					Input.x = 1f;
				}
				else
				{
					Input = Vector3.zero;

					idleTime -= Time.deltaTime;
					if (idleTime <= 0f)
					{
						fsm.ChangeState(searchState);
					}
				}
			}
		}
		else if (Body.IsSpecialRole || Body.IsCompanionState)
		{
			idleTime -= Time.deltaTime;
			if (idleTime <= 0f)
			{
				fsm.ChangeState(searchState);
			}

			if (GameContext.ClientHandler.IsPlaying() && target_ == null && Body.Leader != null)
			{
				if (GameContext.ClientHandler.IsLobbyMode() || GameContext.ClientHandler.characters_.Count == 0)
				{
					Input = Body.Leader.transform.localPosition - Body.transform.localPosition;
					Input.y = 0f;
					Input.z = 0f;

					if (Input.sqrMagnitude < Body.GetPuppetDistance())
					{
						Input = Vector3.zero;
					}

					if (Body.IsGrounded && Body.AttackPhase < Body.Leader.AttackPhase)
					{
						CurrentAction |= PlayerCharacter.ActionFlags.JUMP;
					}
				}
			}
		}
		else if (Body.IsNetReady)
		{
			// Network-driven bodies take no local input; NetRun moves them, and this branch never
			// leaves idle.
			Input = Vector3.zero;
		}
		else
		{
			idleTime -= Time.deltaTime;
			if (idleTime <= 0f)
			{
				fsm.ChangeState(searchState);
			}
		}
	}

	public void PlayerAI_search_start()
	{
		// The target is cleared first, so a special or companion body outside play finds nothing
		// and search_run sends it back to idle.
		target_ = null;
		if (Body.IsSpecialRole || Body.IsCompanionState)
		{
			if (!GameContext.ClientHandler.IsPlaying())
			{
				return;
			}
		}
		if (0 < GameContext.ClientHandler.characters_.Count)
		{
			SearchTarget();
		}
	}

	public void PlayerAI_search_run()
	{
		// Search resolves in a single run.
		if (target_ != null)
		{
			fsm.ChangeState(traceState);
		}
		else
		{
			fsm.ChangeState(idleState);
		}
	}

	public void PlayerAI_trace_start(bool reset = false)
	{
		// Trace gives up and returns to idle after one second.
		idleTime = 1f;
		MaxOffsetX = 1f;
	}

	public void PlayerAI_trace_run(bool parry = false)
	{
		idleTime -= Time.deltaTime;
		if (idleTime <= 0f)
		{
			fsm.ChangeState(idleState);
			return;
		}

		if (target_ == null || target_.IsDead)
		{
			target_ = null;
			fsm.ChangeState(idleState);
			return;
		}

		// Offset is kept for attack_run's range check and getout_start's retreat direction.
		Offset = target_.transform.localPosition - Body.transform.localPosition;

		if (Body.IsInAttackRange(Offset.sqrMagnitude))
		{
			fsm.ChangeState(attackState);
			return;
		}

		if (parry)
		{
			// Range(0, 10) yields 0 to 9, so this is a one-in-ten chance per frame.
			if (Body.IsGrounded && UnityEngine.Random.Range(0, 10) == 0)
			{
				CurrentAction |= PlayerCharacter.ActionFlags.JUMP;
			}
		}

		// A non-negative fSkillManual enables automatic skills.
		if (0.0f <= GameContext.Options.fSkillManual)
		{
			FireSkill(Offset);
		}
	}

	public void PlayerAI_getout_start()
	{
		MaxOffsetX = 1f;

		if (GameContext.Options.gameLevel == 0)
		{
			idleTime = 0.1f;
		}
		else
		{
			// Range(5, 10) yields 5 to 9, giving 0.5 to 0.9 seconds.
			idleTime = UnityEngine.Random.Range(5, 10) * 0.1f;
		}

		// Moves away from the last Offset: a target to the right gives -1, and an Offset.x of 0
		// gives +1. A Wall hit within 3 units reverses this.
		Input.x = (0f < Offset.x ? -1 : 1);

		// 벽을 고려
		if (null != Physics2D.Raycast(Body.transform.localPosition, Input, 3f, 1 << LayerMask.NameToLayer("Wall")).collider)
		{
			Input.x = -Input.x;
		}

		// With a one-in-ten chance, the retreat includes jumps once 0.4 seconds have passed and
		// the body is grounded.
		getOut = (0 == UnityEngine.Random.Range(0, 10));
		getTime = 0f;
	}

	public void PlayerAI_getout_run()
	{
		idleTime -= Time.deltaTime;
		if (idleTime <= 0f)
		{
			if (0.0f <= GameContext.Options.fSkillManual)
			{
				FireSkill();
			}

			fsm.ChangeState(searchState);
		}
		else
		{
			getTime += Time.deltaTime;

			if (0.4f < getTime && Body.IsGrounded && getOut)
			{
				CurrentAction |= PlayerCharacter.ActionFlags.JUMP;
			}
		}
	}

	public void PlayerAI_town_idle_start()
	{
		// Float overload, so any value from 4 to 8 seconds.
		idleTime = UnityEngine.Random.Range(4f, 8f);
		Input = Vector3.zero;
	}

	public void PlayerAI_town_idle_run()
	{
		idleTime -= Time.deltaTime;
		if (idleTime <= 0f)
		{
			fsm.ChangeState(searchState);
		}
	}

	public void PlayerAI_town_roam_start()
	{
		if (target_ == null)
		{
			// The integer overload yields -1, 0 or 1: left, stand or right. With a target, Input
			// keeps the vector set by town_search_start.
			Input.x = UnityEngine.Random.Range(-1, 2);
		}

		idleTime = UnityEngine.Random.Range(2f, 4f);
		// A lower cap than the 1 used by other states; NetRun clamps speed with it.
		MaxOffsetX = 0.4f;
	}

	public void PlayerAI_town_roam_run()
	{
		idleTime -= Time.deltaTime;
		if (idleTime <= 0f)
		{
			fsm.ChangeState(idleState);
		}
	}

	public void PlayerAI_town_search_start()
	{
		// Aims at the first ItemList entry owned by the local player. If none matches, target_
		// keeps its previous value.
		for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; ++i)
		{
			if (GameContext.ClientHandler.ItemList[i].IsOwnedByLocalPlayer)
			{
				Input = GameContext.ClientHandler.ItemList[i].transform.localPosition - transform.localPosition;
				target_ = GameContext.ClientHandler.ItemList[i];
				break;
			}
		}
	}

	public void PlayerAI_town_search_run()
	{
		if (target_ != null)
		{
			fsm.ChangeState(roamState);
		}
	}

	public void PlayerAI_attack_start()
	{
		// Zero makes the first attack_run decide immediately.
		idleTime = 0f;
		Input = Vector3.zero;
		Velocity = Vector2.zero;

		// Squared thresholds, checked in order, so WeaponKind 0 and archers get 0.01 at any
		// gameLevel. A threshold of 1.2 is about 1.1 units.
		if (Body.WeaponKind == 0 || Body.WeaponKind == PlayerCharacter.WeaponKind2.ARCHERS)
		{
			very_near_ = 0.01f;
		}
		else if (GameContext.Options.gameLevel == 2 || Body.IsCompanionState)
		{
			very_near_ = 1.2f;
		}
		else if (GameContext.Options.gameLevel == 1)
		{
			very_near_ = 0.5f;
		}
		else
		{
			very_near_ = 0.01f;
		}

		if (0.0f <= GameContext.Options.fSkillManual)
		{
			FireSkill();
		}
	}

	public void PlayerAI_attack_run()
	{
		idleTime -= Time.deltaTime;
		// Decision order: lost target goes to idle, a too-close enemy to getout, a fired skill
		// stays, in range gives a basic attack, else idle. A fired skill clears target_, so the
		// next decision returns to idle. Adding 0.2 to a value such as -0.01 waits 0.19 seconds.
		if (idleTime <= 0f)
		{
			if (target_ == null || target_.IsDead)
			{
				target_ = null;
				fsm.ChangeState(idleState);
			}
			else if (IsNearbyEnemy())
			{
				fsm.ChangeState(getoutState);
			}
			else if (0.0f <= GameContext.Options.fSkillManual && FireSkill())
			{

			}
			else if (Body.IsInAttackRange(Offset.sqrMagnitude))
			{
				SetDirectionTo(target_);
				CurrentAction |= PlayerCharacter.ActionFlags.ATTACK;
				idleTime += 0.2f;
			}
			else
			{
				fsm.ChangeState(idleState);
			}
		}
	}

	/// <summary>
	/// target_distance of 0 means no candidate yet, so for human, special or companion bodies the
	/// first in-range monster or boss is taken at once. A later one is taken only if closer than 3
	/// units (squared 9); otherwise the nearest in-range character wins.
	/// </summary>
	private void SearchTarget()
	{
		Vector3 diff = Vector3.zero;
		Vector3 nearest = Vector3.zero;
		float target_distance = 0f;
		if (null != target_)
		{
			nearest = Input;
		}

		PlayerCharacter enemy_character = null;
		for (int i = 0; i < GameContext.ClientHandler.characters_.Count; ++i)
		{
			enemy_character = GameContext.ClientHandler.characters_[i];

			// Puppets are only targetable by special or companion bodies.
			if (!Body.IsSpecialRole && !Body.IsCompanionState && enemy_character.Role == PlayerCharacter.CharacterRole.PUPPET)
			{
				enemy_character = null;
				continue;
			}

			diff = enemy_character.transform.localPosition - Body.transform.localPosition;
			if (Mathf.Pow(target_far_, 2f) < diff.sqrMagnitude)
			{
				continue;
			}

			if (Body.IsHuman || Body.IsSpecialRole || Body.IsCompanionState)
			{
				if (enemy_character.Role == PlayerCharacter.CharacterRole.MONSTER || enemy_character.Role == PlayerCharacter.CharacterRole.BOSS)
				{
					if (target_distance == 0f || diff.sqrMagnitude < 9f)
					{
						nearest = diff;
						target_ = enemy_character;
						break;
					}
				}
			}

			if (target_distance == 0f || diff.sqrMagnitude < target_distance)
			{
				target_distance = diff.sqrMagnitude;
				nearest = diff;
				target_ = enemy_character;
			}
		}

		// Input becomes the vector to the chosen target only when one was found.
		if (null != target_)
		{
			Input = nearest;
		}
	}

	/// <summary>
	/// Steers toward the network position on x. Offsets up to 0.15 are closed directly at ten times
	/// per second. Offsets up to MaxOffsetX are raised to it, and those above twice MaxOffsetX are
	/// capped. With MaxOffsetX 1: 0.5 becomes 1, 1.5 stays, 3 becomes 2.
	/// </summary>
	private void NetRun()
	{
		if (Body.IsNetReady)
		{
			Body.Stats.netOffset = Body.Stats.netPosition - Body.transform.localPosition;
			Body.Stats.netOffset.y = 0f;
			Velocity = Body.Stats.netOffset;

			if (Mathf.Abs(Velocity.x) <= 0.15f)
			{
				Velocity = Vector2.zero;
				Body.transform.localPosition += Body.Stats.netOffset * Time.deltaTime * 10f;
			}
			else if (Mathf.Abs(Velocity.x) <= MaxOffsetX)
			{
				if (0f < Velocity.x)
				{
					Velocity.x = MaxOffsetX;
				}
				else if (Velocity.x < 0f)
				{
					Velocity.x = -MaxOffsetX;
				}
			}
			else if (MaxOffsetX * 2f < Mathf.Abs(Velocity.x))
			{
				if (0f < Velocity.x)
				{
					Velocity.x = MaxOffsetX * 2f;
				}
				else if (Velocity.x < 0f)
				{
					Velocity.x = -MaxOffsetX * 2f;
				}
			}
		}
		else
		{
			UpdateAxis();
		}
	}

	private bool FireSkill(Vector3 direction)
	{
		// Squared bands: under 2 units uses slot 1, 2 to 5 uses slot 2, and 5 up to the root of 70
		// uses slot 3. At 70 or more, getSkill keeps its last value.
		if (direction.sqrMagnitude < 4f)
		{
			getSkill = Body.GetReadiedSkill(1);
		}

		if (4f <= direction.sqrMagnitude && direction.sqrMagnitude < 25f)
		{
			getSkill = Body.GetReadiedSkill(2);
		}

		if (25f <= direction.sqrMagnitude && direction.sqrMagnitude < 70f)
		{
			getSkill = Body.GetReadiedSkill(3);
		}

		if (getSkill < 0)
		{
			return false;
		}

		// With bSkillOrder set, the band's skill must also be the one GetReadiedSkill() picks
		// unprompted.
		if (GameContext.Options.bSkillOrder && getSkill != Body.GetReadiedSkill())
		{
			return false;
		}

		return _FireSkill();
	}

	private bool FireSkill()
	{
		getSkill = Body.GetReadiedSkill();
		if (getSkill < 0)
		{
			return false;
		}

		return _FireSkill();
	}

	private bool _FireSkill()
	{
		// Values 0, 1 and 2 map to SKILL_A, SKILL_B and SKILL_C. Every non-negative value reaches
		// here, still returns true and clears target_.
		switch (getSkill)
		{
			case 0:
				CurrentAction |= PlayerCharacter.ActionFlags.SKILL_A;
				SetDirectionTo(target_);
				break;
			case 1:
				CurrentAction |= PlayerCharacter.ActionFlags.SKILL_B;
				SetDirectionTo(target_);
				break;
			case 2:
				CurrentAction |= PlayerCharacter.ActionFlags.SKILL_C;
				SetDirectionTo(target_);
				break;
		}

		idleTime = 0.2f;
		target_ = null;
		return true;
	}

	private bool IsNearbyEnemy()
	{
		// A human body at gameLevel 1 checks every character; other bodies check only the target.
		// Both refresh Offset.
		if (Body.IsHuman && GameContext.Options.gameLevel == 1)
		{
			PlayerCharacter character = null;
			for (int i = 0; i < GameContext.ClientHandler.characters_.Count; ++i)
			{
				character = GameContext.ClientHandler.characters_[i];
				Vector3 diff = character.transform.localPosition - Body.transform.localPosition;

				if (diff.sqrMagnitude < very_near_)
				{
					Offset = diff;
					return true;
				}
			}

			Offset = target_.transform.localPosition - Body.transform.localPosition;
		}
		else
		{
			Offset = target_.transform.localPosition - Body.transform.localPosition;

			if (Offset.sqrMagnitude < very_near_)
			{
				return true;
			}
		}

		return false;
	}

	public override void Init(PlayerCharacter self)
	{
		base.Init(self);

		// Chooses between the combat and town state sets.
		if (self.IsOwnedByLocalPlayer || self.IsSpecialRole || self.IsCompanionState || self.IsNetReady)
		{
			idleState = IdleState.SharedIdle;
			roamState = null;
			searchState = SearchBehavior.Instance;
			traceState = TraceBehavior.Instance;
			attackState = PlayerAttackState.Instance;
			getoutState = PlayerGetOutState.Instance;
		}
		else
		{
			idleState = TownIdleState.TownIdleInstance;
			roamState = TownRoamState.TownRoamInstance;
			searchState = TownSearchBehavior.Instance;
			traceState = TraceBehavior.Instance;
			attackState = PlayerAttackState.Instance;
			getoutState = PlayerGetOutState.Instance;
		}

		target_far_ = 30f;
		getSkill = -1;

		fsm.Init(this);
		fsm.ChangeState(idleState);
	}

	public override void StartAI()
	{
		fsm.ChangeState(idleState);
	}

	public override void Run()
	{
		// While paused the body stops, and even Body.Move is skipped.
		if (GameContext.ClientHandler.IsPause())
		{
			if (null != Body)
			{
				Body.StopMove();
			}
			return;
		}

		if (!Body.IsBehaviorLock() && !Body.IsDead)
		{
			if (Body.IsOwnedByLocalPlayer)
			{
				if (!GameContext.IsPaused)
				{
					fsm.Run();
				}
			}
			else
			{
				fsm.Run();
			}
		}
		else
		{
			// A locked or dead body is forced back to idle each frame.
			fsm.ChangeState(idleState);
		}

		if (Body.IsOwnedByLocalPlayer)
		{
			// While the local game is paused the state machine halts, and touch position drives
			// Input instead.
			if (GameContext.ClientHandler.IsPlaying() && GameContext.IsPaused)
			{
				Input = GameContext.TouchPosition;
			}
			else if (Vector2.zero != GameContext.TouchPosition)
			{
				// Touch input is cleared once, after pause ends.
				GameContext.TouchPosition = Vector2.zero;
				Input = Vector2.zero;
			}

			if (GameContext.IsLoading)
			{
				CurrentAction |= PlayerCharacter.ActionFlags.SKILL_SEAMLESS;
			}

			// Fallback for auto-playing melee bodies: a frame with no requested action attacks.
			if (Body.IsAutoPlay && CurrentAction == 0 && GameContext.ClientHandler.IsPlaying() && Body.IsMelee() && 0 < GameContext.ClientHandler.characters_.Count && !GameContext.ClientHandler.IsLobbyMode())
			{
				CurrentAction |= PlayerCharacter.ActionFlags.ATTACK;
			}
		}

		if (GameContext.ClientHandler.IsRaidMode())
		{
			NetRun();
		}
		else
		{
			UpdateAxis();
		}

		// Runs every unpaused frame, after either NetRun or UpdateAxis has produced Velocity.
		Body.Move(Velocity, false);
	}
}
