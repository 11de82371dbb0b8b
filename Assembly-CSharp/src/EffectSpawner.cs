/*
 * Manages a stage map's boundary walls, trigger colliders and random map attacks for several stage
 * kinds. Start scans the children for named markers, walls and trigger points. SetMode then resets
 * walls and colliders for the chosen StageController.EventKind and picks an attack coroutine name
 * and chance. As the player enters triggers, OnMapTriggerEnter2D disables each trigger, closes the
 * walls around it and notifies GameContext.ClientHandler, and the next-wave event can later open
 * the right wall. Attack starts the chosen coroutine by name, gated by a random roll and a
 * three-second cooldown.
 */
using UnityEngine;
using System.Collections;

public partial class EffectSpawner : TagPrefabDestroyer
{
	[HideInInspector]
	public UnityEngine.Transform PlayerSpawnPoint;

	[HideInInspector]
	public UnityEngine.Transform PlayStartPoint;

	private UnityEngine.Transform leftWall;

	private UnityEngine.Transform rightWall;

	private UnityEngine.Transform endPos;

	private PositionEffectPlayer pillar;

	private System.Collections.Generic.List<UnityEngine.Transform> triggerPoints = new System.Collections.Generic.List<UnityEngine.Transform>();

	/// <summary>
	/// Chosen by SetMode in Boss mode from a random trigger point, and used when the player reaches
	/// the play start position.
	/// </summary>
	private UnityEngine.Vector3 bossPosition = UnityEngine.Vector3.zero;

	/// <summary>
	/// Probability per Attack call, set by SetMode: 0 turns attacks off, a random value from 0.03
	/// to 0.05 in most modes, and 0.25 in Defense.
	/// </summary>
	private float attackChance = 0f;

	/// <summary>
	/// Time.time before which Attack does nothing; each started attack pushes it 3 seconds ahead.
	/// </summary>
	private float nextAttackTime = 0f;

	/// <summary>
	/// Wall positions recorded in Start so SetMode can put the walls back before each run.
	/// </summary>
	private UnityEngine.Vector3 leftWallStart = UnityEngine.Vector3.zero;

	private UnityEngine.Vector3 rightWallStart = UnityEngine.Vector3.zero;

	private StageController.EventKind stageMode = StageController.EventKind.Hunt;

	/// <summary>
	/// Shared by every instance; Awake fills all nine slots with coroutine method names, and
	/// GetAttackName and the Legend branch of SetMode pick from it by index.
	/// </summary>
	private static string[] attackNameTable = new string[9];

	private string attackMethod = string.Empty;

	public UnityEngine.Vector3 LeftSpawnPosition = UnityEngine.Vector3.zero;

	public UnityEngine.Vector3 RightSpawnPosition = UnityEngine.Vector3.zero;

	private void OpenRightWall()
	{
		// Moves the right wall 10 units past the end marker along x, opening the way on; in Legend
		// mode the pillar is opened too.
		rightWall.localPosition = endPos.localPosition + new UnityEngine.Vector3(10f, 0f, 0f);
		if (this.stageMode == StageController.EventKind.Legend)
		{
			this.pillar.Open();
		}
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator CoRockByMap()
	{
		// Builds the routine object and hands it this spawner; Attack reaches methods like this
		// one through StartCoroutine with the name stored in attackMethod.
		ChatEffectsEnumerator routine = new ChatEffectsEnumerator();
		routine.Owner = this;
		return routine;
	}

	private void MoveRightWall(UnityEngine.Vector3 v3, float rightMove)
	{
		rightWall.localPosition = v3 + new UnityEngine.Vector3(rightMove, 0f, 0f);
	}

	/// <summary>
	/// Left empty, so calling Destroy on this spawner does nothing; DestroySelf reaches the base
	/// implementation directly.
	/// </summary>
	public override void Destroy()
	{
	}

	public void Attack()
	{
		if (!GameContext.ClientHandler.IsPlaying())
		{
			return;
		}
		// Random.Range on floats includes both ends, so with attackChance 0 the roll is always at
		// least 0 and no attack starts; with 0.04, about one call in 25 passes.
		if (Time.time < this.nextAttackTime || UnityEngine.Random.Range(0f, 1f) >= this.attackChance)
		{
			return;
		}
		this.nextAttackTime = Time.time + 3f;
		// StartCoroutine with a string calls the method of that name on this component, so
		// attackMethod has to match a coroutine method name.
		base.StartCoroutine(this.attackMethod);
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator CoPoisonBallByMap()
	{
		PoisonBallState routine = new PoisonBallState();
		routine.Owner = this;
		return routine;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		EventDispatcher.Instance.AddListener("EVENT_NotifyNextWave", new VoidCallback(this.OnNotifyNextWave));
	}

	public override void Awake()
	{
		base.Awake();
		// Each Awake rewrites the same nine names; their order matters because GetAttackName caps
		// the index by level.
		attackNameTable[0] = "CoFireBallByMap";
		attackNameTable[1] = "CoIceBallByMap";
		attackNameTable[2] = "CoPoisonBallByMap";
		attackNameTable[3] = "CoLightningBoltByMap";
		attackNameTable[4] = "CoRockByMap";
		attackNameTable[5] = "CoSwordByMap";
		attackNameTable[6] = "CoRainShotByMap";
		attackNameTable[7] = "CoThunderBoltByMap";
		attackNameTable[8] = "CoBigMeteoByMap";
	}

	public override void OnDisable()
	{
		base.OnDisable();
		// A new delegate for the same method and target compares equal, so this removes the
		// listener added in OnEnable.
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyNextWave", new VoidCallback(this.OnNotifyNextWave));
	}

	private void OnNotifyNextWave()
	{
		if (!GameContext.ClientHandler.IsInitialized)
		{
			this.OpenRightWall();
		}
	}

	private void MoveWall(UnityEngine.Vector3 v3, float leftMove, float rightMove)
	{
		// Both walls are placed relative to the given position along x only. Example: a trigger at
		// x 100 with -17 and 7 puts the left wall at 83 and the right wall at 107.
		leftWall.localPosition = v3 + new UnityEngine.Vector3(leftMove, 0f, 0f);
		rightWall.localPosition = v3 + new UnityEngine.Vector3(rightMove, 0f, 0f);
		if (stageMode == StageController.EventKind.Legend)
		{
			// The pillar sits 2 units inside the right wall; with Legend's -14 and 18 and a
			// trigger at x 100, it lands at 116.
			pillar.SetPos(v3 + new UnityEngine.Vector3(rightMove - 2f, 0f, 0f));
			pillar.Reset();
		}
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private void DestroySelf()
	{
		// Calls TagPrefabDestroyer.Destroy, since this class's own Destroy override is empty;
		// DelayedDestroyState calls it after its wait.
		base.Destroy();
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator CoRainShotByMap()
	{
		EffectSpawnIterator routine = new EffectSpawnIterator();
		routine.Owner = this;
		return routine;
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator CoSnowBallByMap()
	{
		ButtonEffectSequence routine = new ButtonEffectSequence();
		routine.owner = this;
		return routine;
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator CoThunderBoltByMap()
	{
		ChatEffectRoutine routine = new ChatEffectRoutine();
		routine.owner = this;
		return routine;
	}

	public void OnMapTriggerEnter2D(UnityEngine.GameObject go, UnityEngine.Collider2D other)
	{
		// Only the player's collider reacts; go is the map trigger it touched.
		if (other.tag.CompareTo("Player") == 0)
		{
			if (go.tag.CompareTo("EnemyTrigger") == 0)
			{
				// Disabling the collider makes each trigger fire once per run; SetMode turns them
				// back on.
				go.GetComponent<UnityEngine.Collider2D>().enabled = false;
				MoveWall(go.transform.localPosition, -17f, 7f);
				GameContext.ClientHandler.OnEnemyTrigger(go);
			}
			else if (go.tag.CompareTo("BossTrigger") == 0)
			{
				go.GetComponent<UnityEngine.Collider2D>().enabled = false;
				if (stageMode == StageController.EventKind.Hunt)
				{
					MoveWall(go.transform.localPosition, -17f, 7f);
					GameContext.ClientHandler.OnBossTrigger(go);
				}
				else if (stageMode == StageController.EventKind.IceDungeon)
				{
					MoveWall(go.transform.localPosition, -17f, 7f);
					GameContext.ClientHandler.OnBossTrigger(go);
				}
				else if (stageMode == StageController.EventKind.Boss)
				{
					MoveWall(go.transform.localPosition, -17f, 7f);
					GameContext.ClientHandler.OnBossTrigger(go);
				}
				else if (stageMode == StageController.EventKind.Legend)
				{
					SoundManager.Instance.PlaySND("BossSpawnEvent", 0f);
					MoveWall(go.transform.localPosition, -14f, 18f);
					// Legend passes a position 8 units right of the trigger instead of the object,
					// which falls between the walls set just above (86 to 118 for a trigger at x
					// 100).
					GameContext.ClientHandler.OnBossTrigger(go.transform.localPosition + new UnityEngine.Vector3(8f, 0f, 0f));
				}
				else if (stageMode == StageController.EventKind.RankDungeon)
				{
					// RankDungeon leaves the walls where they are and only reports the trigger.
					GameContext.ClientHandler.OnBossTrigger(go);
				}
			}
			else if (go.name.CompareTo("PlayStartPos") == 0)
			{
				go.GetComponent<UnityEngine.Collider2D>().enabled = false;
				// SetMode leaves the walls inactive; they appear once the player crosses the play
				// start point.
				leftWall.gameObject.SetActive(true);
				rightWall.gameObject.SetActive(true);
				if (stageMode == StageController.EventKind.Hunt || stageMode == StageController.EventKind.IceDungeon)
				{
					// While this spawner is enabled, firing this event also reaches its own
					// OnNotifyNextWave.
					EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");
					GameContext.ClientHandler.Playing();
				}
				else if (stageMode == StageController.EventKind.Boss)
				{
					// Boss has no waves. The player starts straight at the boss chosen in
					// SetMode, and the walls close 27 units left and 17 units right of it.
					GameContext.ClientHandler.OnBossMode(bossPosition);
					MoveWall(bossPosition, -27f, 17f);
				}
			}
		}
	}

	private void Start()
	{
		UnityEngine.Transform tr = null;
		// Only direct children are scanned, and the first matching branch wins. Names are checked
		// before tags, so Pillar, LeftSpawnPos and RightSpawnPos are found only on children that
		// are not trigger-tagged. SetMode relies on the references collected here.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			tr = base.transform.GetChild(i);
			if (tr.name.CompareTo("PlayerSpawnPos") == 0)
			{
				PlayerSpawnPoint = tr;
			}
			else if (tr.name.CompareTo("PlayStartPos") == 0)
			{
				PlayStartPoint = tr;
			}
			else if (tr.name.CompareTo("LeftWall") == 0)
			{
				leftWall = tr;
				leftWallStart = tr.localPosition;
			}
			else if (tr.name.CompareTo("RightWall") == 0)
			{
				rightWall = tr;
				rightWallStart = tr.localPosition;
			}
			else if (tr.name.CompareTo("StartPos") == 0)
			{
			}
			else if (tr.name.CompareTo("EndPos") == 0)
			{
				endPos = tr;
			}
			else if (tr.tag.CompareTo("EnemyTrigger") == 0 || tr.tag.CompareTo("BossTrigger") == 0)
			{
				triggerPoints.Add(tr);
			}
			else if (tr.name.CompareTo("Pillar") == 0)
			{
				pillar = tr.gameObject.GetComponent<PositionEffectPlayer>();
			}
			else if (tr.name.CompareTo("LeftSpawnPos") == 0)
			{
				LeftSpawnPosition = tr.localPosition;
			}
			else if (tr.name.CompareTo("RightSpawnPos") == 0)
			{
				RightSpawnPosition = tr.localPosition;
			}
		}
	}

	private string GetAttackName(int magicsource)
	{
		// The index cap grows with the level: below 11 the pick is among the first four names,
		// below 16 five, below 21 six, below 26 seven, otherwise all nine.
		int r = attackNameTable.Length - 1;
		if (magicsource < 11)
		{
			r = 3;
		}
		else if (magicsource < 16)
		{
			r = 4;
		}
		else if (magicsource < 21)
		{
			r = 5;
		}
		else if (magicsource < 26)
		{
			r = 6;
		}
		// The int overload excludes its maximum, hence r + 1. Example: level 18 gives r 5 and an
		// index from 0 to 5.
		return attackNameTable[UnityEngine.Random.Range(0, r + 1)];
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator CoBigMeteoByMap()
	{
		BigMeteoState routine = new BigMeteoState();
		routine.owner = this;
		return routine;
	}

	[System.Diagnostics.DebuggerHiddenAttribute]
	private System.Collections.IEnumerator DestroyAfter(float waitTime, UnityEngine.GameObject go)
	{
		DelayedDestroyState routine = new DelayedDestroyState();
		routine.Delay = waitTime;
		routine.Owner = this;
		return routine;
	}

	public void SetMode(StageController.EventKind mode)
	{
		stageMode = mode;
		// A mode value of 0 only stores the mode and leaves walls, colliders and attacks as they
		// were.
		if ((int)mode == 0)
		{
			return;
		}
		else if (stageMode == StageController.EventKind.Hunt)
		{
			// Re-enables the colliders that OnMapTriggerEnter2D disabled during the previous run.
			PlayStartPoint.GetComponent<UnityEngine.Collider2D>().enabled = true;
			for (int i = 0; i < triggerPoints.Count; ++i)
			{
				triggerPoints[i].GetComponent<UnityEngine.Collider2D>().enabled = true;
			}
			leftWall.localPosition = leftWallStart;
			rightWall.localPosition = rightWallStart;
			leftWall.gameObject.SetActive(false);
			rightWall.gameObject.SetActive(false);
			// Levels of 5 and below get no map attacks.
			if (5 < GameContext.ClientHandler.HuntLevel)
			{
				attackMethod = GetAttackName(GameContext.ClientHandler.HuntLevel);
				attackChance = UnityEngine.Random.Range(0.03f, 0.05f);
			}
			else
			{
				attackMethod = string.Empty;
				attackChance = 0f;
			}
		}
		else if (stageMode == StageController.EventKind.IceDungeon)
		{
			PlayStartPoint.GetComponent<UnityEngine.Collider2D>().enabled = true;
			for (int i = 0; i < triggerPoints.Count; ++i)
			{
				triggerPoints[i].GetComponent<UnityEngine.Collider2D>().enabled = true;
			}
			leftWall.localPosition = leftWallStart;
			rightWall.localPosition = rightWallStart;
			leftWall.gameObject.SetActive(false);
			rightWall.gameObject.SetActive(false);
			attackMethod = "CoSnowBallByMap";
			attackChance = UnityEngine.Random.Range(0.03f, 0.05f);
		}
		else if (stageMode == StageController.EventKind.Boss)
		{
			// Boss mode places the run around one random trigger point instead of re-enabling the
			// triggers.
			int r = UnityEngine.Random.Range(0, triggerPoints.Count);
			bossPosition = triggerPoints[r].localPosition;
			// The player spawns 27 units left of the boss and the start trigger sits 16 units left
			// of it, both taking y and z from the spawn point. Example: a boss at x 200 gives 173
			// and 184.
			PlayerSpawnPoint.localPosition = new UnityEngine.Vector3(bossPosition.x - 27f, PlayerSpawnPoint.localPosition.y, PlayerSpawnPoint.localPosition.z);
			PlayStartPoint.localPosition = new UnityEngine.Vector3(bossPosition.x - 16f, PlayerSpawnPoint.localPosition.y, PlayerSpawnPoint.localPosition.z);
			PlayStartPoint.GetComponent<UnityEngine.Collider2D>().enabled = true;
			leftWall.localPosition = leftWallStart;
			rightWall.localPosition = rightWallStart;
			leftWall.gameObject.SetActive(false);
			rightWall.gameObject.SetActive(false);
			if (5 < GameContext.ClientHandler.BossSpawnLimit)
			{
				attackMethod = GetAttackName(GameContext.ClientHandler.BossSpawnLimit);
				attackChance = UnityEngine.Random.Range(0.03f, 0.05f);
			}
			else
			{
				attackMethod = string.Empty;
				attackChance = 0f;
			}
		}
		else if (stageMode == StageController.EventKind.Legend)
		{
			PlayStartPoint.GetComponent<UnityEngine.Collider2D>().enabled = true;
			for (int r = 0; r < triggerPoints.Count; ++r)
			{
				triggerPoints[r].GetComponent<UnityEngine.Collider2D>().enabled = true;
			}
			leftWall.localPosition = leftWallStart;
			rightWall.localPosition = rightWallStart;
			leftWall.gameObject.SetActive(false);
			rightWall.gameObject.SetActive(false);
			// Legend draws from all nine names regardless of level.
			attackMethod = attackNameTable[UnityEngine.Random.Range(0, attackNameTable.Length)];
			attackChance = UnityEngine.Random.Range(0.03f, 0.05f);
		}
		else if (stageMode == StageController.EventKind.Defense)
		{
			// Defense only sets up attacks. It does not reset the walls or re-enable any
			// colliders.
			attackMethod = "CoFireRock";
			attackChance = 0.25f;
		}
	}

	public void ForceDestroy()
	{
		// Waits two seconds, then DelayedDestroyState calls DestroySelf.
		StartCoroutine(DestroyAfter(2f, gameObject));
	}

	private sealed partial class DelayedDestroyState : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal float Delay;

		internal EffectSpawner Owner;

		internal object Current;

		internal bool SkipWait;

		/// <summary>
		/// 0 before the first step, 1 while waiting, and -1 once finished or disposed.
		/// </summary>
		internal int State;

		public bool MoveNext()
		{
			uint num = (uint)this.State;
			// Set to -1 first so a step that throws leaves the enumerator finished.
			this.State = -1;
			switch (num)
			{
			case 0u:
				// Yields the wait to Unity; the next MoveNext, after Delay seconds, runs case 1.
				this.Current = new UnityEngine.WaitForSeconds(this.Delay);
				if (!this.SkipWait)
				{
					this.State = 1;
				}
				return true;
			case 1u:
				this.Owner.DestroySelf();
				this.State = -1;
				break;
			}
			return false;
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.Current;
			}
		}

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			get
			{
				return this.Current;
			}
		}

		public void Dispose()
		{
			// Cancels the pending destroy: with State at -1, any further MoveNext returns false.
			this.SkipWait = true;
			this.State = -1;
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
}
