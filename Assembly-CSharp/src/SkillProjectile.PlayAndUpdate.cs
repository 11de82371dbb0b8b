/*
 * Runs a skill projectile's work after it is fired. _Play loads the owner, skill slot and weapon
 * config into shared fields (damage, buff, hit counts, AttackKind) and then enters the state named
 * by the config. The per-frame state handlers (the _start and _run methods) move or time out the
 * projectile. ProcessDamage later reads the same fields to hit a victim, and FixedUpdate drives
 * the state machine and re-checks lingering overlaps once per second. _Play must run before
 * ProcessDamage, because ProcessDamage uses skillData, target, BuffId and hitLimit as _Play left
 * them.
 */
using UnityEngine;

public partial class SkillProjectile : TagPrefabDestroyer {

	void ProcessDamage(PlayerCharacter victim) {
		
		// Sign of power is the knockback side: -1 when the victim is left of the projectile, else
		// 1. BonusDamage (set from Sway in _Play) only scales it when positive.
		float power = ((victim.transform.localPosition - transform.localPosition).x < 0.0f) ? -1 : 1;
		if (0.0f < BonusDamage) {
			power *= BonusDamage;
		}
		// Modes 1, 2 and 3 deal damage only through ApplyDamageEx, and only gain exp when it
		// returns true. Mode 4 skips damage and buffs and adds FixedDamage HP instead.
		if (skillData.FireMode == 2) {
			if (0.0f < skillData.ReloadTime) {
				if (true == victim.ApplyDamageEx(this, power)) {
					ApplyExp(victim);
				}
			}
			if (0 != BuffId) {
				AddBuffToTarget(victim, BuffId, buffValue, BuffDuration);
			}
		}
		else if (skillData.FireMode == 1) {
			if (0.0f < skillData.ReloadTime) {
				// Retries ApplyDamageEx up to hitLimit times and stops after the first success. If
				// hitLimit is 0 or below, mode 1 deals no damage at all.
				for (int i = 0; i < hitLimit; ++i) {
					if (true == victim.ApplyDamageEx(this, power)) {
						ApplyExp(victim);
						break;
					}
				}
			}
			if (0 != BuffId) {
				AddBuffToTarget(victim, BuffId, buffValue, BuffDuration);
			}
		}
		else if (skillData.FireMode == 3) {
			// When an owner exists, mode 3 takes its push side from the flight direction, and only
			// falls back to relative position when velocity.x is exactly 0.
			if (null != target) {
				if (velocity.x < 0) {
					power = -1;
				}
				else if (0 < velocity.x) {
					power = 1;
				}
				else {
					power = ((victim.transform.localPosition - transform.localPosition).x < 0.0f) ? -1 : 1;
				}

				if (0.0f < BonusDamage) {
					power *= BonusDamage;
				}
			}
			if (true == victim.ApplyDamageEx(this, power)) {
				ApplyExp(victim);
			}
			if (0 != BuffId) {
				AddBuffToTarget(victim, BuffId, buffValue, BuffDuration);
			}
		}
		else if (skillData.FireMode == 4) {
			victim.AddHP(FixedDamage);
		}
		// Push runs for every fire mode, with target (the owner) passed to it. The hit effect
		// always plays at the victim.
		if (true == IsName("Push")) {
			victim.Push(target);
		}
		ShowHitEffect(victim.GetTargetPos());
	}

	void ApplyExp(PlayerCharacter a_target) {
		// Exp goes to the owner stored in target, so an owner-less projectile grants none.
		if (null != target) {
			target.ApplyExp(a_target);
		}
	}

	public void PostSurveillant_start() {
		Init();
		// In raid mode a client-controlled copy goes idle and does no homing of its own.
		if (true == GameContext.ClientHandler.IsRaidMode() && IsClientControlled) {
			ChangeState("eS_Idle");
			return;
		}

		homingTarget = null;
		// Only candidates closer than 100 units can be picked, and the closest one wins. Owner
		// players search UnitList, other owners search ItemList.
		float beforeDist = 100f;
		if (IsOwnerPlayer() == true)
		{
			for (int i = 0; i < GameContext.ClientHandler.UnitList.Count; ++i)
			{
				toTarget = GameContext.ClientHandler.UnitList[i].transform.localPosition - transform.localPosition;

				if (toTarget.magnitude < beforeDist)
				{
					beforeDist = toTarget.magnitude;
					homingTarget = GameContext.ClientHandler.UnitList[i];
				}
			}
		}
		else {
			for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; ++i)
			{
				toTarget = GameContext.ClientHandler.ItemList[i].transform.localPosition - transform.localPosition;

				if (toTarget.magnitude < beforeDist)
				{
					beforeDist = toTarget.magnitude;
					homingTarget = GameContext.ClientHandler.ItemList[i];
				}
			}
		}

		if (null != homingTarget) {
			// Flight direction is fixed once here at unit length times RateScale. It is not
			// re-aimed later in this method.
			velocity = homingTarget.GetTargetPos() - transform.localPosition;
			velocity.Normalize();
			velocity *= skillData.RateScale;
		}
		else {
			// With no candidate in range, the projectile goes idle, schedules the next projectile
			// after 0.5 and shows a hit effect at once.
			ChangeState("eS_Idle");
			NextProjectile(0.5f);
			ShowHitEffect();
		}
	}

	public void FSM_eS_IceBomb_run() {
		// The timer counts down each frame, and at zero the next projectile follows with no delay.
		timer -= Time.deltaTime;
		if (timer <= 0f) {
			ChangeState("eS_Idle");
			NextProjectile(0f);
		}
	}

	public void Reflection(PlayerCharacter a_target) {
		if (null == target)
			return;
		// Only mode 3 is reflected. Spawn state is reset, the aim point becomes the current
		// owner's target position and direction flips. Play is then called again with a_target as
		// the new first argument, keeping source and skillData.
		if (skillData.FireMode == 3) {
			spawnIndex = 0;
			canSpawnEffects = false;
			hasDirectTarget = true;

			endPosition = target.GetTargetPos();
			direction *= -1;
			ChangeState("eS_Idle");
			Play(a_target, source, skillData);
		}
	}

	public void Blood_run() {
		if (null != target) {
			// While timer is at most 0.5, the projectile follows an arc. For example, with
			// moveSpeed 5 and a 0.02 step, timer grows 0.02 per frame, so the arc part lasts about
			// 25 frames.
			if (timer <= 0.5f) {
				timer = timer + (Time.deltaTime * moveSpeed * 0.2f);
				transform.localPosition = TrajectoryMath.MathArcPosEx(startPosition, target.GetTargetPos(), timer, range);
			} else {
				// After the arc, each frame covers a share of the remaining gap of deltaTime times
				// moveSpeed times 1.5 (15% at moveSpeed 5 and a 0.02 step), so it slows as it
				// closes in.
				velocity = target.GetTargetPos() - transform.localPosition;
				transform.localPosition += (velocity * Time.deltaTime * moveSpeed * 1.5f);
			}
		}
		else {
			// Losing the owner ends the flight.
			NextProjectile(0.5f);
			ChangeState("eS_Idle");
		}
	}

	void SetCollision() {
		if (null == target) 
			return;

		// Turns off physics contact with every obstacle so walls do not stop the projectile.
		for (int i = 0; i < GameContext.ClientHandler.ObstacleList.Count; ++i) {
			Physics2D.IgnoreCollision(GameContext.ClientHandler.ObstacleList[i].GetComponent<Collider2D>(), GetComponent<Collider2D>());
		}
	}

	public void _Play(PlayerCharacter a_owner, PlayerCharacter.SkillSlot a_ownerTalent, WeaponConfig a_bulletElement) {
		if (null == a_bulletElement) {
			return;
		}
		if (null == a_owner) {
			return;
		}
		// When hasExtraHit is set, the collider state and the final state change are both left
		// alone.
		if (false == hasExtraHit) {
			HitCollider.enabled = false;
		}
		target = a_owner;
		source = a_ownerTalent;
		skillData = a_bulletElement;
		duration = a_bulletElement.Spread;
		BuffId = 0;
		useAltColor = false;
		altColor = Color.white;
		// Without a skill slot the chance scale defaults to 1.
		if (null != source) {
			chanceScale = source.Unit.ChanceRate;
		} else {
			chanceScale = 1.0f;
		}
		// EmptySound is used as the lookup key. A missing key leaves bloodData at its default.
		GameDataTables.Instance.SkillParamsByName.TryGetValue(a_bulletElement.EmptySound, out bloodData);
		ownerType = GetCharacterTypeToOwnerType(target.Role);
		target.GetDamage(this, (null != a_ownerTalent));
		// damageSpread keeps this base value, and the formulas below rewrite BaseDamage from it.
		BaseDamage += cooldown;
		damageSpread = BaseDamage;
		IsRepeating = a_bulletElement.IsScoped;
		if (skillData.FireMode == 3) {
			if (ownerType == OwnerKind.PLAYER) {
				if (skillData.MagazineSize == 2) {
					// The hit count adds stat 65 to DamageScale and is truncated to int.
					hitCount2 = (int)(skillData.DamageScale + target.Stats2[65]);
				}
				Offset = 20.0f;
				// In event mode Offset becomes the distance to the first unit with the PLAYER
				// role, and stays 20 if there is none.
				if (true == GameContext.ClientHandler.IsEventMode()) {
					for (int i = 0; i < GameContext.ClientHandler.UnitList.Count; ++i) {
						if (GameContext.ClientHandler.UnitList[i].Role == PlayerCharacter.CharacterRole.PLAYER) {
							Offset = (GameContext.ClientHandler.UnitList[i].transform.localPosition - target.transform.localPosition).magnitude;
							break;
						}
					}
				}
			}
			else {
				AttackKind = a_bulletElement.BurstCount;
			}
			BaseDamage = damageSpread * (1.0f + GetElemenetDamageRate(target, AttackKind));
		}
		else {
			hitCount2 = (int)(skillData.DamageScale + target.Stats2[65]);
			// isMineMasterAttack needs a skill slot, a positive stat 165 and skill 47 or 48.
			bool isMineMasterAttack = (null != a_ownerTalent && 0.0f < target.Stats2[165] && (a_ownerTalent.Unit.SkillId == 47 || a_ownerTalent.Unit.SkillId == 48));
			if (isMineMasterAttack) {
				// AttackKind is rolled from 1 to 4 only while it is still 0, so a later _Play on
				// the same instance keeps the earlier roll.
				if (AttackKind == 0) {
					AttackKind = Random.Range(1, 5);
				}
			}
			else {
				AttackKind = a_bulletElement.BurstCount;
			}
			BonusDamage = a_bulletElement.Sway;

			// The base is floored at 30 before any multiplier is applied.
			if (damageSpread < 30.0f) {
				damageSpread = 30.0f;
			}
			float element = 0.0f;
			float buffDamage = 0.0f;

			if (null != a_ownerTalent) {
				element = a_ownerTalent.Reach;
				buffDamage = a_ownerTalent.BaseRange;
				if (a_ownerTalent.Unit.SkillId == 14 || a_ownerTalent.Unit.SkillId == 22) {
					if (0.0f < target.Stats2[177]) {
						ElapsedTime += (target.Stats2[177] * 0.1f);
						// hitLimit is the truncated stat, plus 1 on a coin flip. For example, 2.7
						// gives 2 or 3 hits and adds 0.27 to ElapsedTime.
						hitLimit = (int)(target.Stats2[177]);
						if (0 == Random.Range(0, 2)) {
							hitLimit++;
						}
					}
					if (0.0f < target.Stats2[176]) {
						element += target.Stats2[176];
					}
				}
				if (0.0f < target.Stats2[161] && a_ownerTalent.Unit.SkillId == 49) {
					element += target.Stats2[162];
					buffDamage += target.Stats2[162];
				}
				if (a_ownerTalent.Unit.SkillId == 4 || a_ownerTalent.Unit.SkillId == 21) {
					if (0.0f < target.Stats2[173]) {
						// Skills 4 and 21 scale only the slot's own Reach and BaseRange, since the
						// additions above belong to other skill ids.
						element *= target.Stats2[173];
						buffDamage *= target.Stats2[173];
					}

					if (0.0f < target.Stats2[202]) {
						element += target.Stats2[202];
					}

					if (0.0f < target.Stats2[234]) {
						ElapsedTime += target.Stats2[234];
					}
				}
				if (0.0f < target.Stats2[233] && source.Unit.ThumbnailKey.CompareTo("#SKILLDESC_THUMBNAIL_FIRE") == 0) {
					element += target.BuffList.ElementDamage;
				}
				if (a_bulletElement.FireMode == 2) {
					duration += a_ownerTalent.BaseSpeed;
				}

				if (ownerType == OwnerKind.PLAYER) {
					if (a_ownerTalent.IsAdvantageWeapon(target.WeaponKind)) {	// 습득 특성 보정(검, 지팡이, 활)
						element += a_ownerTalent.Unit.WeaponBonus;
						if (target.WeaponKind == PlayerCharacter.WeaponKind2.SWORD) {
							element += target.Stats2[84];
						}
						else if (target.WeaponKind == PlayerCharacter.WeaponKind2.WAND) {
							;
						}
						else if (target.WeaponKind == PlayerCharacter.WeaponKind2.BOW) {
							element += target.Stats2[86] + target.Stats2[151] + target.Stats2[152];
							if (0.0f < target.Stats2[152]) {
								useAltColor = true;
								altColor = new Color(1.0f, 0.5f, 0.5f);
							}
						}
					}
					if (null != a_ownerTalent.Unit) {
						if (0.0f < target.Stats2[128])	{
							// Stat 128 packs a skill id in its thousands and a bonus in the rest.
							// For example, 4025 gives skill 4 and +0.25 element.
							int iEft = (int)(target.Stats2[128] / 1000f);
							float damDegree = target.Stats2[128] % 1000 * 0.01f;
                            if (a_ownerTalent.Unit.SkillId == iEft) {
                                element += damDegree;
                            }
                        }
					}
				}
			}
			else {
				// Without a skill slot, only these meteor models are changed: they always crit and
				// take the shared bonuses.
				if (skillData.ModelName.CompareTo("GreatMeteo") == 0 || skillData.ModelName.CompareTo("GreatMeteoExplosion") == 0 || skillData.ModelName.CompareTo("GreatMeteoMagma") == 0) {
					CritChance = 1.0f;
					if (0.0f < target.Stats2[202]) {
						element += target.Stats2[202];
					}
					if (0.0f < target.Stats2[233]) {
						element += target.BuffList.ElementDamage;
					}
					if (0.0f < target.Stats2[234]) {
						ElapsedTime += target.Stats2[234];
					}
				}
			}

			if (ownerType == OwnerKind.PLAYER) {
				BaseDamage = damageSpread * (a_bulletElement.ReloadTime + element + GetSkillDamageRate(target, AttackKind) + GetElemenetDamageRate(target, AttackKind));

				if (true == isMineMasterAttack) {
					if (0.0f < target.Stats2[106]) {
						element += target.Stats2[106];
					}
					if (0.0f < target.Stats2[182]) {
						element += target.Stats2[182];
					}
					if (a_ownerTalent.Unit.SkillId == 47) {
						BaseDamage = damageSpread * (target.Stats2[165] * (source.Unit.DamageRate + element) + target.Stats2[6] + GetElemenetDamageRate(target, AttackKind));
					}
					else if (a_ownerTalent.Unit.SkillId == 48) {
						BaseDamage = damageSpread * (target.Stats2[165] * (source.Unit.DamageRate + element) / (a_ownerTalent.Unit.DamageDivisor + a_ownerTalent.BaseSpeed) + target.Stats2[6] + GetElemenetDamageRate(target, AttackKind));
					}
				}
				float favDamageParam = 0.0f;
				// The bonus multiplier chosen depends on AttackKind being 0, 1 or 2. The
				// skill-specific terms below add to it, and it only applies when it ends up
				// positive.
				if (0 == AttackKind && 0.0f < target.Stats2[140]) {
					favDamageParam = target.Stats2[140];
				}
				else if (1 == AttackKind && 0.0f < target.Stats2[141]) {
					favDamageParam = target.Stats2[141];
				}
				else if (2 == AttackKind && 0.0f < target.Stats2[142]) {
					favDamageParam = target.Stats2[142];
				}
				if (null != a_ownerTalent) {
					if (source.Unit.SkillId == 8) {
						if (0.0f < target.Stats2[129]) {
							favDamageParam += target.Stats2[129];
						}
					}
					else if (0.0f < target.Stats2[145] && 27 <= source.Unit.SkillId && source.Unit.SkillId <= 29) {
						favDamageParam += target.Stats2[145];
					}
				}
				if (0.0f < favDamageParam) {
					BaseDamage *= favDamageParam;
				}
			}
			else {
				// Non-player owners use half the base plus Reach formula, with no skill or element
				// rate.
				BaseDamage = damageSpread * (a_bulletElement.ReloadTime + element) * 0.5f;
			}

			// A locked config clears the buff. With ReserveAmmo 0 and no lock, BuffId stays 0 from
			// above while buffValue and BuffDuration keep their old values.
			if (a_bulletElement.IsLocked) {
				BuffId = 0;
				buffValue = 0.0f;
				BuffDuration = 0.0f;
			}
			else if (0 != a_bulletElement.ReserveAmmo) {
				BuffId = a_bulletElement.ReserveAmmo;
				buffValue = damageSpread * (a_bulletElement.Velocity + element + GetSkillDamageRate(target, BuffId) + GetElemenetDamageRate(target, BuffId));
				BuffDuration = a_bulletElement.Zoom + buffDamage;
			}
			// This case replaces any buff set above with a fixed id, zero value and a 1-second
			// duration.
			if (0.0f < target.Stats2[232] && null != a_ownerTalent && a_ownerTalent.Unit.SkillId == 4 && skillData.ModelName.CompareTo("MeteoExplosion") == 0) {
				BuffId = 12;
				buffValue = 0.0f;
				BuffDuration = 1.0f;
			}
		}
		if (false == hasExtraHit) {
			// IconKey doubles as the name of the starting state.
			ChangeState(a_bulletElement.IconKey);
		}
	}
	
	public void WheelShot_run() {
		Default_move_run(0.5f, false);
	}

	void FixedUpdate() {

		// While paused, neither movement nor the overlap timer advances.
		if (true == GameContext.ClientHandler.IsPause()) {
			return;
		}

		stateMachine.Run();

		// Lingering overlaps are re-checked once per second, and the remainder carries over so the
		// rate holds at uneven steps.
		if (0 < hitTargets.Count) {
			triggerTimer += Time.deltaTime;
			if (1.0f <= triggerTimer) {
				triggerTimer -= 1.0f;
				CheckTriggerEnterObj();
			}
		}

		if (true == GameContext.ClientHandler.IsRaidMode()) {
			NetUpdate();
		}
	}

	/// <summary>
	/// Only the raid client-copy case is handled here. Any other case keeps its current state after
	/// Init.
	/// </summary>
	public void PoisonGas_start() {
		Init();
		if (true == GameContext.ClientHandler.IsRaidMode() && IsClientControlled) {
			ChangeState("eS_Idle");
			return;
		}
	}
}
