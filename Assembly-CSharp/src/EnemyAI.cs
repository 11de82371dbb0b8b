/*
 * Runs a monster's behaviour as a state machine whose states are shared objects, registered once
 * under string keys. Init picks seven of them for this monster using keys from its data, then
 * starts in idle. Each state's start and run methods set and count stateTime, steer by writing
 * Input, Offset or Velocity, and call ChangeState to move on. The main path is idle, search, roam,
 * trace, attack, with getout, skill and wait branching off. Each frame, Run gates the machine on
 * pause and play status, chooses network or local movement, moves the body, and ticks down the
 * skill cooldown that CheckSkillTime reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyAI : EnemyBehaviour
{
	/// <summary>
	/// Static guard so that only the first EnemyAI constructed fills the registry; every later
	/// instance shares the same entries.
	/// </summary>
	private static bool isStateRegistered;
	/// <summary>
	/// Shared map from string keys to state instances; Init resolves this monster's seven states
	/// through it.
	/// </summary>
	private static Registry<string, EnemyAI> stateRegistry;
	public Text StatusText;
	private Lifecycle<EnemyAI> idleState;
	private Lifecycle<EnemyAI> roamState;
	private Lifecycle<EnemyAI> searchState;
	private Lifecycle<EnemyAI> traceState;
	private Lifecycle<EnemyAI> attackState;
	private Lifecycle<EnemyAI> skillState;
	private Lifecycle<EnemyAI> getoutState;
	/// <summary>
	/// Seconds left in most states, counted down to zero; the skill state instead counts it up from
	/// 0 to 2.
	/// </summary>
	private float stateTime;
	/// <summary>
	/// Only the search start assigns this, to the nearest candidate in range, and nothing in this
	/// class sets it back to null.
	/// </summary>
	private PlayerCharacter chaseTarget;
	/// <summary>
	/// True when the monster data's Aggression is 0; CheckSkillTime then never triggers a skill.
	/// </summary>
	private bool noSkill;
	private float searchRange;
	private bool firstSkillUsed;
	private bool isRushing;
	private MonsterData monsterData;
	/// <summary>
	/// Seconds until CheckSkillTime may fire again; set to Aggression when a skill starts, reduced
	/// in Run and clamped at 0.
	/// </summary>
	private float skillCoolTime;
	/// <summary>
	/// Makes the skill action flag fire once, 0.5 s into the skill state.
	/// </summary>
	private bool skillEffectPending;
	private bool jumpOnGetout;
	private float getoutTime;
	/// <summary>
	/// Compared against squared distance: 0.1 for melee or no weapon, 4.0 otherwise (a real
	/// distance of 2 units).
	/// </summary>
	private float minDistance;
	private StateMachine3<EnemyAI> stateMachine = new StateMachine3<EnemyAI>();
	private Vector3 roamTarget = Vector3.zero;

	public EnemyAI()
	{
		// Filled only once; re-adding keys on later constructions is skipped by the static flag.
		if (!isStateRegistered)
		{
			stateRegistry = new Registry<string, EnemyAI>();
			stateRegistry.Add("dev_idle", EnemyDevIdleState.Instance);
			stateRegistry.Add("idle", EnemyIdleState.Instance);
			stateRegistry.Add("search", SearchState.Instance);
			stateRegistry.Add("dev_roam", DevRoamBehaviour.Shared);
			stateRegistry.Add("roam", RoamBehaviour.Shared);
			stateRegistry.Add("zombie_roam", ZombieRoamBehaviour.Shared);
			stateRegistry.Add("boss_roam", EnemyAI_boss_roam.Default);
			stateRegistry.Add("trace", TraceState.Instance);
			stateRegistry.Add("trace_jump", FullTraceState.Instance);
			stateRegistry.Add("boss_trace", EnemyAI_boss_trace.Default);
			stateRegistry.Add("attack", AttackRunState.Instance);
			stateRegistry.Add("attack_round", AttackRoundState.Instance);
			stateRegistry.Add("boss_attack", EnemyAI_boss_attack.Default);
			stateRegistry.Add("skill", EnemyAI_skill.Default);
			stateRegistry.Add("getout", GetOutState.Instance);
			stateRegistry.Add("boss_getout", BossGetOutState.Instance);
			stateRegistry.Add("wait", WaitState.Instance);
			stateRegistry.Add("event_idle", EventIdleState.Instance);
			isStateRegistered = true;
		}
	}

	public void EnemyAI_boss_getout_start()
	{
		MaxOffsetX = 1.0f;
		// Random.Range with ints excludes the maximum, so this yields 0.5 to 0.9 s.
		stateTime = Random.Range(5, 10) * 0.1f;
		// Offset holds the last offset to the target, so this walks away from it: a target to the
		// right (Offset.x > 0) gives -1.
		Input.x = 0f < Offset.x ? -1 : 1;
		
		// Casts 4 units along the retreat direction against the Wall layer; if a wall is hit, the
		// monster retreats the other way instead.
		if (null != Physics2D.Raycast(Body.transform.localPosition, Input, 4.0f, 1 << LayerMask.NameToLayer("Wall")).collider)
		{
			Input.x *= -1.0f;
		}
		
		// One chance in ten that this retreat includes a jump, checked in the boss getout run.
		jumpOnGetout = (0 == Random.Range(0, 10));
		// Counts up from zero so the jump waits until 0.4 s into the retreat.
		getoutTime = 0f;
	}

	public void EnemyAI_getout_start()
	{
		MaxOffsetX = 1.0f;
		stateTime = Random.Range(5, 10) * 0.1f;
		Input.x = 0f < Offset.x ? -1 : 1;

		if (null != Physics2D.Raycast(Body.transform.localPosition, Input, 4.0f, 1 << LayerMask.NameToLayer("Wall")).collider)
		{
			Input.x *= -1.0f;
		}
	}

	public void EnemyAI_trace_start(bool canJump = false)
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// A normal chase lasts 1.0 to 1.5 s; a rush chase is fixed at 1 s and aims Input straight
		// at the target.
		stateTime = Random.Range(1.0f, 1.5f);

		MaxOffsetX = 1.0f;

		if (isRushing && null != chaseTarget)
		{
			stateTime = 1.0f;
			Input = chaseTarget.transform.localPosition - gameObject.transform.localPosition;
		}

		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_boss_trace_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		stateTime = Random.Range(1.0f, 1.5f);

		MaxOffsetX = 1.0f;

		if (isRushing && null != chaseTarget)
		{
			stateTime = 1.0f;
			Input = chaseTarget.transform.localPosition - gameObject.transform.localPosition;
		}

		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_roam_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		if (null == chaseTarget)
		{
			// Integer range gives -1, 0 or 1: walk left, stand still, or walk right.
			Input.x = Random.Range(-1, 2);
		}

		// Roams for 1.0 to 2.9 s.
		stateTime = Random.Range(10, 30) * 0.1f;
		MaxOffsetX = 0.8f;
		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_zombie_roam_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		if (null == chaseTarget)
		{
			// A zombie with no target skips roaming entirely and returns to idle before any timer
			// is set.
			stateMachine.ChangeState(idleState);
			return;
		}

		stateTime = Random.Range(3.0f, 4.0f);
		MaxOffsetX = Random.Range(0.6f, 0.8f);

		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_boss_roam_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		if (null == chaseTarget)
		{
			Input.x = Random.Range(-1, 2);
		}

		stateTime = Random.Range(10, 30) * 0.1f;
		MaxOffsetX = 0.8f;
		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_dev_roam_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		if (null == chaseTarget)
		{
			Input.x = Random.Range(-1, 2);
		}
		else
		{
			// Aims at a point up to 3 units to either side of the target's x.
			roamTarget = chaseTarget.transform.localPosition;
			roamTarget.x += Random.Range(-30, 30) * 0.1f;
		}

		// Integer range gives 4.0 to 5.9 s.
		stateTime = Random.Range(40, 60) * 0.1f;
		MaxOffsetX = 0.8f;
	}

	public void EnemyAI_search_start()
	{
		// Best squared distance found so far; 0 means no candidate yet.
		float zero = 0.0f;

		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// With an empty list, both Input and chaseTarget keep their previous values.
		if (0 < GameContext.ClientHandler.ItemList.Count)
		{
			Vector3 target = Vector3.zero;
			Input = Vector3.zero;

			for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; i++)
			{
				// In defense mode only entries with the heal role are candidates.
				if (GameContext.ClientHandler.IsDefenseMode() && GameContext.ClientHandler.ItemList[i].Role != PlayerCharacter.CharacterRole.heal)
				{
					continue;
				}
  
				// Offset from this monster to the candidate, compared by squared length to avoid a
				// square root.
				target = GameContext.ClientHandler.ItemList[i].transform.localPosition - transform.localPosition;

				// 너무 멀면 넘어감
				if (Mathf.Pow(searchRange, 2.0f) < target.sqrMagnitude)
				{ 
					continue;
				}

				// Example: searchRange 5 gives a limit of 25; candidates at squared distances 9
				// and then 4 both pass, and the one at 4 wins. A candidate at exactly zero
				// distance leaves the marker at 0, so a later one can still replace it.
				if (zero == 0f || target.sqrMagnitude < zero)
				{
					zero = target.sqrMagnitude;
					Input = target;
					chaseTarget = GameContext.ClientHandler.ItemList[i];
				}
			}
		}
	}

	public void EnemyAI_roam_run()
	{
		// With rate 30, once the cooldown is over there is roughly a 1 in 30 chance each call of
		// switching to the skill state.
		if (CheckSkillTime(30))
		{
			return;
		}

		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			if (null != chaseTarget)
			{
				// When the timer runs out, a known target is chased; otherwise the monster goes
				// back to idle.
				stateMachine.ChangeState(traceState);
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}
			return;
		}

		if (null != chaseTarget)
		{
			Input = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

			// IsInAttackRange is given the squared distance, matching every other call in this
			// class.
			if (Body.IsInAttackRange(Input.sqrMagnitude))
			{
				stateMachine.ChangeState(attackState);
				return;
			}
		}
	}

	public void EnemyAI_zombie_roam_run()
	{
		if (CheckSkillTime(30))
		{
			return;
		}

		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			if (null != chaseTarget)
			{
				// On timeout, the zombie variant goes straight to attack rather than to trace.
				stateMachine.ChangeState(attackState);
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}
			return;
		}

		if (null != chaseTarget)
		{
			Input = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

			if (Body.IsInAttackRange(Input.sqrMagnitude))
			{
				stateMachine.ChangeState(attackState);
				return;
			}
		}
	}

	public void EnemyAI_boss_roam_run()
	{
		// The boss roam never checks for a skill; boss skills come through the boss attack start
		// instead.
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			if (null != chaseTarget)
			{
				stateMachine.ChangeState(traceState);
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}
			return;
		}

		if (null != chaseTarget)
		{
			Input = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

			if (Body.IsInAttackRange(Input.sqrMagnitude))
			{
				stateMachine.ChangeState(attackState);
				return;
			}
		}
	}

	public void EnemyAI_dev_roam_run()
	{
		if (CheckSkillTime(30))
		{
			return;
		}

		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			if (null != chaseTarget)
			{
				stateMachine.ChangeState(traceState);
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}
			return;
		}
	}

	public void EnemyAI_attack_round_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			// Even odds of starting a rush chase (isRushing read by the trace start) or searching
			// again.
			if (Random.Range(0, 2) == 0)
			{
				isRushing = true;
				stateMachine.ChangeState(traceState);
			}
			else
			{
				stateMachine.ChangeState(searchState);
			}
		}
	}

	public void EnemyAI_search_run()
	{
		// Search does all its work in its start method, so it lasts a single call before roaming.
		stateMachine.ChangeState(roamState);
	}

	public void EnemyAI_trace_run(bool canJump = false)
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			// On timeout the chase always ends in attack, even out of range, and any rush is
			// cancelled.
			isRushing = false;
			stateMachine.ChangeState(attackState);
			return;
		}

		if (null == chaseTarget || chaseTarget.IsDead)
		{
			stateMachine.ChangeState(idleState);
			return;
		}

		// Stored in Offset, which the getout start later reads to pick its retreat direction.
		Offset = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

		if (isRushing)
		{
			// A rush started at 1 s may only end early after 0.5 s have passed, and only while the
			// target is at least 1 unit away yet within attack range.
			if (stateTime <= 0.5f && 1.0f <= Offset.sqrMagnitude && Body.IsInAttackRange(Offset.sqrMagnitude))
			{
				isRushing = false;
				stateMachine.ChangeState(attackState);
			}
		}
		else if (Body.IsInAttackRange(Offset.sqrMagnitude))
		{
			stateMachine.ChangeState(attackState);
			return;
		}

		// A grounded monster allowed to jump does so with a 1 in 10 chance per call.
		if (Body.IsGrounded && canJump && Random.Range(0, 10) == 0)
		{
			CurrentAction |= PlayerCharacter.ActionFlags.jump;
		}
	}

	public void EnemyAI_boss_trace_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			stateMachine.ChangeState(attackState);
			return;
		}

		if (null == chaseTarget || chaseTarget.IsDead)
		{
			stateMachine.ChangeState(idleState);
			return;
		}

		Input = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

		if (isRushing)
		{
			if (stateTime <= 0.5f && 1.0f <= Input.sqrMagnitude && Body.IsInAttackRange(Input.sqrMagnitude))
			{
				isRushing = false;
				stateMachine.ChangeState(attackState);
			}
		}
		else if (Body.IsInAttackRange(Input.sqrMagnitude))
		{
			stateMachine.ChangeState(attackState);
			return;
		}
	}

	public void EnemyAI_skill_start()
	{
		// Here stateTime counts up; the skill run leaves at 2 s.
		stateTime = 0;

		int skillType = 0;

		SetDirectionTo(chaseTarget);

		if (0 < GameContext.ClientHandler.ItemList.Count)
		{
			int near = 0;
			int mid = 0;
			int far = 0;

			Vector3 target = Vector3.zero;

			for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; i++)
			{
				target = GameContext.ClientHandler.ItemList[i].transform.localPosition - transform.localPosition;

				// Buckets by squared distance: up to 2.5 is near, up to 16 (4 units) is mid,
				// beyond is far.
				if (target.sqrMagnitude <= 2.5f)
				{
					++near;
				}
				else if (target.sqrMagnitude <= 16)
				{
					++mid;
				}
				else
				{
					++far;
				}
			}

			// Ties favour the nearer bucket: near 2, mid 2, far 1 gives type 1. An empty list
			// leaves type 0.
			if (mid <= near && far <= near)
			{
				skillType = 1;
			}
			else if (near <= mid && far <= mid)
			{
				skillType = 2;
			}
			else if (near <= far && mid <= far)
			{
				skillType = 3;
			}
		}

		Input = Vector3.zero;
		Velocity = Vector2.zero;

		// The very first skill of a monster always uses type 4, whatever the distances say.
		if (!firstSkillUsed)
		{
			skillType = 4;
			firstSkillUsed = true;
		}

		// Role 0 or a special role calls no SetActiveSkill but still sets the cooldown and the
		// pending effect below.
		if (0 == Body.Role || Body.IsSpecialRole)
		{

		}
		else if (Body.Role == PlayerCharacter.CharacterRole.elite)
		{
			// An elite first tries the chosen type, then falls back to type 0.
			if (!Body.SetActiveSkill(skillType) &&
				!Body.SetActiveSkill(0))
			{
				// 실패
				stateTime = 2;
				return;
			}

			EffectManager.Instance.FireSkill();
		}
		else if (!Body.SetActiveSkill(0))
		{
			// 실패
			stateTime = 2;
			return;
		}

		// The cooldown equals Aggression seconds; Run counts it back down to zero.
		skillCoolTime = monsterData.Aggression;

		skillEffectPending = true;

		Body.ShowSkillTalk();
	}

	public void EnemyAI_skill_run()
	{
		// Two seconds after start the monster returns to roaming.
		stateTime += Time.deltaTime;

		if (2.0f <= stateTime)
		{
			stateMachine.ChangeState(roamState);

			return;
		}

		// Because skillEffectPending is cleared here, the skill flag is raised exactly once, on
		// the first call at or after 0.5 s.
		if (skillEffectPending && 0.5f <= stateTime)
		{
			// 스킬 효과 부분
			skillEffectPending = false;
			CurrentAction |= PlayerCharacter.ActionFlags.skill;
		}
	}

	public void EnemyAI_wait_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// Waits 3 to 4 s, then moves to the skill state.
		stateTime = Random.Range(3.0f, 4.0f);

		Input = Vector3.zero;

		isRushing = false;

		MaxOffsetX = 0.8f;
	}

	public void EnemyAI_wait_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			// There is no return here, so the monster still turns toward its target on the frame
			// the state changes.
			stateMachine.ChangeState(skillState);
		}

		if (null != chaseTarget)
		{
			SetDirectionTo(chaseTarget);
		}
	}

	public void EnemyAI_attack_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// With rate 15 a skill is twice as likely as in roam; if one starts, the attack setup
		// below is skipped because the state has already changed.
		if (CheckSkillTime(15))
		{
			return;
		}

		if (0 == Body.WeaponKind || PlayerCharacter.WeaponKind2.melee == Body.WeaponKind)
		{
			minDistance = 0.1f;
		}
		else
		{
			minDistance = 4.0f;
		}

		CurrentAction |= PlayerCharacter.ActionFlags.attack;

		// The first attack gets a 1 s wait before the attack run re-checks range.
		stateTime = 1.0f;

		SetDirectionTo(chaseTarget);

		Input = Vector3.zero;
		Velocity = Vector2.zero;

		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_boss_attack_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// Rate 0 means a boss always switches to its skill whenever the cooldown is over and the
		// body allows it.
		if (CheckSkillTime(0))
		{
			return;
		}

		if (0 == Body.WeaponKind || PlayerCharacter.WeaponKind2.melee == Body.WeaponKind)
		{
			minDistance = 0.1f;
		}
		else
		{
			minDistance = 4.0f;
		}

		CurrentAction |= PlayerCharacter.ActionFlags.attack;

		stateTime = 1.0f;

		SetDirectionTo(chaseTarget);

		Input = Vector3.zero;
		Velocity = Vector2.zero;

		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_attack_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			if (null == chaseTarget || chaseTarget.IsDead)
			{
				stateMachine.ChangeState(idleState);
				return;
			}

			Offset = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

			// Too close starts a retreat; in range faces the target and attacks again after
			// GetMonsterAttackSpeed seconds; out of range returns to idle.
			if (Offset.sqrMagnitude < minDistance)
			{
				stateMachine.ChangeState(getoutState);
			}
			else if (Body.IsInAttackRange(Offset.sqrMagnitude))
			{
				Body.ChangeDirection((Offset.x < 0f ? PlayerCharacter.FacingDirection.left : PlayerCharacter.FacingDirection.right), false);
				CurrentAction |= PlayerCharacter.ActionFlags.attack;

				stateTime = Body.GetMonsterAttackSpeed();
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}
		}
	}

	public void EnemyAI_boss_attack_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			if (null == chaseTarget || chaseTarget.IsDead)
			{
				stateMachine.ChangeState(idleState);
				return;
			}

			Offset = chaseTarget.transform.localPosition - gameObject.transform.localPosition;

			if (Offset.sqrMagnitude < minDistance)
			{
				stateMachine.ChangeState(getoutState);
			}
			else if (Body.IsInAttackRange(Offset.sqrMagnitude))
			{
				// The boss variant follows up on a target in range with a chase instead of another
				// attack.
				stateMachine.ChangeState(traceState);
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}
		}
	}

	public void EnemyAI_boss_getout_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			stateMachine.ChangeState(roamState);
			return;
		}

		getoutTime += Time.deltaTime;

		// The jump starts only after 0.4 s of retreat, while grounded, and only if the one-in-ten
		// roll at start succeeded.
		if (0.4f < getoutTime && Body.IsGrounded && jumpOnGetout)
		{
			CurrentAction |= PlayerCharacter.ActionFlags.jump;
		}
	}

	public void EnemyAI_getout_run()
	{
		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			stateMachine.ChangeState(roamState);
			return;
		}
	}

	public void EnemyAI_dev_idle_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// Integer range gives 4.0 to 5.9 s.
		stateTime = Random.Range(40, 60) * 0.1f;

		Input = Vector3.zero;

		isRushing = false;

		MaxOffsetX = 0.8f;
	}

	public void EnemyAI_idle_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		// A short pause of 0.2 to 1.0 s before searching.
		stateTime = Random.Range(0.2f, 1.0f);

		Input = Vector3.zero;

		isRushing = false;

		MaxOffsetX = 0.8f;

		Body.ShowRandomTalk(false);
	}

	public void EnemyAI_idle_run()
	{
		// In raid mode, when IsHost is false and the body is net-ready, the idle timer is held, so
		// the monster stays idle.
		if (GameContext.ClientHandler.IsRaidMode() && !GameContext.ClientHandler.IsHost && Body.IsNetReady)
		{
			return;
		}

		// In the training ground the idle timer is held until chat is ready.
		if (GameContext.ClientHandler.IsTrainingGround() && !GameContext.IsChatReady)
		{
			return;
		}

		stateTime -= Time.deltaTime;

		if (stateTime <= 0)
		{
			stateMachine.ChangeState(searchState);
		}
	}

	public void EnemyAI_event_idle_start()
	{
		if (null != StatusText)
		{
			StatusText.text = stateMachine.StateName;
		}

		stateTime = 1.0f;

		Input = Vector3.zero;

		isRushing = false;

		MaxOffsetX = 0.8f;
	}

	public override void Run()
	{
		// While paused the body is stopped and nothing else runs, so the skill cooldown does not
		// tick either.
		if (GameContext.ClientHandler.IsPause())
		{
			if (null != Body)
			{
				Body.StopMove();
			}

			return;
		}

		if (GameContext.ClientHandler.IsPlaying())
		{
			// 죽었거나 행동 불가 상태면 대기
			if (!Body.IsBehaviorLock() && !Body.IsDead)
			{
				stateMachine.Run();
			}
			else
			{
				stateMachine.ChangeState(idleState);
			}

			// This check runs after the state machine, so the training ground forces idle every
			// frame until chat is ready.
			if (GameContext.ClientHandler.IsTrainingGround() && !GameContext.IsChatReady)
			{
				stateMachine.ChangeState(idleState);
			}
		}
		else
		{
			stateMachine.ChangeState(idleState);
		}

		// Raid mode hands movement to NetRun, which may follow a network position instead of the
		// local axis.
		if (GameContext.ClientHandler.IsRaidMode())
		{
			NetRun();
		}
		else
		{
			UpdateAxis();
		}

		// Velocity here comes from either UpdateAxis or the network follow in NetRun.
		Body.Move(Velocity, false);

		// 스킬 대기시간에 대한 처리
		if (skillCoolTime != 0f)
		{
			skillCoolTime -= Time.deltaTime;

			if (skillCoolTime < 0f)
			{
				skillCoolTime = 0f;
			}
		}
	}

	// 네트워크 처리.
	private void NetRun()
	{
		// Only an autonomous body on a non-host follows the networked position; the host and
		// non-autonomous bodies use the local axis.
		if (Body.IsAutonomous)
		{
			if (GameContext.ClientHandler.IsHost)
			{
				UpdateAxis();
			}
			else
			{
				// Follows horizontally only: the vertical offset is dropped.
				Body.Stats.netOffset = Body.Stats.Position - Body.transform.localPosition;
				Body.Stats.netOffset.y = 0f;
				Velocity = Body.Stats.netOffset;

				// Small gaps up to 0.12 are closed by sliding the transform at 10 times the offset
				// per second. Larger gaps are clamped to between MaxOffsetX and twice that: with
				// 0.8, an offset of 0.5 becomes 0.8, 2.0 becomes 1.6, and 1.2 stays 1.2.
				if (Mathf.Abs(Velocity.x) <= 0.12f)
				{
					Velocity = Vector3.zero;
					Body.transform.localPosition += Body.Stats.netOffset * Time.deltaTime * 10;
				}
				else
				{
					if (Mathf.Abs(Velocity.x) <= MaxOffsetX)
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
					else if (MaxOffsetX * 2 < Mathf.Abs(Velocity.x))
					{
						if (0f < Velocity.x)
						{
							Velocity.x = MaxOffsetX * 2;
						}
						else if (Velocity.x < 0f)
						{
							Velocity.x = -MaxOffsetX * 2;
						}
					}
				}
			}
		}
		else
		{
			UpdateAxis();
		}
	}

	public override void Init(PlayerCharacter character)
	{
		// The base class runs first, because the lookups below read Body and Body.Data.
		base.Init(character);

		// init
		idleState = stateRegistry.Get(Body.Data.Dialogue.Idle);
		// Each of the seven states is chosen by a string key read from a field of the monster
		// data, so monsters can use different variants such as boss or zombie ones.
		roamState = stateRegistry.Get(Body.Data.Dialogue.Attack);
		searchState = stateRegistry.Get(Body.Data.Dialogue.Hurt);
		traceState = stateRegistry.Get(Body.Data.Dialogue.Death);
		attackState = stateRegistry.Get(Body.Data.Dialogue.Victory);
		skillState = stateRegistry.Get(Body.Data.Dialogue.Taunt);
		getoutState = stateRegistry.Get(Body.Data.Dialogue.Farewell);

		monsterData = Body.Data;
		// The search radius comes from the character data's Poise value.
		searchRange = character.Data.Poise;

		firstSkillUsed = false;

		// The machine must be initialised with this owner before the first ChangeState.
		stateMachine.Init(this);
		stateMachine.ChangeState(idleState);

		noSkill = (0f == monsterData.Aggression);
		// A random start cooldown between 0 and Aggression staggers the first skill of each
		// monster.
		skillCoolTime = Random.Range(0f, monsterData.Aggression);
	}

	public void ResetSkillCoolTime()
	{
	}

	/// <summary>
	/// Returns true only after switching to the skill state, which is why every caller returns at
	/// once on true. Rate 0 triggers whenever allowed; any other rate triggers with a 1 in rate
	/// chance.
	/// </summary>
	private bool CheckSkillTime(int rate = 30)
	{
		if (noSkill)
		{
			return false;
		}

		if (0f < skillCoolTime)
		{
			return false;
		}

		if (rate == 0)
		{
			if (Body.IsPossibleSkill())
			{
				stateMachine.ChangeState(skillState);
				return true;
			}
		}
		else if (Random.Range(0, rate) == 0 && Body.IsPossibleSkill())
		{
			stateMachine.ChangeState(skillState);
			return true;
		}

		return false;
	}
}
