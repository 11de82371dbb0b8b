/*
 * Handles a PlayerCharacter being hit, its animation-event callbacks, its setup as a player or a
 * mirror copy, network syncing, and its death. ApplyDamageEx takes a projectile through miss
 * rolls, stat-based reductions and game-mode overrides, then hands half-and-half amounts to
 * _ApplyDamage. The shared state is the Stats record, the Stats2 array, the Damage field,
 * CurrentHp (stored in SecureValue) and IsDead. _Kill sets IsDead, which silences later hits,
 * swing and cast callbacks, and NetUpdate. It then starts one of the coroutines that hide or
 * destroy the object.
 */
using UnityEngine;
using System.Collections;

public partial class PlayerCharacter : MonoBehaviour
{
	/// <summary>
	/// Returns IsDead after the hit. The local damage keeps the projectile's raw value, while the
	/// Damage field is reduced step by step. Worked case: raw 100, Stats2[10] 100 gives 97; shield
	/// 0.5 gives 48.5; type 1 with Stats2[122] 0.1 gives 43.65.
	/// </summary>
	public bool ApplyDamageEx(SkillProjectile attack, float delay = 0.0f)
	{
		if (IsDead) return IsDead;

		if (IsState(WeekDay.NoDamageState))
		{
			DisplayMiss(false);
			return IsDead;
		}

		// Stats2[66] is a miss chance: 0.25 shows a miss for about a quarter of hits, before any
		// damage is calculated.
		float probalility = Random.Range(0.0f, 1.0f);

		if (probalility < Stats2[66])
		{
			DisplayMiss(false);
			return IsDead;
		}

		bool critical = false;
		// CalculateDamage sets critical through the ref argument.
		float damage = attack.CalculateDamage(this, ref critical);

		Damage = damage;

		var combatType = attack.AttackKind;

		var shield = Behavior.ShieldAmount + Stats2[17];
		// The 30% increase for types 1 and 3 comes before every reduction, so it is scaled down by
		// them too.
		if (GameContext.ClientHandler.IsIceDungeon() && IsActionState)
		{
			if (combatType == 1 || combatType == 3)
			{
				Damage *= 1.3f;
			}
		}

		// The cap lets at least 8% through the shield multiply: a shield of 1.2 becomes 0.92, so
		// 100 damage becomes 8.
		if (0.92f < shield)
			shield = 0.92f;

		// This flat cut can drive Damage below zero; the floor further down restores it to 1.
		Damage -= Stats2[10] * 0.03f;

		// シールド
		Damage *= (1.0f - shield);

		Damage *= (1.0f - Stats2[35]);

		// Each reduction multiplies rather than adds: 0.2 and 0.1 leave 0.8 × 0.9 = 0.72 of the
		// damage, not 0.7. Types not listed use Stats2[72] only.
		switch (combatType)
		{
			case 1:
				Damage *= (1.0f - Stats2[122]);
				Damage *= (1.0f - Stats2[36]);
				break;
			case 2:
				Damage *= (1.0f - Stats2[123]);
				Damage *= (1.0f - Stats2[37]);
				break;
			case 4:
				Damage *= (1.0f - Stats2[120]);
				Damage *= (1.0f - Stats2[38]);
				break;
			case 3:
				Damage *= (1.0f - Stats2[121]);
				Damage *= (1.0f - Stats2[39]);
				break;
			default:
				Damage *= (1.0f - Stats2[72]);
				break;
		}

		// 被ダメージ増加
		if (Role == CharacterRole.ENEMY || Role == CharacterRole.SUB_ENEMY)
			Damage += Damage * attack.ElapsedTime;

		// 被ダメージ減少
		if (attack.IsRepeating && IsAttackQueued && 0.0f != delay)
		{
			// Applies only to repeating attacks with a queued attack and a nonzero delay. A
			// left-facing target with positive delay, or a right-facing one with negative delay,
			// takes exactly 1.
			if ((Facing2 == FacingDirection.Left && 0.0f < delay) || (Facing2 == FacingDirection.Right && delay < 0.0f))
				Damage = 1.0f;
		}

		if (Role == CharacterRole.SELECT && GameContext.ClientHandler.IsHuntMode())
		{
			if (GameContext.ClientHandler.HuntLevel <= 1)
				Damage = 1.0f;
		}

		if (GameContext.ClientHandler.IsIceDungeon())
		{
			// This flat bonus is added after all percentage reductions: ice dungeon level 3 adds
			// 300.
			if (IsPlayer || IsSpecialRole || IsCompanionState)
			{
				Damage += GameContext.ClientHandler.IceDungeonLevel * 100;
			}
		}

		if (0.0f < Stats2[149])
			Damage -= Stats2[149];

		// Floors damage at 1. The heal and event branches below can still replace the value.
		if (Damage < 1.0f)
			Damage = 1.0f;

		// ポーション論ドロップ
		probalility = Random.Range(0.0f, 1.0f);
		// One roll serves both checks. Below Stats2[68], the hit heals by Damage and returns
		// without any display or _ApplyDamage. Otherwise, below Stats2[82], damage drops to 1. If
		// Stats2[82] does not exceed Stats2[68], the second check never fires.
		if (probalility < Stats2[68])
		{
			SoundManager.Instance.PlaySND("Potion");
			AddHP(Damage);

			return IsDead;
		}

		if (probalility < Stats2[82])
		{
			Damage = 1.0f;
		}

		// Only the first special or companion entry in ItemList shares the damage. With 200 damage
		// and Stats2[158] 0.25, the player keeps 150 and that entry gets 25 and 25.
		if (IsPlayer && 0.0f < Stats2[158])
		{
			float tDamage = Damage * Stats2[158];
			Damage -= tDamage;
			for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; i++)
			{
				if (GameContext.ClientHandler.ItemList[i].IsSpecialRole || GameContext.ClientHandler.ItemList[i].IsCompanionState)
				{
					GameContext.ClientHandler.ItemList[i].ApplyDamageForCalculatedDamage(combatType, tDamage * 0.5f, tDamage * 0.5f, critical, delay);
					break;
				}
			}
		}

		if (Role == CharacterRole.OBJECT)
			Damage = 1.0f;

		// Event mode replaces everything above. Other roles take 5 down to 1 by Offset bands two
		// units wide: an Offset of 3.5 gives 4.
		if (GameContext.ClientHandler.IsEventMode())
		{
			if (Role == CharacterRole.SELECT)
				Damage = BaseDamage * 0.2f;
			else
			{
				if (attack.Offset < 2.0f)
					Damage = 5.0f;
				else if (attack.Offset < 4.0f)
					Damage = 4.0f;
				else if (attack.Offset < 6.0f)
					Damage = 3.0f;
				else if (attack.Offset < 8.0f)
					Damage = 2.0f;
				else
					Damage = 1.0f;
			}
		}

		ShowDamageDisplay(Damage, combatType, critical, false);
		// Passes both the raw and the final damage.
		attack.OnDamagedTarget(this, damage, Damage, combatType, critical);

		if (null != DamageListener)
			DamageListener.OnDamage();

		// The final damage goes to _ApplyDamage in two equal halves, and its result becomes this
		// method's return value.
		return _ApplyDamage(Damage * 0.5f, Damage * 0.5f, combatType, delay, false);
	}

	public float ElapsedTime
	{
		get
		{
			return MaxHp;
		}
	}

	/// <summary>
	/// ScaleRate is the gap from the current x scale: from 1.8 to 2.4 it is 0.6. With no gap,
	/// IsScaling and BaseScale stay unchanged.
	/// </summary>
	public void SetScaleTo(float to)
	{
		ScaleRate = to - transform.localScale.x;
		if (0.0f == ScaleRate)
			return;

		IsScaling = true;
		BaseScale = to;
	}

	public void NetOnCastComplete()
	{
		if (null == BodyAnimator)
			return;

		// The cast effect stops before the death check, so it stops for dead characters too.
		OnCastEffectStop();

		if (IsDead)
			return;

		if (IsBehaviorLock())
		{
			if (CurrentSkill != null && CurrentSkill.Unit.IsVisible == false)
				return;
		}

		// All state checks read animator layer 3.
		var stateInfo = BodyAnimator.GetCurrentAnimatorStateInfo(3);

		if (IsPlayer || IsSpecialRole || IsCompanionState)
		{
			if (stateInfo.IsName("Quick Attack"))
			{
				if (WeaponKind == WeaponKind2.DISTANT)
					return;

				if (AttackData == null)
					return;

				// A positive Stats2[25] swaps the staff sound.
				if (WeaponKind == WeaponKind2.MAGICAL)
				{
					if (0.0f < Stats2[25])
						SoundManager.Instance.PlaySND("StaffShock");
					else
						SoundManager.Instance.PlaySND("Staff");
				}
				else if (WeaponKind == WeaponKind2.BOW)
				{
					SoundManager.Instance.PlaySND("ShootBow");
				}
				else
				{
					SoundManager.Instance.PlaySND("Swing");
				}
			}
			else if (stateInfo.IsName("SkillThrow")
				  || stateInfo.IsName("SkillQuickCast")
				  || stateInfo.IsName("SkillCast")
				  || stateInfo.IsName("SkillTripleShot")
				  || stateInfo.IsName("SkillShot")
				  || stateInfo.IsName("SkillImmediatelyCast")
				)
			{
				if (CurrentSkill != null)
					CurrentSkill.Play();
			}
			else if (stateInfo.IsName("SkillTripleStrike"))
			{
				if (CurrentSkill != null)
					CurrentSkill.Play();
			}

			// Keeps player-side units out of the branch below, which plays skills but no Quick
			// Attack sounds.
			return;
		}

		if (!stateInfo.IsName("Quick Attack"))
		{
			if (stateInfo.IsName("SkillThrow")
				|| stateInfo.IsName("SkillQuickCast")
				|| stateInfo.IsName("SkillCast")
				|| stateInfo.IsName("SkillTripleShot")
				|| stateInfo.IsName("SkillShot")
				|| stateInfo.IsName("SkillImmediatelyCast")
			)
			{
				if (CurrentSkill != null)
					CurrentSkill.Play();
			}
			else if (stateInfo.IsName("SkillTripleStrike"))
			{
				if (CurrentSkill != null)
					CurrentSkill.Play();
			}
		}
	}

	// 캐릭터 초기화
	public void InitPlayer()
	{
		// InitPlayer registers this listener each time it runs. It then resets Stats, sets both
		// ids to PlayerId, scales to 1.8, fires the spawn event and adds buff 7.
		EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", OnUpdateEquipState);

		Stats.Reset();
		Stats.IsRepeatable = GameContext.Options.PlayerId;
		Stats.IsActive = GameContext.Options.PlayerId;

		Role = CharacterRole.SELECT;
		transform.localScale = Vector3.one * 1.8f;

		Reset();

		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySpawnPlayer", 0);

		AddBuff(null, 7, 0.0f, 1.0f);
	}

	/// <summary>
	/// Waits the given number of seconds, then fires OnCastEffect.
	/// </summary>
	private IEnumerator CoTriggerAfter(float after)
	{
		yield return new WaitForSeconds(after);

		OnCastEffect();
	}

	private void SendUpdateHostInfo()
	{
		// Health is copied into the message just before sending, and only while connected and
		// inside a raid zone.
		if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.IsInRaidZone)
		{
			Stats.HostPlayerInfoMessage.health = Stats.Health;
			GameContext.ChatNetwork.Send(Stats.HostPlayerInfoMessage);
		}
	}

	public void Kill()
	{
		// Started by string name, so StopCoroutine("CoKillAfter") can cancel it.
		StartCoroutine("CoKillAfter");
	}

	// Started by name from Kill (the training ground's all-kill): the character dies on the next frame.
	private IEnumerator CoKillAfter()
	{
		yield return null;
		ImmediatelyKill();
	}

	public float CurrentHp
	{
		get
		{
			return SecureValue.Value;
		}
		set
		{
			SecureValue.Value = value;
		}
	}

	/// <summary>
	/// Only x and y are compared, so a change in z alone sends nothing. Dead units send nothing.
	/// The local owner sends player info. The host sends health for raid-ready units and object
	/// info for moving ready-to-attack units.
	/// </summary>
	private void NetUpdate()
	{
		if (IsOwnedByLocalPlayer)
		{
			if (IsDead)
				return;

			if (Stats.Position.x != gameObject.transform.localPosition.x || Stats.Position.y != gameObject.transform.localPosition.y)
			{
				Stats.Position = gameObject.transform.localPosition;
				SendUpdatePlayerInfo();
			}
		}
		else if (GameContext.ClientHandler.IsHost)
		{
			if (IsDead)
				return;

			if (IsRaidReady && Stats.Health != CurrentHp)
			{
				Stats.Health = CurrentHp;
				SendUpdateHostInfo();
			}

			if (IsReadyToAttack)
			{
				if (Stats.Position.x != gameObject.transform.localPosition.x || Stats.Position.y != gameObject.transform.localPosition.y)
				{
					Stats.Position = gameObject.transform.localPosition;
					Stats.Health = CurrentHp;
					SendUpdateObjectInfo();
				}
			}
		}
	}

	private IEnumerator CoDieAfter()
	{
		// Only deactivates the object after two seconds; it is not destroyed.
		yield return new WaitForSeconds(2.0f);

		transform.localScale = Vector3.zero;
		transform.gameObject.SetActive(false);
	}

	private void Awake()
	{
		Body = GetComponent<Rigidbody2D>();
		// An Animator assigned beforehand is kept; otherwise the one on this object is used.
		if (null == BodyAnimator)
			BodyAnimator = GetComponent<Animator>();

		DamageListener = GetComponent<EnemyBehaviour>();

		Behavior.Init(this);

		// Body may be null here. StopMove does not check Body, so it needs a Rigidbody2D.
		if (Body != null)
		{
			Body.gravityScale = BaseGravity;
			Body.centerOfMass = new Vector2(0, 0.4f);
		}

		if (null != BodyAnimator)
		{
			ChildRoot = BodyAnimator.gameObject.transform.FindChild("Skeleton");
		}
	}

	public void StopMove()
	{
		Body.velocity = Vector2.zero;
	}

	private void _Kill(float delay)
	{
		// Order matters: IsDead is set next, which stops further damage and network updates,
		// before HP is zeroed and the raid sync runs.
		TriggerAction("TriggerDead");

		IsDead = true;

		GameContext.ClientHandler.RemoveActiveCharacter(this);

		CurrentHp = 0.0f;
		// The higher gravity makes the corpse fall.
		Body.gravityScale = 3.0f;

		ShowHP(false);

		if (Role == CharacterRole.OBJECT)
		{
			EffectManager.Instance.Show("Effect_HiggsPoisonExplosion", gameObject);
			SoundManager.Instance.PlaySND("HiggsPosionExplosion");

			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyDefenseObjectDead");
			StartCoroutine(DestroyAfter(0.1f));
		}
		else if (Role == CharacterRole.Player)
			StartCoroutine(DieAfter());
		else
			StartCoroutine(CoDieAfter());

		if (Role == CharacterRole.SELECT)
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyPlayerDie");
		else if (Role == CharacterRole.ENEMY)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyBossDie");
			StartCoroutine("CoDropItem");
			SoundManager.Instance.PlaySND("BossDie");
		}
		else if (Role == CharacterRole.ELITE)
		{
			if (null != GameContext.ClientHandler.Hero)
			{
				// The integer range gives 0, 1 or 2. Buff 27 and buff 26 each come with a
				// one-in-three chance, and the rest of the time no buff is given.
				int colorNum = Random.Range(0, 3);

				if (colorNum == 2)
				{
					GameContext.ClientHandler.Hero.AddBuff(null, 27, 1.0f, 10000000.0f);
					SoundManager.Instance.PlaySND("PickLegend");
				}
				else if (colorNum == 1)
				{
					GameContext.ClientHandler.Hero.AddBuff(null, 26, 1.0f, 1000000.0f);
					SoundManager.Instance.PlaySND("PickLegend");
				}
			}

			// Reserve keeps counting past 100, but drops stop after the hundredth kill.
			GameContext.ClientHandler.RunStats.Reserve += 1;
			if (GameContext.ClientHandler.RunStats.Reserve <= 100)
				StartCoroutine("CoDropItem");

			// The integer range picks MonsterDie1 or MonsterDie2.
			SoundManager.Instance.PlaySND("MonsterDie" + Random.Range(1, 3));
		}
		else if (Role != CharacterRole.SELECT && IsSpecialRole == false && !IsCompanionState)
		{
			GameContext.ClientHandler.RunStats.Reserve += 1;
			if (GameContext.ClientHandler.RunStats.Reserve <= 100)
				StartCoroutine("CoDropItem");

			SoundManager.Instance.PlaySND("MonsterDie" + Random.Range(1, 3));
		}

		// The raid sync sends the zeroed health.
		if (GameContext.ClientHandler.IsRaidMode())
		{
			if (IsRaidReady || IsReadyToAttack)
			{
				Stats.Health = CurrentHp;
				SendUpdateHostInfo();
			}
		}
	}

	private void FixedUpdate()
	{
		// Skips physics while paused or while RoundNumber differs from ExpGauge.
		if (GameContext.ClientHandler.IsPause() || GameContext.ClientHandler.RoundNumber != ExpGauge)
			return;

		// Objects skip _FixedUpdate and run Behavior directly.
		if (Role == CharacterRole.OBJECT)
		{
			Behavior.Run();
		}
		else
		{
			_FixedUpdate();
		}
	}

	/// <summary>
	/// Plays only a sound, and only when none of the gates return first.
	/// </summary>
	public void NetOnSwing()
	{
		if (IsDead)
			return;

		if (IsBehaviorLock())
			return;

		if (IsSkillDelay(false))
			return;

		if (AttackData == null)
			return;

		if (IsPlayer || IsSpecialRole || IsCompanionState)
			SoundManager.Instance.PlaySND("Swing");
	}

	public void InitPlayerMirror(PlayerCharacter original, PlayerCharacter.SkillSlot actions)
	{
		Stats.Reset();

		LinkedUnit = original;
		Role = CharacterRole.MIRROR;
		transform.localScale = Vector3.one * 1.8f;

		Reset();

		// Worked case: Attack 0.5 plus Reach 0.2 gives 0.7. If Stats2[1] is 0 and Stats2[22] is
		// 100, then Stats2[22] becomes 70. Only the first positive stat is scaled.
		float damagePer = actions.Unit.Attack + actions.Reach;

		if (0.0f < Stats2[1])
			Stats2[1] *= damagePer;
		else if (0.0f < Stats2[22])
			Stats2[22] *= damagePer;
		else if (0.0f < Stats2[23])
			Stats2[23] *= damagePer;
		else if (0.0f < Stats2[24])
			Stats2[24] *= damagePer;
		else if (0.0f < Stats2[25])
			Stats2[25] *= damagePer;

		// Added after the stat scaling, so the original's Stats2[157] raises only the mirror's HP:
		// 0.7 plus 0.3 leaves HP unchanged.
		if (0.0f < LinkedUnit.Stats2[157])
			damagePer += LinkedUnit.Stats2[157];

		CurrentHp *= damagePer;

		if (0.0f < original.Stats2[104])
			LifeTimer = 1800.0f;
		else
			LifeTimer = actions.Unit.Armor + actions.BaseSpeed;
		if (1.0f < Stats2[32])
			Stats2[32] = 1.0f;

		Stats2[13] = 0.0f;

		AddBuff(null, 7, 0.0f, 1.0f);
	}

	public void NetInitPlayerSkeleton(long characterUID, PlayerCharacter rowner, PlayerCharacter.SkillSlot rData, int curWeaponLevel)
	{
		// IsActive and IsLocked are set after InitPlayerSkeleton, so these are the values left.
		InitPlayerSkeleton(rowner, rData, curWeaponLevel);
		Stats.IsActive = characterUID;
		Stats.IsLocked = true;
	}

	/// <summary>
	/// ComboIndex 1 gives 12.25, 2 gives 25, 3 gives 56.25, and any other value gives 4.
	/// </summary>
	public float GetPuppetDistance()
	{
		switch (ComboIndex)
		{
		case 1:
			return 7.0f * 1.75f;
		case 2:
			return 10.0f * 2.5f;
		case 3:
			return 15.0f * 3.75f;
		default:
			return 2.0f * 2.0f;
		}
	}

	private void SetWeaponElementEffect()
	{
		// Destroys any previous effect first, so at most one element effect is attached.
		if (null != elementEffect)
		{
			elementEffect.ForceDestory();
			elementEffect = null;
		}

		ItemInventory.EquipmentItem item = (ItemInventory.EquipmentItem)ItemInventory.Instance.GetEquipWeapon();

		if (item == null)
			return;

		if (item.GetMainAttrValue() < 4000)
			return;

		ItemData fileInfo = null;
		if (item.GetCategory() == 1)
		{
			// The cast truncates the stored float to an item id. A failed lookup, or a category
			// other than 1 to 3, falls back to the weapon's own Info.
			GameDataTables.Instance.ItemsById.TryGetValue((int)Stats2[189], out fileInfo);
		}
		else if (item.GetCategory() == 2)
		{
			GameDataTables.Instance.ItemsById.TryGetValue((int)Stats2[190], out fileInfo);
		}
		else if (item.GetCategory() == 3)
		{
			GameDataTables.Instance.ItemsById.TryGetValue((int)Stats2[191], out fileInfo);
		}

		if (fileInfo == null)
		{
			fileInfo = item.Info;
		}

		// The prefab comes from the item's Tag and is parented under BeltRenderer.
		GameObject wobj = CacheManager.Instance.Instantiate("Effects/Prefabs/" + fileInfo.Tag, BeltRenderer.gameObject);
		elementEffect = wobj.GetComponent<EffectPlayer>();
		if (null == elementEffect)
			return;

		// Picks the first positive stat among 22 to 25, else 1.
		int key = 1;
		if (0.0f < Stats2[22])
		{
			key = 22;
		}
		else if (0.0f < Stats2[23])
		{
			key = 23;
		}
		else if (0.0f < Stats2[24])
		{
			key = 24;
		}
		else if (0.0f < Stats2[25])
		{
			key = 25;
		}
		else
		{
			key = 1;
		}

		elementEffect.Init(key, fileInfo.Offset, fileInfo.Scale, 800 + fileInfo.UpgradeLevel);
	}

	private IEnumerator CoDestroy()
	{
		// Unlike CoDieAfter, this destroys the GameObject rather than hiding it.
		yield return new WaitForSeconds(2.0f);

		Destroy(gameObject);
	}
}
