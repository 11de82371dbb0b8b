/*
 * Tracks the timed effects on one PlayerCharacter and turns them into per-frame stat totals,
 * damage ticks and state flags. AddBuff merges an incoming effect into the list by one of three
 * rules (per source, stacking, or keep the stronger), and Run, called once per frame, drives
 * CheckBuff. CheckBuff zeroes every total, re-applies each live effect whose Elapsed timer has run
 * out, counts timers down by Time.deltaTime and removes expired entries after RemoveBuff undoes
 * their state. Because the totals are rebuilt from scratch on each pass, a value written to a
 * bonus property between Run calls lasts only until the next Run. Init must supply the character
 * before effects that touch it are applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffManager2
{
	/// <summary>
	/// Effect ids are plain integers from 0 to 33; AddBuff, ApplyBuff, RemoveBuff and the Is*
	/// classifiers all switch on these constants, so a new id needs a case in each of them that
	/// should handle it.
	/// </summary>
	public const int SlotIndex00 = 0;
	
	public const int SlotIndex01 = 1;

	public const int SlotIndex02 = 2;

	public const int SlotIndex03 = 3;

	public const int SlotIndex04 = 4;

	public const int SlotIndex05 = 5;

	public const int SlotIndex06 = 6;

	public const int SlotIndex07 = 7;

	public const int SlotIndex08 = 8;

	public const int SlotIndex09 = 9;

	public const int SlotIndex10 = 10;

	public const int SlotIndex11 = 11;

	public const int SlotIndex12 = 12;

	public const int SlotIndex13 = 13;

	public const int SlotIndex14 = 14;

	public const int SlotIndex15 = 15;

	public const int SlotIndex16 = 16;

	public const int SlotIndex17 = 17;

	public const int SlotIndex18 = 18;

	public const int SlotIndex19 = 19;

	public const int SlotIndex20 = 20;

	public const int SlotIndex21 = 21;

	public const int SlotIndex22 = 22;

	public const int SlotIndex23 = 23;

	public const int SlotIndex24 = 24;

	public const int SlotIndex25 = 25;

	public const int SlotIndex26 = 26;

	public const int SlotIndex27 = 27;

	public const int SlotIndex28 = 28;

	public const int SlotIndex29 = 29;

	public const int SlotIndex30 = 30;

	public const int SlotIndex31 = 31;

	public const int SlotIndex32 = 32;

	public const int SlotIndex33 = 33;

	/// <summary>
	/// The target that carries these effects; most helpers check it for null, and IsOwnerDead
	/// treats null as dead.
	/// </summary>
	private PlayerCharacter character;

	/// <summary>
	/// Holds the damage from the most recent ApplyDamage tick; it is overwritten on every tick.
	/// </summary>
	private float dotDamage;

	/// <summary>
	/// Entries stay in this list until CheckBuff finds both Elapsed and Duration at or below zero.
	/// </summary>
	private List<BuffInstance> buffs = new List<BuffInstance>();

	/// <summary>
	/// The totals below are set to zero by ResetBuffStat and then rebuilt by ApplyBuff on every
	/// CheckBuff pass.
	/// </summary>
	private SecureFloat attackBonus = new SecureFloat();

	private SecureFloat defenseBonus = new SecureFloat();

	private SecureFloat speedBonus = new SecureFloat();

	private SecureFloat hasteBonus = new SecureFloat();

	private SecureFloat armorBonus = new SecureFloat();

	private SecureFloat critBonus = new SecureFloat();

	private SecureFloat shieldAmount = new SecureFloat();

	private SecureFloat poisonRate = new SecureFloat();

	private SecureFloat burnRate = new SecureFloat();

	private SecureFloat stunTime = new SecureFloat();

	private SecureFloat slowAmount = new SecureFloat();

	private SecureFloat regenRate = new SecureFloat();

	private SecureFloat expBonus = new SecureFloat();

	public List<BuffInstance> Buffs
	{
		get
		{
			return buffs;
		}
	}

	public float AttackBonus
	{
		get
		{
			return attackBonus.Value;
		}
		set
		{
			attackBonus.Value = value;
		}
	}

	public float DefenseBonus
	{
		get
		{
			return defenseBonus.Value;
		}
		set
		{
			defenseBonus.Value = value;
		}
	}

	public float SpeedBonus
	{
		get
		{
			return speedBonus.Value;
		}
		set
		{
			speedBonus.Value = value;
		}
	}

	public float HasteBonus
	{
		get
		{
			return hasteBonus.Value;
		}
		set
		{
			hasteBonus.Value = value;
		}
	}

	public float ArmorBonus
	{
		get
		{
			return armorBonus.Value;
		}
		set
		{
			armorBonus.Value = value;
		}
	}

	public float CritBonus
	{
		get
		{
			return critBonus.Value;
		}
		set
		{
			critBonus.Value = value;
		}
	}

	public float ShieldAmount
	{
		get
		{
			return shieldAmount.Value;
		}
		set
		{
			shieldAmount.Value = value;
		}
	}

	public float PoisonRate
	{
		get
		{
			return poisonRate.Value;
		}
		set
		{
			poisonRate.Value = value;
		}
	}

	public float BurnRate
	{
		get
		{
			return burnRate.Value;
		}
		set
		{
			burnRate.Value = value;
		}
	}

	public float StunTime
	{
		get
		{
			return stunTime.Value;
		}
		set
		{
			stunTime.Value = value;
		}
	}

	public float SlowAmount
	{
		get
		{
			return slowAmount.Value;
		}
		set
		{
			slowAmount.Value = value;
		}
	}

	public float RegenRate
	{
		get
		{
			return regenRate.Value;
		}
		set
		{
			regenRate.Value = value;
		}
	}

	public float ExpBonus
	{
		get
		{
			return expBonus.Value;
		}
		set
		{
			expBonus.Value = value;
		}
	}

	public void Init(PlayerCharacter chara)
	{
		character = chara;
	}

	/// <summary>
	/// Drops every entry at once, without RemoveBuff, so states such as Stun or Invincible that an
	/// entry set on the character are not cleared here.
	/// </summary>
	public void Reset()
	{
		buffs.Clear();
	}

	/// <summary>
	/// Meant to run once per frame, since CheckBuff advances every timer by Time.deltaTime.
	/// </summary>
	public void Run()
	{
		CheckBuff();
	}

	public bool HasDebuff()
	{
		for (int index = 0; index < buffs.Count; index++)
		{
			if (IsDebuff(buffs[index].BuffId))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsBuff(int buff)
	{
		for (int index = 0; index < buffs.Count; index++)
		{
			if (buffs[index].BuffId == buff)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only sets Duration to zero; the entries are removed later by CheckBuff, once their Elapsed
	/// timer has also reached zero. Ids classed by IsBonusDebuff are left running.
	/// </summary>
	public void ReleaseAllBuff()
	{
		for (int index = 0; index < buffs.Count; index++)
		{
			if (!IsBonusDebuff(buffs[index].BuffId))
			{
				buffs[index].Duration = 0f;
			}
		}
	}

	/// <summary>
	/// Ends every debuff the same delayed way as ReleaseAllBuff.
	/// </summary>
	public void ReleaseDebuff()
	{
		for (int index = 0; index < buffs.Count; index++)
		{
			if (IsDebuff(buffs[index].BuffId))
			{
				buffs[index].Duration = 0f;
			}
		}
	}

	/// <summary>
	/// Merges an effect into the list. Ids 1 to 6, 11, 12 and 15 are kept once per source id and
	/// overwritten; ids 26, 27 and 32 stack into one entry per id; every other id keeps one entry
	/// per id, and the larger Value wins. A new entry is added only when nothing matched and
	/// duration is positive.
	/// </summary>
	public void AddBuff(int ownerGId, int buff, float param, float duration, PlayerCharacter owner = null)
	{
		BuffInstance _zq = null;
		// In event mode only ids 12, 10 and 7 get past this check; all others are dropped.
		if (GameContext.ClientHandler.IsEventMode() && buff != SlotIndex12 && buff != SlotIndex10 && buff != SlotIndex07)
		{
			return;
		}
		// Boss and Elite characters in a secret room ignore ids 6, 11 and 12.
		if (GameContext.ClientHandler.IsSecretRoom() && (buff == SlotIndex06 || buff == SlotIndex11 || buff == SlotIndex12) && character != null && ((character.Role == PlayerCharacter.CharacterRole.Boss) || (character.Role == PlayerCharacter.CharacterRole.Elite)))
		{
			return;
		}
		// Ids 7 and 13 end all current debuffs before the new one is merged.
		if (buff == SlotIndex07 || buff == SlotIndex13)
		{
			ReleaseDebuff();
		}
		if (null != owner)
		{
			if (IsDebuff(buff))
			{
				// The owner's stat lengthens any debuff it casts; for example, 2s plus a stat of
				// 0.5 gives 2.5s.
				duration = duration + owner.Stats2[114];
			}
			if (buff == SlotIndex11)
			{
				// Id 11 is refused outright when a player-side owner has Stats2[172] above 0, or
				// when the target's own Stats2[172] is above 1.
				if ((owner.IsPlayer || owner.IsSpecialRole || owner.IsCompanionState) && (owner.Stats2[172] > 0f))
				{
					return;
				}
				if ((null != character) && (character.Stats2[172] > 1f))
				{
					return;
				}
			}
		}
		if (IsIndependentBuff(buff))
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				_zq = buffs[i];
				// The match needs both the source id and the effect id, so two sources keep two
				// separate entries of the same effect.
				if (_zq.SourceId == ownerGId && _zq.BuffId == buff)
				{
					_zq.BuffId = buff;
					_zq.Value = param;
					_zq.Duration = duration;
					// Tick records the last duration given; RemoveBuff reads it for id 17. Elapsed
					// is left as it was, so the next damage tick keeps its schedule.
					_zq.Tick = duration;
					if ((null != owner) && IsDebuff(buff))
					{
						_zq.Value = _zq.Value * (1f + owner.Stats2[117]);
					}
					return;
				}
			}
		}
		else if (IsStackBuff(buff))
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				_zq = buffs[i];
				// Stacks match on the effect id alone, whatever the source.
				if (_zq.BuffId == buff)
				{
					// Value counts the stacks; Tick is not updated on this path.
					_zq.Value += param;
					_zq.Duration = duration;
					// Id 32 is capped at 10; for example, 9 plus 3 gives 12, which is cut to 10.
					// Duration is also set to 0, so CheckBuff removes the entry on its next pass.
					if (_zq.BuffId == SlotIndex32 && 10f < _zq.Value)
					{
						_zq.Value = 10f;
						_zq.Duration = 0f;
					}
					return;
				}
			}
		}
		else
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				_zq = buffs[i];
				if (_zq.BuffId == buff)
				{
					// An existing id 31 entry is never refreshed, so the later call is ignored.
					if (_zq.BuffId == SlotIndex31)
					{
						return;
					}
					else if (_zq.Value < param)
					{
						_zq.Value = param;
						_zq.Duration = duration;
						_zq.Tick = duration;
					}
					else if ((_zq.Value == param) && (_zq.Duration < duration))
					{
						_zq.Duration = duration;
						_zq.Tick = duration;
					}
					// The owner's multiplier is applied to the stored Value after the comparison,
					// whether or not that value was just replaced.
					if ((null != owner) && IsDebuff(buff))
					{
						_zq.Value = _zq.Value * (1f + owner.Stats2[117]);
					}
					return;
				}
			}
		}
		// Reached only when no entry matched; a zero or negative duration adds nothing.
		if (duration <= 0f)
		{
			return;
		}
		_zq = new BuffInstance();
		_zq.BuffId = buff;
		_zq.Value = param;
		_zq.Duration = duration;
		// Elapsed of 0 means ApplyBuff runs on the very next CheckBuff pass.
		_zq.Elapsed = 0f;
		_zq.Source = owner;
		_zq.SourceId = ownerGId;
		_zq.Tick = duration;
		// Scale is the crit factor that ApplyDamage uses; 0.2 is kept only when there is no owner.
		_zq.Scale = 0.2f;
		if (null != owner)
		{
			_zq.Scale = owner.Stats2[115];
			// The second stat adds to Scale only when it is positive; for example, 0.3 plus 0.1
			// gives 0.4.
			if (0f < owner.Stats2[179])
			{
				_zq.Scale += owner.Stats2[179];
			}
			if (IsDebuff(buff))
			{
				_zq.Value = _zq.Value * (1f + owner.Stats2[117]);
			}
		}
		buffs.Add(_zq);
	}

	/// <summary>
	/// Rebuilds all totals and advances timers. Effects that ApplyBuff does not reschedule have
	/// Elapsed fall below zero and stay there, so they are re-applied on every pass; damage ids add
	/// 0.5 and id 15 adds 1 to Elapsed, so they fire on that period instead.
	/// </summary>
	private void CheckBuff()
	{
		BuffInstance _zq = null;
		ResetBuffStat();
		// Releasing first lets this same loop remove a dead target's entries whose Elapsed has run
		// out.
		if (IsOwnerDead())
		{
			ReleaseAllBuff();
		}
		// Walks backwards so that Remove does not shift entries that have not been visited yet.
		for (int i = buffs.Count - 1; i >= 0; i--)
		{
			_zq = buffs[i];
			if (_zq.Elapsed <= 0f)
			{
				// An entry with time left on Elapsed survives past its Duration until Elapsed is
				// used up. For example, with Duration 1.2 a damage effect ticks near 0, 0.5 and
				// 1.0 seconds and is removed near 1.5.
				if (_zq.Duration <= 0f)
				{
					RemoveBuff(_zq);
					buffs.Remove(_zq);
					continue;
				}
				else
				{
					ApplyBuff(_zq);
				}
			}
			ApplyBuffAllTime(_zq);
			_zq.Elapsed -= Time.deltaTime;
			_zq.Duration -= Time.deltaTime;
			// Duration is held at zero so the expiry test above keeps working.
			if (_zq.Duration < 0f)
			{
				_zq.Duration = 0f;
			}
		}
	}

	private bool IsOwnerDead()
	{
		if (null != character)
		{
			return character.IsDead;
		}
		return true;
	}

	/// <summary>
	/// On a poison tick, a player source with Stats2[201] above 0 has a chance of Stats2[207] times
	/// 100 out of 100 to fire a projectile at this target; 0.25 gives 25 in 100. The prefab path is
	/// built from the config's FireSound value.
	/// </summary>
	private void ProcessExplosionOfPoisonedTarget(BuffInstance buffDot)
	{
		if ((null != buffDot.Source) && (buffDot.Source.Stats2[201] > 0f) && (UnityEngine.Random.Range(0f, 100f) < buffDot.Source.Stats2[207] * 100f))
		{
			WeaponConfig gdataprojectile = null;
			if (GameDataTables.Instance.SkillParamsByName.TryGetValue("SkullExplosionPoisonedTarget", out gdataprojectile))
			{
				GameObject projectileObject = null;
				projectileObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + gdataprojectile.FireSound, GameContext.MainCanvasObject);
				projectileObject.transform.localPosition = character.GetTargetPos();
				projectileObject.GetComponent<SkillProjectile>().Play(buffDot.Source, gdataprojectile, false);
			}
			if (buffDot.Source.Stats2[209] > 0f)
			{
				// A Stats2[209] above 0 also adds id 6 for 0.5s with source id 0; as id 6 is a
				// debuff, AddBuff lengthens it by the source's stat.
				AddBuff(0, SlotIndex06, 0f, 0.5f, buffDot.Source);
			}
		}
	}

    /// <summary>
    /// Damage for one tick. For player-side sources each bonus adds b.Value times a stat, so
    /// bonuses add up and do not compound. The crit chance starts at 0.1 and the crit multiplier at
    /// 1, and both are raised by stats.
    /// </summary>
    private void ApplyDamage(BuffInstance b)
    {
        float damage = 0f;
        float criticalRate = 0.1f;
        float criticalMultiplier = 1f;
        damage = b.Value;
        if ((null != b.Source) && (b.Source.IsPlayer || b.Source.IsSpecialRole || b.Source.IsCompanionState))
        {
            if ((b.Source.Stats2[95] > 0f) && IsBuff(SlotIndex01))
            {
                damage = damage + (b.Value * b.Source.Stats2[95]);
            }
            if ((b.Source.Stats2[103] > 0f) && IsBuff(SlotIndex03))
            {
                damage = damage + (b.Value * b.Source.Stats2[103]);
            }
            if ((b.Source.Stats2[110] > 0f) && IsBuff(SlotIndex04))
            {
                damage = damage + (b.Value * b.Source.Stats2[110]);
            }
            if ((b.Source.Stats2[111] > 0f) && IsBuff(SlotIndex05))
            {
                damage = damage + (b.Value * b.Source.Stats2[111]);
            }
            if ((b.Source.Stats2[113] > 0f) && IsBuff(SlotIndex06))
            {
                damage = damage + (b.Value * (b.Source.Stats2[113] * b.Source.Stats2[6]));
            }
            if ((b.Source.Stats2[112] > 0f) && IsBuff(SlotIndex12))
            {
                damage = damage + (b.Value * b.Source.Stats2[112]);
            }
            // This condition compares the target's CurrentHp divided by its BaseDamage with 0.5.
            if ((b.Source.Stats2[116] > 0f) && (character.CurrentHp / character.BaseDamage >= 0.5f))
            {
                damage = damage + (b.Value * b.Source.Stats2[116]);
            }
            if ((b.Source.Stats2[135] > 0f) && (b.BuffId == SlotIndex05))
            {
                damage = damage + (b.Value * b.Source.Stats2[135]);
            }
            if (b.Source.Stats2[118] > 0f)
            {
                damage = damage + (b.Value * b.Source.Stats2[118]);
            }
            if ((b.Source.Stats2[96] > 0f) && IsBuff(SlotIndex11))
            {
                criticalMultiplier = criticalMultiplier + b.Source.Stats2[96];
            }
            if (b.Source.Stats2[119] > 0f)
            {
                criticalRate = criticalRate + b.Source.Stats2[119];
            }
            if (b.Source.Stats2[180] > 0f)
            {
                criticalRate = criticalRate + b.Source.Stats2[180];
            }
        }
        if (UnityEngine.Random.Range(0f, 1f) < criticalRate)
        {
            // Crit tick: with Value 100, Scale 0.2 and multiplier 1 this gives 120, then up to 10%
            // is taken off, leaving 108 to 120.
            dotDamage = damage * (1f + (b.Scale * criticalMultiplier));
            dotDamage = dotDamage - UnityEngine.Random.Range(0f, dotDamage * 0.1f);
            if (!IsOwnerDead())
            {
                // When ApplyDamageDot returns true, the source gets ApplyExp for this target.
                if (character.ApplyDamageDot(b.BuffId, dotDamage, true, 0f) && (null != b.Source))
                {
                    b.Source.ApplyExp(character);
                }
                if (null != b.Source)
                {
                    // Stats2[138] sends the source's on-hit handler; otherwise only a poison tick
                    // (id 4) with Stats2[73] triggers the recovery call.
                    if (b.Source.Stats2[138] > 0f)
                    {
                        b.Source.OnHitTarget(character, 0f, 0f, 0);
                    }
                    else if ((b.BuffId == SlotIndex04) && (b.Source.Stats2[73] > 0f))
                    {
                        b.Source.OnHitHPRecoveryRateByPoison();
                    }
                }
            }
        }
        else
        {
            // Normal tick: a Value of 100 gives between 90 and 100.
            dotDamage = damage - UnityEngine.Random.Range(0f, damage * 0.1f);
            if (!IsOwnerDead())
            {
                if (character.ApplyDamageDot(b.BuffId, dotDamage, false, 0f) && (null != b.Source))
                {
                    b.Source.ApplyExp(character);
                }
                if (null != b.Source)
                {
                    if (b.Source.Stats2[138] > 0f)
                    {
                        b.Source.OnHitTarget(character, 0f, 0f, 0);
                    }
                    else if ((b.BuffId == SlotIndex04) && (b.Source.Stats2[73] > 0f))
                    {
                        b.Source.OnHitHPRecoveryRateByPoison();
                    }
                }
            }
        }
    }

	/// <summary>
	/// Runs on each heal tick of id 15. It needs both the "HealDamage" config and the first skill
	/// slot whose Unit.Id is 48.
	/// </summary>
	private void ProcessSkillHealDamage()
	{
		if ((character.IsPlayer) && (character.Stats2[165] > 0f))
		{
			WeaponConfig dataProjectile = null;
			PlayerCharacter.SkillSlot skillData = null;
			PlayerCharacter target = null;
			GameDataTables.Instance.SkillParamsByName.TryGetValue("HealDamage", out dataProjectile);
			for (int i = 0; i < character.Skills2.Length; i++)
			{
				if ((null != character.Skills2[i]) && (character.Skills2[i].Unit.Id == 48))
				{
					skillData = character.Skills2[i];
					break;
				}
			}
			if ((dataProjectile != null) && (skillData != null))
			{
				SkillProjectile _uk = new SkillProjectile();
				_uk.SetInfo(character, skillData, dataProjectile);
				for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
				{
					target = GameContext.ClientHandler.Enemies[i];
					// The squared-distance test keeps enemies closer than 8 units; one at exactly
					// 8 is skipped.
					if ((null != target) && (!target.IsDead) && ((character.transform.localPosition - target.transform.localPosition).sqrMagnitude < 64f))
					{
						if (target.ApplyDamageEx(_uk, 0f))
						{
							character.ApplyExp(target);
						}
						EffectManager.Instance.Show("Effect_HealDamage", target.GetTargetPos());
						SoundManager.Instance.PlaySND("Blood", 0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Undoes what ApplyBuff set, just before the entry leaves the list. Stat totals need no undo
	/// because they are rebuilt on every pass; the damage ids other than 3 have no case here.
	/// </summary>
	private void RemoveBuff(BuffInstance b)
	{
		switch (b.BuffId)
		{
			case SlotIndex03:
				// Id 3 changes the move multiplier during its ticks, so its removal puts it back
				// to 1.
				SetMoveMultiplier(1f);
				break;

			case SlotIndex06:
				if (IsState(WeekDay.Stun))
				{
					SetOwnerState(WeekDay.Stun, false);
				}
				break;

			case SlotIndex07:
				SetOwnerState(WeekDay.Invincible, false);
				break;

			case SlotIndex10:
				SetOwnerState(WeekDay.Rage, false);
				if ((null != character) && (null != character.AuraEffect))
				{
					character.AuraEffect.SetActive(false);
				}
				break;

			case SlotIndex11:
				if (IsState(WeekDay.Freeze))
				{
					SetOwnerState(WeekDay.Freeze, false);
				}
				break;

			case SlotIndex12:
				if (IsState(WeekDay.Knockdown) && (null != character))
				{
					character.Knockdown(false);
				}
				break;

			case SlotIndex13:
				SetOwnerState(WeekDay.Giant, false);
				if (null != character)
				{
					// The scale is set to 1.8 whenever id 13 ends.
					character.SetScaleTo(1.8f);
				}
				break;

			case SlotIndex14:
				if ((null != character) && (null != character.AuraEffect))
				{
					character.AuraEffect.SetActive(false);
				}
				break;

			case SlotIndex17:
				// When id 17 ends it starts id 18 for the duration recorded in Tick, with this
				// character as owner.
				AddBuff(0, SlotIndex18, 0f, b.Tick, character);
				break;

			case SlotIndex25:
				SetOwnerState(WeekDay.Guard, false);
				break;

			case SlotIndex31:
				// The expiry of id 31 fires its projectile.
				ProcesseGreatMeteo(b);
				break;
		}
	}

	/// <summary>
	/// Applies one effect for this pass. Damage and heal ids move their own Elapsed forward to set
	/// the next tick; all other ids add to the totals, which were zeroed just before, so the totals
	/// stay valid only after this pass.
	/// </summary>
	private void ApplyBuff(BuffInstance b)
	{
		switch (b.BuffId)
		{
			case SlotIndex01:
			case SlotIndex02:
			case SlotIndex05:
				// Adding to Elapsed, instead of setting it, keeps any lateness from the frame
				// step; a tick at Elapsed -0.02 sets the next one at 0.48.
				b.Elapsed = 0.5f + b.Elapsed;
				SoundManager.Instance.PlaySND("Hit", 0f);
				ApplyDamage(b);
				break;

			case SlotIndex04:
				b.Elapsed = 0.5f + b.Elapsed;
				SoundManager.Instance.PlaySND("Hit", 0f);
				ApplyDamage(b);
				ProcessExplosionOfPoisonedTarget(b);
				break;

			case SlotIndex03:
				b.Elapsed = 0.5f + b.Elapsed;
				SoundManager.Instance.PlaySND("Hit", 0f);
				if ((null != b.Source) && (b.Source.IsPlayer || b.Source.IsSpecialRole || b.Source.IsCompanionState) && (b.Source.Stats2[132] > 0f))
				{
					SetMoveMultiplier(b.Source.Stats2[132]);
				}
				ApplyDamage(b);
				break;

			case SlotIndex06:
				SetOwnerState(WeekDay.Stun, true);
				break;

			case SlotIndex07:
				SetOwnerState(WeekDay.Invincible, true);
				break;

			case SlotIndex10:
				SetOwnerState(WeekDay.Rage, true);
				// Value goes to attack, and speed and haste each get a fixed 0.5, for as long as
				// the entry lives.
				AttackBonus = AttackBonus + b.Value;
				SpeedBonus = SpeedBonus + 0.5f;
				HasteBonus = HasteBonus + 0.5f;
				if (null != character.AuraEffect)
				{
					character.AuraEffect.SetActive(true);
				}
				break;

			case SlotIndex11:
				SetOwnerState(WeekDay.Freeze, true);
				break;

			case SlotIndex12:
				character.Knockdown(true);
				break;

			case SlotIndex13:
				SetOwnerState(WeekDay.Giant, true);
				DefenseBonus = DefenseBonus + b.Value;
				break;

			case SlotIndex14:
				ArmorBonus = ArmorBonus + 0.2f;
				CritBonus = CritBonus + b.Value;
				if (null != character.AuraEffect)
				{
					character.AuraEffect.SetActive(true);
				}
				break;

			case SlotIndex15:
				b.Elapsed = 1f + b.Elapsed;
				// Heals BaseDamage times Value once a second; for example, 1000 times 0.05 heals
				// 50 per tick.
				character.AddHP(character.BaseDamage * b.Value);
				EffectManager.Instance.Show("Effect_DotHeal", character.gameObject);
				SoundManager.Instance.PlaySND("SkillDotHeal", 0f);
				ProcessSkillHealDamage();
				break;

			case SlotIndex16:
				ShieldAmount = ShieldAmount + b.Value;
				break;

			case SlotIndex17:
				ShieldAmount = ShieldAmount + b.Value;
				break;

			case SlotIndex25:
				ArmorBonus = ArmorBonus + b.Value;
				SetOwnerState(WeekDay.Guard, true);
				break;

			case SlotIndex26:
				// Stack count picks the rate: 3 or more gives 0.03, exactly 2 gives 0.02, and
				// anything else gives 0.01. The rate is assigned, not added.
				if (b.Value >= 3f)
				{
					PoisonRate = 0.03f;
				}
				else if (b.Value == 2f)
				{
					PoisonRate = 0.02f;
				}
				else
				{
					PoisonRate = 0.01f;
				}
				break;

			case SlotIndex27:
				// Burn uses the same stack steps as poison, with 0.05, 0.03 and 0.01.
				if (b.Value >= 3f)
				{
					BurnRate = 0.05f;
				}
				else if (b.Value == 2f)
				{
					BurnRate = 0.03f;
				}
				else
				{
					BurnRate = 0.01f;
				}
				break;

			case SlotIndex32:
				// With the stack cap of 10, this total reaches at most 21.
				ExpBonus = b.Value * 2.1f;
				break;
		}
	}

	private void ApplyBuffAllTime(BuffInstance b)
	{
	}

	/// <summary>
	/// Spawns the "GreatMeteo" projectile 6 units above the target point, with this character as
	/// its owner, but only if the character is alive.
	/// </summary>
	private void ProcesseGreatMeteo(BuffInstance b)
	{
		WeaponConfig gdataprojectile = null;
		if ((null != character) && (!character.IsDead) && GameDataTables.Instance.SkillParamsByName.TryGetValue("GreatMeteo", out gdataprojectile))
		{
			GameObject projectileObject = null;
			projectileObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + gdataprojectile.FireSound, GameContext.MainCanvasObject);
			projectileObject.transform.localPosition = character.GetTargetPos() + new UnityEngine.Vector3(0f, 6f, 0f);
			projectileObject.GetComponent<SkillProjectile>().Play(character, gdataprojectile, false);
		}
	}

	/// <summary>
	/// Zeroes all thirteen totals; CheckBuff calls it first, before any ApplyBuff.
	/// </summary>
	private void ResetBuffStat()
	{
		AttackBonus = 0f;
		DefenseBonus = 0f;
		SpeedBonus = 0f;
		HasteBonus = 0f;
		ArmorBonus = 0f;
		CritBonus = 0f;
		ShieldAmount = 0f;
		PoisonRate = 0f;
		BurnRate = 0f;
		StunTime = 0f;
		SlowAmount = 0f;
		RegenRate = 0f;
		ExpBonus = 0f;
	}

	private void SetMoveMultiplier(float param)
	{
		if (null != character)
		{
			character.SetMoveMultiplier(param);
		}
	}

	private void SetOwnerState(WeekDay state, bool param)
	{
		if (null != character)
		{
			character.SetState(state, param);
		}
	}

	private bool IsState(WeekDay state)
	{
		if (null != character)
		{
			return character.IsState(state);
		}
		return false;
	}

	/// <summary>
	/// Ids 1 to 6, 11 and 12 count as debuffs: the owner's stats lengthen and scale them,
	/// ReleaseDebuff ends them, and HasDebuff reports them.
	/// </summary>
	public static bool IsDebuff(int buff)
	{
		switch (buff)
		{
			case SlotIndex01:
			case SlotIndex02:
			case SlotIndex03:
			case SlotIndex04:
			case SlotIndex05:
			case SlotIndex06:
			case SlotIndex11:
			case SlotIndex12:// knockdown
				return true;
		}
		return false;
	}

	/// <summary>
	/// These ids merge into one entry per id, and their Value counts stacks.
	/// </summary>
	public static bool IsStackBuff(int buff)
	{
		switch (buff)
		{
			case SlotIndex26:
			case SlotIndex27:
			case SlotIndex32:
				return true;
		}
		return false;
	}

	/// <summary>
	/// These ids are kept apart per source id and overwritten when the same source applies them
	/// again.
	/// </summary>
	public static bool IsIndependentBuff(int buff)
	{
		switch (buff)
		{
			case SlotIndex01:
			case SlotIndex02:
			case SlotIndex03:
			case SlotIndex04:
			case SlotIndex05:
			case SlotIndex06:
			case SlotIndex11:
			case SlotIndex12:// knockdown
			case SlotIndex15:// dot heal
				return true;
		}
		return false;
	}

	/// <summary>
	/// ReleaseAllBuff leaves these ids running.
	/// </summary>
	public static bool IsBonusDebuff(int buff)
	{
		switch (buff)
		{
			case SlotIndex19:
			case SlotIndex20:
			case SlotIndex21:
			case SlotIndex22:
			case SlotIndex23:
			case SlotIndex24:
			case SlotIndex08:
			case SlotIndex09:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Looks for the entry from that source with that id. For 26 and 27 it shows the total rate
	/// from the last pass as a percent (0.03 gives "3%"); for 32 it shows the stack count. It
	/// returns an empty string if nothing is found or the id is another one.
	/// </summary>
	public string GetBuffString(int target, int type)
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			if (buffs[i].SourceId == target && buffs[i].BuffId == type)
			{
				if (type == SlotIndex26)
				{
					return PoisonRate.ToString("0.#%");
				}
				if (type == SlotIndex27)
				{
					return BurnRate.ToString("0.#%");
				}
				if (type == SlotIndex32)
				{
					return buffs[i].Value.ToString("#,0");
				}
				break;
			}
		}
		return string.Empty;	
	}

	/// <summary>
	/// Returns the remaining Duration of the first matching entry, or 0 when there is none.
	/// </summary>
	public float GetBuffDuration(int target, int type)
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			if (buffs[i].SourceId == target && buffs[i].BuffId == type)
			{
				return buffs[i].Duration;
			}
		}
		return 0f;	
	}

	/// <summary>
	/// A single active effect. Elapsed counts down to its next application, Duration counts down to
	/// expiry, Tick keeps the last duration given, and Scale is the owner's crit factor fixed at
	/// creation.
	/// </summary>
	public class BuffInstance
	{
		public int BuffId;

		public PlayerCharacter Source;

		public int SourceId;
		public int BuffType { get { return BuffId; } }
		public int BuffIndex { get { return SourceId; } }

		private SecureFloat value = new SecureFloat();

		private SecureFloat duration = new SecureFloat();

		private SecureFloat elapsed = new SecureFloat();

		private SecureFloat tick = new SecureFloat();

		private SecureFloat scale = new SecureFloat();

		public float Value
		{
			get
			{
				return value.Value;
			}
			set
			{
				this.value.Value = value;
			}
		}

		public float Duration
		{
			get
			{
				return duration.Value;
			}
			set
			{
				duration.Value = value;
			}
		}

		public float Elapsed
		{
			get
			{
				return elapsed.Value;
			}
			set
			{
				elapsed.Value = value;
			}
		}

		public float Tick
		{
			get
			{
				return tick.Value;
			}
			set
			{
				tick.Value = value;
			}
		}

		public float Scale
		{
			get
			{
				return scale.Value;
			}
			set
			{
				scale.Value = value;
			}
		}
	}

	// The names the damage code uses for the buff totals above.
	public float VipItemBonus;
	public float BonusRate { get { return VipItemBonus; } }
	public float DamageBonus { get { return AttackBonus; } }
	public float CritDamageBonus { get { return CritBonus; } }
	public float TimeBonus { get { return HasteBonus; } }
	public float HeavyBonus { get { return DefenseBonus; } }
	public float DamageScale { get { return ExpBonus; } }
	public float ElementDamage { get { return BurnRate; } }
	public float GetPenetration() { return ArmorBonus; }
	/// <summary>
	/// Only zeroes the totals; they come back on the next Run.
	/// </summary>
	public void Refresh() { ResetBuffStat(); }
	/// <summary>
	/// Ends everything except the bonus debuffs, on the same delayed schedule as ReleaseAllBuff.
	/// </summary>
	public void Clear() { ReleaseAllBuff(); }
}
