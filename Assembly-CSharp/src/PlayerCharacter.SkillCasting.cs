/*
 * Turns input actions, animation events and equipment data into skill casts, projectiles, buffs
 * and renderer order for one character. Perform reads a set of ActionFlags and handles at most one
 * action per call: skills go through CheckSkillTrigger, or NetCheckSkillTrigger in raid mode
 * before the stage is cleared. CheckSkillTrigger arms a slot as CurrentSkill, stamps timers and
 * fires an animator trigger. OnCastComplete later checks the state of animator layer 3 and then
 * spawns a projectile or plays that armed skill. In raid mode Perform gathers action bits in
 * Stats.IsDefault, sends them with SendFireAction and clears them in the same call. AddBuff,
 * OnHitTarget, CheckSkillPuppet and NetUpdateEquipedItems apply stat-driven rules to buffs, hits,
 * summon limits and equipment.
 */
using UnityEngine;
using System;

public partial class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Returns AttackTimer, which CheckSkillTrigger sets to slot.Unit.Mass on each successful cast.
    /// </summary>
    public float SkillDuration
    {
        get { return AttackTimer; }
    }

    /// <summary>
    /// Returns without effect when the index is past the array, a skill delay is active, the slot
    /// has no unit, or the slot is not ready. On success it stamps cast times, makes the slot
    /// CurrentSkill, sets its RecoveryTimer and Cooldown, fires the animator trigger named by
    /// Unit.Faction, and then lowers RecoveryTimer by stat bonuses.
    /// </summary>
    private void CheckSkillTrigger(int slotIndex, bool force)
    {
        // Perform passes only 0, 1 or 2, so this guards characters whose SkillArray holds fewer
        // slots.
        if (SkillArray.Length <= slotIndex)
            return;

        if (true == IsSkillDelay(force))
            return;

        SkillSlot slot = SkillArray[slotIndex];
        if (null == slot.Unit)
            return;

        if (true == slot.IsReady)
        {
            // While a behavior lock is active, only slots whose Unit.IsVisible is true may fire.
            // Without a lock, any ready slot fires.
            if ((true == IsBehaviorLock() && true == slot.Unit.IsVisible) || false == IsBehaviorLock())
            {
                MoveSpeed = UnityEngine.Time.time;
                AttackTimer = slot.Unit.Mass;
                MaxHp = slot.Unit.Mass;
                CurrentSkill = slot;
                // Companion state halves the base recovery, so Distance 10 gives 5 before the
                // reductions below.
                slot.RecoveryTimer = IsCompanionState ? slot.Distance * 0.5f : slot.Distance;
                // A Cooldown of 1 arms the slot. OnCastComplete plays CurrentSkill only while its
                // Cooldown is above zero.
                slot.Cooldown = 1f;
                TriggerAction(slot.Unit.Faction, true);
                // Perform updates IsAttackQueued only once 0.3 s have passed since BaseSpeedA, so
                // block input is ignored right after a cast.
                BaseSpeedA = UnityEngine.Time.time;
                // Perform refuses a jump while Cooldown1 is above zero.
                Cooldown1 = slot.Unit.Radius;

                // Each subtractive bonus applies only when its stat is positive and its condition
                // matches. Example: Distance 10, combatant index 11 and Stats2[144] = 2 give 8.
                if (0f < Stats2[144])
                {
                    if (CurrentSkill.Combatant.Index == 11 || CurrentSkill.Combatant.Index == 49)
                        slot.RecoveryTimer -= Stats2[144];
                }

                if (0f < Stats2[146])
                {
                    if (CurrentSkill.Combatant.Index == 14 || CurrentSkill.Combatant.Index == 22)
                        slot.RecoveryTimer -= Stats2[146];
                }

                if (0f < Stats2[147] && true == CurrentSkill.IsAdvantageWeapon(WeaponKind2.BOW))
                    slot.RecoveryTimer -= Stats2[147];

                // Here the multiplier runs before the subtraction. With recovery 10, Stats2[164] =
                // 0.8 and Stats2[181] = 1, the result is 10 * 0.8 - 1 = 7. Swapping the two steps
                // would give 7.2.
                if (CurrentSkill.Combatant.Index == 47 || CurrentSkill.Combatant.Index == 48)
                {
                    if (0f < Stats2[164])
                        slot.RecoveryTimer *= Stats2[164];
                    if (0f < Stats2[181])
                        slot.RecoveryTimer -= Stats2[181];
                }

                // The model is matched with string CompareTo, which uses culture-sensitive
                // comparison, so only an equal result (0) applies the bonus.
                if (0f < Stats2[174] && slot.Unit.Model.CompareTo("#SKILLDESC_THUMBNAIL_FIRE") == 0)
                    slot.RecoveryTimer -= Stats2[174];

                if (0f < Stats2[196] && slot.Unit.Model.CompareTo("#SKILLDESC_THUMBNAIL_POISON") == 0)
                    slot.RecoveryTimer -= Stats2[196];
            }
        }
    }

    /// <summary>
    /// In raid mode before the stage is cleared, when IsNetReady is set, the whole completion is
    /// handed to NetOnCastComplete. Otherwise the result depends on which state animator layer 3 is
    /// in.
    /// </summary>
    public void OnCastComplete()
    {
        if (null == BodyAnimator) return;
        
        if (GameContext.ClientHandler.IsRaidMode() && false == GameContext.ClientHandler.isStageCleared && true == IsNetReady)
        {
            NetOnCastComplete();
            return;
        }
        
        // Runs before the death and lock checks, so the cast effect stops even when nothing is
        // fired.
        OnCastEffectStop();        
        
        if (true == IsDead)
            return;
        if (true == IsBehaviorLock())
        {
            // Mirrors the gate in CheckSkillTrigger: under a behavior lock, a skill whose unit is
            // not visible does nothing on completion.
            if (null != CurrentSkill && false == CurrentSkill.Unit.IsVisible)
                return;
        }
        
        AnimatorStateInfo stateInfo = BodyAnimator.GetCurrentAnimatorStateInfo(3);

        // Player, special-role and companion characters get a projectile chosen by stats, weapon
        // sounds and the combo check. Every other character uses plain AttackData with no sound.
        if (true == IsPlayer || true == IsSpecialRole || true == IsCompanionState)
        {
            if (stateInfo.IsName("Quick Attack"))
            {                
                // Spear wielders and characters without AttackData return here without spawning a
                // projectile.
                if (WeaponKind == WeaponKind2.SPEAR || null == AttackData)
                    return;
                
                GameObject projectile = null;
                WeaponConfig config = null;
                
                // The first positive value among Stats2[22] to Stats2[25] picks the config,
                // checked in that order. Example: if both [23] and [25] are positive,
                // ExtraAttackData is used. The prefab path is "Projectiles/Prefabs/" followed by
                // that config's FireSound.
                if (0f < Stats2[22])
                {
                    projectile = CacheManager.Instance.Instantiate(
                        "Projectiles/Prefabs/" + BossTalk.FireSound, 
                        GameContext.MainCanvasObject
                    );
                    config = BossTalk;
                }
                else if (0f < Stats2[23])
                {
                    projectile = CacheManager.Instance.Instantiate(
                        "Projectiles/Prefabs/" + ExtraAttackData.FireSound, 
                        GameContext.MainCanvasObject
                    );
                    config = ExtraAttackData;
                }
                else if (0f < Stats2[24])
                {
                    projectile = CacheManager.Instance.Instantiate(
                        "Projectiles/Prefabs/" + ButtonCancel.FireSound, 
                        GameContext.MainCanvasObject
                    );
                    config = ButtonCancel;
                }
                else if (0f < Stats2[25])
                {
                    projectile = CacheManager.Instance.Instantiate(
                        "Projectiles/Prefabs/" + ButtonYes.FireSound, 
                        GameContext.MainCanvasObject
                    );
                    config = ButtonYes;
                }
                else
                {
                    projectile = CacheManager.Instance.Instantiate(
                        "Projectiles/Prefabs/" + AttackData.FireSound, 
                        GameContext.MainCanvasObject
                    );
                    config = AttackData;
                }
                
                // The projectile is a child of MainCanvasObject, so the world attack point is
                // converted into that object's local space.
                projectile.transform.localPosition = GameContext.MainCanvasObject.transform.InverseTransformPoint(AttackPoint.position.x, AttackPoint.position.y, AttackPoint.position.z);
                // The x direction is Facing2 cast to int. Both y and z are zero.
                projectile.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2, 0f, 0f);
                
                // In raid mode after the stage is cleared, the projectile is registered with
                // ClientHandler as spawn type 2 for config.Slot. The returned id goes to HostPlay.
                // In any other case the projectile plays locally.
                if (true == GameContext.ClientHandler.IsRaidMode() && true == GameContext.ClientHandler.isStageCleared)
                {
                    long spawnId = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, projectile.transform.localPosition, projectile.GetComponent<SkillProjectile>().direction);
                    projectile.GetComponent<SkillProjectile>().HostPlay(spawnId, this, config, true);
                }
                else
                {
                    projectile.GetComponent<SkillProjectile>().Play(this, config, true);
                }
                // The roll is uniform in [0, 1] and is handed to FireUniqueAttr.
                float roll = UnityEngine.Random.Range(0f, 1f);
                FireUniqueAttr(roll);
                
                if (WeaponKind == WeaponKind2.STAFF)
                {
                    // Stats2[25] is the same stat that selected ButtonYes above, so it also
                    // switches the staff sound to StaffShock.
                    if (0f < Stats2[25])
                        SoundManager.Instance.PlaySND("StaffShock", 0f);
                    else
                        SoundManager.Instance.PlaySND("Staff", 0f);
                }
                else if (WeaponKind == WeaponKind2.BOW)
                {
                    SoundManager.Instance.PlaySND("ShootBow", 0f);
                }
                else
                {
                    SoundManager.Instance.PlaySND("Swing", 0f);                    
                }
            }
            else if (stateInfo.IsName("SkillThrow") || stateInfo.IsName("SkillQuickCast") || stateInfo.IsName("SkillCast") || 
                     stateInfo.IsName("SkillTripleShot") || stateInfo.IsName("SkillShot") || stateInfo.IsName("SkillImmediatelyCast"))
            {
                // A positive Cooldown means CheckSkillTrigger, or Perform's fallback branch, armed
                // this slot.
                if (null != CurrentSkill && 0f < CurrentSkill.Cooldown)
                {
                    CurrentSkill.Play();
                 
                    // A second cast of the same slot within ComboWindow seconds calls SendHack
                    // with code 9, the unit level, Distance and Stats2[33]. Example: with
                    // ComboWindow 0.5, casts at 10.0 and 10.3 trigger the call. Both fields are
                    // updated on every cast, so each cast restarts the window.
                    if (PreviousTarget == CurrentSkill && UnityEngine.Time.time - LastHitTime < ComboWindow)
                        SendHack(9, CurrentSkill.Unit.Level, CurrentSkill.Distance, Stats2[33]);
                    
                    PreviousTarget = this.CurrentSkill;
                    LastHitTime = UnityEngine.Time.time;
                }
            }
            else if (stateInfo.IsName("SkillTripleStrike"))
            {
                // Same rule as the cast states above, kept as a separate branch for the triple
                // strike state.
                if (null != CurrentSkill && 0f < CurrentSkill.Cooldown)
                {
                    CurrentSkill.Play();
                    if (PreviousTarget == CurrentSkill && UnityEngine.Time.time - LastHitTime < ComboWindow)
                        SendHack(9, CurrentSkill.Unit.Level, CurrentSkill.Distance, Stats2[33]);
                    
                    PreviousTarget = this.CurrentSkill;
                    LastHitTime = UnityEngine.Time.time;

                }
            }
        }
        else
        {
            // Other roles skip the spear and null-AttackData check and always use AttackData
            // itself.
            if (stateInfo.IsName("Quick Attack"))
            {
                GameObject projectile = CacheManager.Instance.Instantiate(
                    "Projectiles/Prefabs/" + AttackData.FireSound, 
                    GameContext.MainCanvasObject
                );
                projectile.transform.localPosition = GameContext.MainCanvasObject.transform.InverseTransformPoint(AttackPoint.position.x, AttackPoint.position.y, AttackPoint.position.z);
                projectile.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2, 0f, 0f);
                
                if (true == GameContext.ClientHandler.IsRaidMode() && true == GameContext.ClientHandler.isStageCleared)
                {
                    long spawnId = GameContext.ClientHandler.AddSpawnObject(2, AttackData.Slot, projectile.transform.localPosition, projectile.GetComponent<SkillProjectile>().direction);
                    projectile.GetComponent<SkillProjectile>().HostPlay(spawnId, this, AttackData, true);
                }
                else
                {
                    projectile.GetComponent<SkillProjectile>().Play(this, AttackData, true);
                }
            }
            else if (stateInfo.IsName("SkillThrow") || stateInfo.IsName("SkillQuickCast") || stateInfo.IsName("SkillCast") || 
                     stateInfo.IsName("SkillTripleShot") || stateInfo.IsName("SkillShot") || stateInfo.IsName("SkillImmediatelyCast"))
            {
                if (null != CurrentSkill && 0f < CurrentSkill.Cooldown)
                {
                    CurrentSkill.Play();
                }
            }
            else if (stateInfo.IsName("SkillTripleStrike"))
            {
                if (null != CurrentSkill && 0f < CurrentSkill.Cooldown)
                {
                    CurrentSkill.Play();
                }
            }
        }
    }
    
    /// <summary>
    /// The network id is written to Stats.IsActive and IsLocked is set only after InitPlayerMirror
    /// has run for the source and slot.
    /// </summary>
    public void NetInitPlayerMirror(long mirrorId, PlayerCharacter source, PlayerCharacter.SkillSlot slot)
    {
		InitPlayerMirror(source, slot);
        Stats.IsActive = mirrorId;
        Stats.IsLocked = true;
    }

    /// <summary>
    /// For characters owned by the local player, counts calls in a window. A RecoverTimer of 0
    /// means no window is open, so the first call stamps the start and resets the count. Once more
    /// than 40 s have passed, the count and elapsed time go to SendMomo(11, …) and the window
    /// closes. Example: start 100, call at 141 with count 5 sends (11, 5, 41).
    /// </summary>
    private void DisplayMiss(bool immune = false)
    {
        if (true == IsOwnedByLocalPlayer)
        {
            if (0f == RecoverTimer)
            {
                RecoverTimer = UnityEngine.Time.time;
                PhaseIndex = 0;
            }

            PhaseIndex++;

            if (40f < UnityEngine.Time.time - RecoverTimer)
            {
                SendMomo(11, PhaseIndex, UnityEngine.Time.time - RecoverTimer);
                RecoverTimer = 0f;
            }
        }

        // Counting above happens even when damage display is off.
        if (false == IsShowDamageDisplay())
            return;

        if (false == IsDead)
        {
            // A miss is queued as a TimerState with Scale 0 and IsVisible carrying the immune
            // flag.
            TimerState display = new TimerState();
            display.Scale = 0f;
            display.IsVisible = immune;
            DamageNumbers.Add(display);
        }
    }

    /// <summary>
    /// Returns early for a missing animator, a locked character, a behavior lock or death. Crouch,
    /// dash and block flags are refreshed on every call. Then only the first matching branch of the
    /// else-if chain runs, so JUMP takes priority over QUICK_ATTACK and every later action.
    /// </summary>
    public void Perform(ActionFlags action, bool force = false)
    {
        if (null == BodyAnimator) return;

        if (true == IsLocked)
            return;
        if (true == IsBehaviorLock())
            return;
        if (true == IsDead)
            return;

        // IsAttackQueued becomes true only when BLOCK is present and IsItemVisible is set, and it
        // is refreshed only after the 0.3 s post-cast gap.
        if (false == IsBehaviorLock() && 0.3f <= UnityEngine.Time.time - BaseSpeedA)
            IsAttackQueued = IsAction(action, ActionFlags.BLOCK) && IsItemVisible;

        IsCrouching = IsAction(action, ActionFlags.CROUCH);
        // IsDashing is true whenever MOVE is absent from the action.
        IsDashing = !IsAction(action, ActionFlags.MOVE);

        // Landing without a pending jump resets AttackPhase, which allows the air jump below
        // again.
        if (true == IsGrounded && false == JumpRequested)
            AttackPhase = 0;

        // On a one-way platform the ground collider is disabled and JUMP is removed from this
        // action, so the same input cannot also jump. The EnableAfter coroutine turns the collider
        // back on after PlatformReenableDelay.
        if (IsAction(action, ActionFlags.DROP_DOWN))
        {
            Collider2D ground = GetGround();
            if (null != ground)
            {
                PlatformEffector2D effector = ground.GetComponent<PlatformEffector2D>();
                if (null != effector && true == effector.useOneWay)
                {
                    ground.enabled = false;
                    action &= ~ActionFlags.JUMP;
                    StartCoroutine(EnableAfter(PlatformReenableDelay, ground));
                }
            }
        }

        // The returns for IsDisabled and Cooldown1 exit the whole method. That also skips the
        // IsBlocking reset and the raid send at the end.
        if (IsAction(action, ActionFlags.JUMP) && false == JumpRequested)
        {
            if (true == IsDisabled)
                return;

            if (0f < Cooldown1)
                return;

            if (false == IsClimbing)
            {
                // A ground jump sets AttackPhase to 1. An air jump needs AllowJumpAttack and
                // AttackPhase of 1 or less, and sets it to 2, so only one air jump is possible
                // until landing resets the phase. In raid mode each jump sets bit 1.
                if (IsGrounded || (AllowGuard && IsTouchingGround))
                {
                    JumpRequested = true;
                    AttackPhase = 1;
                    if (GameContext.ClientHandler.IsRaidMode() && (IsOwnedByLocalPlayer || IsReadyToAttack))
                        Stats.IsDefault |= 1;
                }
                else if (AllowJumpAttack && AttackPhase <= 1)
                {
                    JumpRequested = true;
                    AttackPhase = 2;
                    if (GameContext.ClientHandler.IsRaidMode() && (IsOwnedByLocalPlayer || IsReadyToAttack))
                        Stats.IsDefault |= 1;
                }
            }
        }
        else if (IsAction(action, ActionFlags.QUICK_ATTACK))
        {
            ActionQuickAttack();
        }
        else if (IsAction(action, ActionFlags.ATTACK))
        {
            TriggerAction("TriggerAttack", true);
        }
        else if (IsAction(action, ActionFlags.ROLLING_ATTACK))
        {
            TriggerAction("TriggerRollingAttack", true);
        }
        else if (IsAction(action, ActionFlags.SPRINT))
        {
            // Starts only when not already flashing, with no block queued and while grounded.
            // MoveSpeed2 becomes HitFlashOrder * 1.7, so 5 gives 8.5.
            if (false == IsHitFlashing && false == IsAttackQueued && true == IsGrounded)
            {
                IsHitFlashing = true;
                HitFlashStart = UnityEngine.Time.time;
                MoveSpeed2 = HitFlashOrder * 1.7f;
                HitEffect.Play();
            }
        }
        else if (IsAction(action, ActionFlags.CAST))
        {
            TriggerAction("TriggerCast", true);
        }
        else if (IsAction(action, ActionFlags.SKILL_1))
        {
            // Raid before the stage is cleared goes to the network check. The player role and
            // companions use the local check. Other non-special roles with a CurrentSkill re-fire
            // it directly, with no readiness test and no stat reductions. Bit 262144 (1 << 18) is
            // set in raid mode whatever branch ran.
            if (GameContext.ClientHandler.IsRaidMode() && false == GameContext.ClientHandler.isStageCleared)
            {
                NetCheckSkillTrigger(0);
            }
            else if (CharacterRole.PLAYER == Role || true == IsCompanionState)
            {
                CheckSkillTrigger(0, force);
            }
            else if (false == IsSpecialRole && null != CurrentSkill)
            {
                // This fallback resets RecoveryTimer to the raw Distance, without the companion
                // halving.
                BaseSpeedA = UnityEngine.Time.time;
                TriggerAction(CurrentSkill.Unit.Faction, true);
                CurrentSkill.RecoveryTimer = CurrentSkill.Distance;
                CurrentSkill.Cooldown = 1f;
                Cooldown1 = CurrentSkill.Unit.Radius;
            }

            if (GameContext.ClientHandler.IsRaidMode() && (IsOwnedByLocalPlayer || IsReadyToAttack))
                Stats.IsDefault |= 262144;
        }
        else if (IsAction(action, ActionFlags.SKILL_2))
        {
            // Unlike SKILL_1 there is no role check here. The raid bits are 524288 (1 << 19) for
            // SKILL_2 and 1048576 (1 << 20) for SKILL_3.
            if (GameContext.ClientHandler.IsRaidMode() && false == GameContext.ClientHandler.isStageCleared)
                NetCheckSkillTrigger(1);
            else
                CheckSkillTrigger(1, force);

            if (GameContext.ClientHandler.IsRaidMode() && (IsOwnedByLocalPlayer || IsReadyToAttack))
                Stats.IsDefault |= 524288;
        }
        else if (IsAction(action, ActionFlags.SKILL_3))
        {
            if (GameContext.ClientHandler.IsRaidMode() && false == GameContext.ClientHandler.isStageCleared)
                NetCheckSkillTrigger(2);
            else
                CheckSkillTrigger(2, force);

            if (GameContext.ClientHandler.IsRaidMode() && (IsOwnedByLocalPlayer || IsReadyToAttack))
                Stats.IsDefault |= 1048576;
        }
        else if (IsAction(action, ActionFlags.THROW_OFF))
        {
            TriggerAction("TriggerThrowOff", true);
        }
        else if (IsAction(action, ActionFlags.THROW_MAIN))
        {
            TriggerAction("TriggerThrowMain", true);
        }
        else if (IsAction(action, ActionFlags.CONSUME))
        {
            TriggerAction("TriggerConsume", true);
        }
        else if (IsAttackQueued && false == BodyAnimator.GetBool("IsBlocking"))
        {
            TriggerAction("TriggerBlock", true);
        }
        else if (IsAction(action, ActionFlags.HURT))
        {
            // HURT applies a fixed 10 damage.
            ApplyDamage(10f, 0f);
        }

        // When no block is queued, the animator's IsBlocking is cleared on every call that reaches
        // here.
        if (false == IsAttackQueued)
            BodyAnimator.SetBool("IsBlocking", IsAttackQueued);

        // The bits gathered in this call are sent together and then zeroed, so each send carries
        // only one call's actions.
        if (GameContext.ClientHandler.IsRaidMode() && (IsOwnedByLocalPlayer || IsReadyToAttack))
        {
            if (0 < Stats.IsDefault)
            {
                SendFireAction();
                Stats.IsDefault = 0;
            }
        }
    }

    /// <summary>
    /// Debuffs are dropped silently under SANCTUARY, INVIN or BOUNCY, under the stat immunities, or
    /// for DEFMONSTER in defense mode. Then the rank dungeon and ice dungeon rules apply to every
    /// buff and show an immune miss. The buff level is the slot unit's Level, or 0 when there is no
    /// slot.
    /// </summary>
    public void AddBuff(SkillSlot slot, int buffId, float value, float duration, PlayerCharacter caster = null)
    {
        if (true == IsDead)
            return;
        
        if (true == BuffManager2.IsDebuff(buffId))
        {
            if (true == IsState(WeekDay.SANCTUARY))
                return;
        
            if (true == IsState(WeekDay.INVIN))
                return;
            
            if (true == IsState(WeekDay.BOUNCY))
                return;

            // Stats2[205] blocks buff 12, Stats2[206] blocks buff 6, and Stats2[208] blocks buffs
            // 1 through 5.
            if (12 == buffId && 0f < Stats2[205])
                return;
            
            if (6 == buffId && 0f < Stats2[206])
                return;
            
            if (0f < Stats2[208])
            {
                if ((1 == buffId || 2 == buffId) ||
                    (4 == buffId || 3 == buffId) || 
                    (5 == buffId))
                {
                    return;
                }
            }
            
            if (CharacterRole.DEFMONSTER == Role && GameContext.ClientHandler.IsDefenseMode())
                return;
        }
        
        if (GameContext.ClientHandler.IsRankDungeon())
        {
            if (true == GameContext.ClientHandler.IsBuffImmune(this, buffId))
            {
                DisplayMiss(true);
                return;
            }
        }

        if (GameContext.ClientHandler.IsIceDungeon())
        {
            // In the ice dungeon, buff 11 is refused while IsActionState is set.
            if (true == IsActionState && 11 == buffId)
            {
                DisplayMiss(true);
                return;
            }
        }
        
        if (null != slot)
            Behavior.AddBuff(slot.Unit.Level, buffId, value, duration, caster);
        else
            Behavior.AddBuff(0, buffId, value, duration, caster);
    }

    /// <summary>
    /// Returns for a dead character. Otherwise it heals by Stats2[43] * Stats2[101] when [43] is
    /// positive. If the target's Stats2[12] is positive, damage times that value is shown and
    /// applied to this character, split in half across _ApplyDamage's first two arguments. Example:
    /// damage 100 and target [12] = 0.2 give Damage 20 and _ApplyDamage(10, 10, …).
    /// </summary>
    public void OnHitTarget(PlayerCharacter target, Vector3 hitPoint, float damage, float force, int hitType)
    {
        if (true == IsDead)
            return;

        if (0f < Stats2[43])
        {
            AddHP(Stats2[43] * Stats2[101]);
        }
        
        if (null != target && 0f < target.Stats2[12])
        {
            Damage = damage * target.Stats2[12];
            ShowDamageDisplay(Damage, hitType, false, false);
            _ApplyDamage(Damage * 0.5f, Damage * 0.5f, hitType, 0f, false);
        }
        
        // A companion heals its LinkedUnit by that unit's own Stats2[137] on every hit.
        if (null != LinkedUnit && true == IsCompanionState && 0f < LinkedUnit.Stats2[137] )
        {
            LinkedUnit.AddHP(LinkedUnit.Stats2[137]);
        }
        
        // Stats2[139] is the chance to heal a tenth of Stats2[0]. Example: [139] = 0.25 gives a
        // 25% chance, and [0] = 200 heals 20.
        float roll = UnityEngine.Random.Range(0f, 1f);
        
        if (roll < Stats2[139])
            AddHP(Stats2[0] * 0.1f);   
    }

    /// <summary>
    /// A "bunshin" unit is refused while any active unit is special-role. A "skeleton" unit is
    /// allowed while the companion count is below Unit.Kills, plus one when Stats2[137] is
    /// positive. Example: Kills 2, a positive [137] and 2 companions give 2 &lt; 3, so it returns
    /// true. Any other name returns true.
    /// </summary>
    private bool CheckSkillPuppet(SkillSlot slot)
    {
        if (slot.Unit.Name.CompareTo("bunshin") == 0)
        {
            for (int i = 0; i < GameContext.ClientHandler.activeUnits.Count; i++)
            {
                if (true == GameContext.ClientHandler.activeUnits[i].IsSpecialRole)
                    return false;
            }
        }
        else if (slot.Unit.Name.CompareTo("skeleton") == 0)
        {
            int count = 0;
            int limit = slot.Unit.Kills;

            for (int i = 0; i < GameContext.ClientHandler.activeUnits.Count; i++)
            {
                if (true == GameContext.ClientHandler.activeUnits[i].IsCompanionState)
                    count++;
            }

            if (0f < Stats2[137])
                limit++;

            return count < limit;
        }

        return true;
    }

    /// <summary>
    /// Reads the entry at index (int)state from Buffs.
    /// </summary>
    public bool IsState(WeekDay state)
    {
        return Buffs.Get((int)state);
    }
    
    /// <summary>
    /// The back, aura and deepest objects sit 1, 2 and 3 below order, and the burn effect sits 20
    /// above it. Child sprite renderers, inactive ones included, get an offset by exact name, and
    /// renderers with other names are left unchanged. Example: order 100 puts Legs at 103, Body at
    /// 104, Helm at 107 and OffItem at 110.
    /// </summary>
    void SetOrderInLayer(int order)
    {
        if (null != BackLayer)
            BackLayer.GetComponent<Renderer>().sortingOrder = order - 1;
        if (null != AuraEffect2)
            AuraEffect2.GetComponent<Renderer>().sortingOrder = order - 2;
        if (null != DeepestObject)
            DeepestObject.GetComponent<Renderer>().sortingOrder = order - 3;
        if (null != BurnEffect)
            BurnEffect.GetComponent<Renderer>().sortingOrder = order + 20;
        
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < renderers.Length; i++ )
        {
            if (renderers[i].name.CompareTo("MainHand") == 0)
                renderers[i].sortingOrder = order + 0;
            else if (renderers[i].name.CompareTo("MainItem") == 0)
                renderers[i].sortingOrder = order + 1;
            else if (renderers[i].name.CompareTo("MainFoot") == 0)
                renderers[i].sortingOrder = order + 2;
            else if (renderers[i].name.CompareTo("Body") == 0)
                renderers[i].sortingOrder = order + 4;
            else if (renderers[i].name.CompareTo("Legs") == 0)
                renderers[i].sortingOrder = order + 3;
            else if (renderers[i].name.CompareTo("Shoulder") == 0)
                renderers[i].sortingOrder = order + 5;
            else if (renderers[i].name.CompareTo("OffFoot") == 0)
                renderers[i].sortingOrder = order + 5;
            else if (renderers[i].name.CompareTo("Head") == 0)
                renderers[i].sortingOrder = order + 5;
            else if (renderers[i].name.CompareTo("HurtFace") == 0)
                renderers[i].sortingOrder = order + 6;
            else if (renderers[i].name.CompareTo("Helm") == 0)
                renderers[i].sortingOrder = order + 7;
            else if (renderers[i].name.CompareTo("OffHand") == 0)
                renderers[i].sortingOrder = order + 9;
            else if (renderers[i].name.CompareTo("OffItem") == 0)
                renderers[i].sortingOrder = order + 10;
            else if (renderers[i].name.CompareTo("InsideOffItem") == 0)
                renderers[i].sortingOrder = order + 8;
            else if (renderers[i].name.CompareTo("Back") == 0)
                renderers[i].sortingOrder = order + 0;
        }
    }

    /// <summary>
    /// Weapon, shield, helm, armor, glove and boots are cleared first, so any of them with no
    /// matching id ends empty. Belt, skills and costume are only set here, never cleared. Ids
    /// missing from their table are skipped. A later id of the same category replaces an earlier
    /// one.
    /// </summary>
    public void NetUpdateEquipedItems()
    {
        int category = 0;
        int costumeId = 0;
        ItemData item = null;
        CharacterStats skillInfo = null;
        
        SetWeapon(null);
        SetShield(null);
        SetHelm(null);
        SetArmor(null);
        SetGlove(null);
        SetBoots(null);
        
        for (int i = 0; i < this.Stats.Items.Count; i++)
        {
            // Entries 7 to 9 are skill ids looked up in EquipmentById and go to skill slots 0 to
            // 2.
            if (7 <= i && i <= 9)
            {
                // A zero or negative skill id leaves that skill slot as it was.
                if (0 < this.Stats.Items[i])
                {
                    if (!GameDataTables.Instance.EquipmentById.TryGetValue(this.Stats.Items[i], out skillInfo))
                        continue;
                    
                    ItemInventory.SkillItem skillItem = new ItemInventory.SkillItem();
                    skillItem.Data = skillInfo;

                    if (i == 7)
                        SetSkill(0, skillItem);
                    else if (i == 8)
                        SetSkill(1, skillItem);
                    else if (i == 9)
                        SetSkill(2, skillItem);
                }
            }
            else
            {
                if (!GameDataTables.Instance.ItemsById.TryGetValue(this.Stats.Items[i], out item))
                    continue;

                // The category comes from item.Tier. Categories that are not listed below are
                // ignored.
                category = GameDataTables.Instance.GetItemIndexToCategory(item.Tier);
                switch (category)
                {
                    case 1:
                    case 2:
                    case 3:
                        SetWeapon(item);
                        break;
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        SetShield(item);
                        break;
                    case 30:
                        SetHelm(item);
                        break;
                    case 40:
                        SetArmor(item);
                        break;
                    case 45:
                        SetBelt(item);
                        break;
                    case 50:
                        SetGlove(item);
                        break;
                    case 60:
                        SetBoots(item);
                        break;
                    case 80:
                        // The costume id is taken from the item's Cooldown. It is applied once
                        // after the loop, so the last costume in the list wins.
                        costumeId = (int)item.Cooldown;
                        break;
                }                
            }        
        }
        
        // A costume is applied only when the id is positive.
        if (0 < costumeId)
            SetCostume(costumeId);
    }
}
