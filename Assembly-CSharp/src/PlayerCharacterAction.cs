/*
 * Handles actions for one game character: pushes, damage intake, experience, stat resets, monster
 * skill selection, floating numbers and the per-frame Move routine. Move turns input, knockback
 * and status flags into Body velocity and Animator parameters. Pending damage and heal numbers
 * wait in DamageNumbers and DamageHistory and are shown here at a limited rate. Both puppet
 * initialisers run the same order: reset Stats, assign Data and Role, set scale, build visuals,
 * call Reset, then add buff 7. Many fields, such as the Stats2 slots, Cooldown3, Facing2 and
 * SmoothedVelocityX, are shared with the rest of the partial class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class PlayerCharacter : MonoBehaviour
{
	#region Push Method
	/// <summary>
	/// Starts a push only when none is running, because the IsDashing2 flag turns repeat calls into
	/// no-ops. The start is the current local position and the direction is _origin normalized,
	/// keeping x and y only. The distance is _forceMagnitude and the timer starts at 0.5. For
	/// example, _origin (3,4,0) gives direction (0.6,0.8). A near-zero _origin normalizes to zero
	/// in Unity, leaving no direction.
	/// </summary>
	public void PushFromOwnerTo( Vector3 _origin, float _forceMagnitude)
	{
        if (IsDashing2)
            return;
        IsDashing2 = true;
        DashOrigin = this.transform.localPosition;   
        Offset = _origin;

        Offset.Normalize();

        DashDirection.x = Offset.x;
        DashDirection.y = Offset.y;

        DashDistance = _forceMagnitude;
        DashTimer = 0.5f;
    }
    #endregion

    #region Apply Damage
    /// <summary>
    /// Returns whether the character is dead after the hit. The total of hp_damage and sheld_damage
    /// is written to Damage before the dead and invincibility checks, so Damage changes even when
    /// the hit is ignored. Invincible characters only show a miss. Otherwise the total is
    /// displayed, reported to DamageListener and passed to _ApplyDamage as two equal halves. For
    /// example, 3 + 5 = 8 goes in as 4 and 4.
    /// </summary>
    public bool ApplyDamageForCalculatedDamage(int attack_type, float hp_damage, float sheld_damage, bool is_movable_attack, float attack_duration = 0)
    {
        Damage = hp_damage + sheld_damage;

        if (IsDead)
            return IsDead;

        if (IsState(WeekDay.INVINCIBILITY))
        {
            DisplayMiss(false);
            return IsDead;
        }

        // Floor of 1, so a total of 0.3, or a negative total, still applies 0.5 and 0.5.
        if (Damage < 1f)
            Damage = 1f;

        ShowDamageDisplay(Damage, attack_type, is_movable_attack, false);

        if (null != DamageListener)
            DamageListener.OnDamage();

        return _ApplyDamage(Damage * 0.5f, Damage * 0.5f, attack_type, attack_duration, false);
    }
    #endregion
    /// <summary>
    /// True only for the TYPE_NETPLAYER role. ShowHP, ApplyExp, Move and ResetAnimation all branch
    /// on it.
    /// </summary>
    public bool IsSpecialRole
    {
        get { return Role == CharacterRole.TYPE_NETPLAYER; }
    }
    /// <summary>
    /// Reads and writes Mastery.Value directly.
    /// </summary>
    public int ExpGauge
    {
        get { return Mastery.Value; }
        set { Mastery.Value = value; }
    }
    /// <summary>
    /// Rolls independent chances to call _DecreaseSkillCoolTime, and both rolls can succeed in one
    /// call. For own attacks, Stats2[108] is itself the probability: 0.25 gives a 25% chance of a
    /// 0.5 reduction with argument 0. For attackType 3, Stats2[161] picks a fixed chance of a 0.5
    /// reduction with argument 49. A value of 1 gives 20%, only for own attacks. A value of 2 gives
    /// 30% whether or not the attack is the character's own. Any other value gives nothing.
    /// </summary>
    public void DecreaseSkillCoolTime(int attackType, bool isOwnAttack)
    {
        float checkChange = 0f;
        if (isOwnAttack && 0f < Stats2[108])
        {
            checkChange = UnityEngine.Random.Range(0f, 1f);
            if (checkChange < Stats2[108])
                _DecreaseSkillCoolTime(0.5f, 0);
        }
        if (isOwnAttack && attackType == 3 && Stats2[161] == 1f)
        {
            checkChange = UnityEngine.Random.Range(0f, 1f);
            if (checkChange < 0.2f)
                _DecreaseSkillCoolTime(0.5f, 49);
        }
        else if (attackType == 3 && Stats2[161] == 2f)
        {
            checkChange = UnityEngine.Random.Range(0f, 1f);
            if (checkChange < 0.3f)
                _DecreaseSkillCoolTime(0.5f, 49);
        }
    }
    public void SetDirectionLock(bool bLock)
    {
        this.IsCasting = bLock;
    }
    /// <summary>
    /// Manages the floating bar in HpTracerInstance for two groups. Monsters, puppets, elites, net
    /// players, companions, and defense targets in defense mode get a bar set with BaseDamage.
    /// Players not owned locally get a name bar with label and elite flag. Characters in neither
    /// group get nothing. With b false the bar is destroyed and the field cleared, so the next true
    /// call builds a new one. A false call with no bar still instantiates one before destroying it.
    /// </summary>
    private void ShowHP(bool b)
    {
        if (Role == CharacterRole.TYPE_MONSTER || Role == CharacterRole.TYPE_PUPPET || Role == CharacterRole.TYPE_ELITE || IsSpecialRole || IsCompanionState || (GameContext.ClientHandler.IsDefenseMode() && Role == CharacterRole.TYPE_DEFENSE_TARGET))
        {
            if (null == HpTracerInstance)
            {
                GameObject go_hptracer = CacheManager.Instance.Instantiate("InGameUI/Prefabs/HPTracer", GameContext.MainCanvasObject);
                HpTracerInstance = go_hptracer.GetComponent<PlayerStatusBar>();
                HpTracerInstance.Set(this.gameObject, BaseDamage, new Vector2(1f, 0.1f));
            }
            if (b == true)
            {
                HpTracerInstance.gameObject.SetActive(b);
            }
            else
            {
                HpTracerInstance.Destroy();
                HpTracerInstance = null;
            }
        }
        else if (IsPlayer && !IsOwnedByLocalPlayer)
        {
            if (null == HpTracerInstance)
            {
                GameObject go_hptracer = CacheManager.Instance.Instantiate("InGameUI/Prefabs/HPTracer", GameContext.MainCanvasObject);
                HpTracerInstance = go_hptracer.GetComponent<PlayerStatusBar>();
                HpTracerInstance.SetName(this.gameObject, Stats.Label, Stats.IsElite, new Vector2(1f, 0.1f));
            }
            if (b == true)
            {
                HpTracerInstance.gameObject.SetActive(b);
            }
            else
            {
                HpTracerInstance.Destroy();
                HpTracerInstance = null;
            }
        }
    }
    /// <summary>
    /// Adds experience to the shared deck info in two cases: this character is locally owned, or it
    /// is a net player or companion whose LinkedUnit is locally owned. Nothing is added once the
    /// deck level is above 100. Hunt, defense and ice dungeon modes add owner.Stats2[34] in full.
    /// Boss mode adds half, truncated to int, so 15 adds 7. Any other mode adds nothing.
    /// </summary>
    public void ApplyExp(PlayerCharacter owner)
    {
        // 내가 만든 유저이거나 or 펫인데 원주인이 유저이고, 애가  펫이나 유저인경우
        if (IsOwnedByLocalPlayer || ((LinkedUnit != null && LinkedUnit.IsOwnedByLocalPlayer) && (IsSpecialRole || IsCompanionState)))
        {
            if (100 < GameContext.ClientHandler.deckinfo.lv)
                return;
            if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsDefenseMode() || GameContext.ClientHandler.IsIceDungeon())
                GameContext.ClientHandler.deckinfo.currentExp += (int)owner.Stats2[34];
            else if (GameContext.ClientHandler.IsBossMode())
                GameContext.ClientHandler.deckinfo.currentExp += (int)(owner.Stats2[34] * 0.5f);
        }
    }
    /// <summary>
    /// Read-only view of Stats2 slot 50, which ShowHP passes to the monster-style bar.
    /// </summary>
    public float BaseDamage
    {
        get { return Stats2[50]; }
    }
    /// <summary>
    /// Zeroes every Stats2 slot, then restores slots 1, 3 and 4. The defaults must come after the
    /// loop, or the loop would wipe them. Stats2 needs at least five entries.
    /// </summary>
    public void ResetStat()
    {
        for (int i = 0; i < Stats2.Count; ++i)
            Stats2[i] = 0f;
        Stats2[1] = 1f;
        Stats2[3] = 0.05f;
        Stats2[4] = 0.2f;
    }
    /// <summary>
    /// MoveSpeed2 scaled by GetMultiplier(MinHorizontalOffset). Move uses this value except while
    /// dashing, when it uses the unscaled MoveSpeed2.
    /// </summary>
    public float CurrentMoveSpeed
    {
        get { return MoveSpeed2 * GetMultiplier(MinHorizontalOffset); }
    }
    #region Legend Puppet
    /// <summary>
    /// Configures this object as a monster from apuppetInfo. IsDisabled copies CanFly, and the
    /// scale is Wander + 0.3, so a Wander of 0.7 gives scale 1. The visuals come from the data's
    /// Animator path. Reset runs after the visuals are built, then buff 7 is added with the values
    /// 0 and 0.5.
    /// </summary>
    public void InitRankDungeonPuppet(PlayerCharacter origin_monster, MonsterData apuppetInfo, Vector3 new_position)
    {
        Stats.Reset();
        Data = apuppetInfo;
        Role = CharacterRole.TYPE_MONSTER;
        IsDisabled = apuppetInfo.CanFly;
        transform.localScale = Vector3.one * (apuppetInfo.Wander + 0.3f);
        BuildLegendPuppet("Characters/" + apuppetInfo.Animator, true);
        Reset();
        AddBuff(null, 7, 0f, 0.5f, null);
    }
    /// <summary>
    /// Weighted random pick over dp_rate_value[top..Bottom], both ends included. The weights are
    /// summed and a number in [0, sum] is drawn. Weights are then subtracted until one is at least
    /// the remainder, and that index is dropped. For example, weights 2, 3, 5 with a draw of 4 skip
    /// top (4 leaves 2) and pick top+1. At most one item drops. If all weights are 0, top is chosen
    /// because 0 &lt; 0 is false.
    /// </summary>
    private void DecideDropItem(int top, int Bottom)
    {
        float percent = 0f;
        float subRate = 0f;
        for (int i = top; i <= Bottom; i++)
        {

            subRate += Data.Movement.dp_rate_value[i];
        }
        percent = UnityEngine.Random.Range(0f, subRate);
        for (int i = top; i <= Bottom; i++)
        {
            if (Data.Movement.dp_rate_value[i] < percent)
                percent -= Data.Movement.dp_rate_value[i];
            else
            {
                CreateDropItem(i, -1);
                break;
            }
        }
    }
    /// <summary>
    /// Follows the same sequence as InitRankDungeonPuppet, except IsDisabled is always false. In a
    /// secret room the scale is random in [1.5, 2.5] and a fixed prefab path is used. Otherwise the
    /// scale is Wander + 0.3 with the legend monster path.
    /// </summary>
    public void InitLegendPuppet(PlayerCharacter origin_monster, MonsterData apuppetInfo, Vector3 new_position)
    {
        Stats.Reset();
        Data = apuppetInfo;
        Role = CharacterRole.TYPE_MONSTER;
        IsDisabled = false;
        if (GameContext.ClientHandler.IsSecretRoom())
        {
            transform.localScale = Vector3.one*UnityEngine.Random.Range(1.5f,2.5f);
            BuildLegendPuppet("Characters/SecretRoomMonster", true);
        }
        else
        {
            transform.localScale = Vector3.one * (apuppetInfo.Wander + 0.3f);
            BuildLegendPuppet("Characters/Legend_Monster", true);
        }
        Reset();
        AddBuff(null, 7, 0f, 0.5f, null);
    }
    #endregion
    /// <summary>
    /// Acts only in the training ground, and only on a living character whose role is not
    /// TYPE_PLAYER. It shows a "No!!" speech bubble for 2 seconds, keeps the bubble component in
    /// CurrentProjectile, then calls Kill.
    /// </summary>
    private void OnAllKill()
    {
        if (!GameContext.ClientHandler.IsTrainingGround())
            return;
        if (IsDead)
            return;
        if (Role == CharacterRole.TYPE_PLAYER)
            return;
        GameObject go_dlg = CacheManager.Instance.Instantiate("InGameUI/Prefabs/Dialog", GameContext.LoadingImageObject);
        CurrentProjectile = go_dlg.GetComponent<SpeechBubble>();
        CurrentProjectile.Set(this.gameObject, "No!!", 2.0f, true);
        Kill();
    }
    public bool HasDebuff()
    {
        return Behavior.HasDebuff();
    }
    /// <summary>
    /// Shows at most one queued damage number per call, oldest first. A number appears once more
    /// than 0.1 seconds have passed since the last one. With five or more waiting, one appears on
    /// every call, so a backlog drains faster.
    /// </summary>
    private void UpdateDisplayDamage()
    {
        if (!IsShowDamageDisplay())
            return;

        int size = DamageNumbers.Count;
        // && binds tighter than ||. The five-or-more case also means the list is non-empty, so
        // index 0 exists.
        if ((0 < size && 0.1f < (Time.time - LastDamageDisplayTime) || 5 <= size))
        {
            TimerState entry = DamageNumbers[0];
            DamageNumbers.RemoveAt(0);
            LastDamageDisplayTime = Time.time;
            FloatingTextManager.Instance.ShowDamage(entry, this.transform.localPosition);
        }
    }
    /// <summary>
    /// Picks a random usable skill into CurrentSkill and returns whether one was found. A skill is
    /// usable when IsReady is set or Data.Aggression is below Distance - RecoveryTimer. For
    /// example, Distance 10, RecoveryTimer 3 and Aggression 5 qualify because 5 &lt; 7. skillType 4
    /// considers only skills whose Unit.Experience is 4; every other value considers all other
    /// skills. When nothing qualifies, CurrentSkill becomes null.
    /// </summary>
    public bool SetActiveSkill(int skillType = 0)
    {
        List<int> skillIndexList = new List<int>();
        if (skillType == 0)
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                if (Skills[i].Unit.Experience != 4)
                {
                    if (Data.Aggression < Skills[i].Distance - Skills[i].RecoveryTimer || Skills[i].IsReady)
                    {
                        skillIndexList.Add(i);
                    }
                }
            }
        }
        else if (skillType == 4)
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                if (Skills[i].Unit.Experience == skillType)
                {
                    if (Data.Aggression < Skills[i].Distance - Skills[i].RecoveryTimer || Skills[i].IsReady)
                    {
                        skillIndexList.Add(i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                if (Skills[i].Unit.Experience != 4)
                {
                    if (Data.Aggression < Skills[i].Distance - Skills[i].RecoveryTimer || Skills[i].IsReady)
                    {
                        skillIndexList.Add(i);
                    }
                }
            }
        }
        if (skillIndexList.Count <= 0)
        {
            CurrentSkill = null;
            return false;
        }
        // Integer Random.Range excludes its upper bound, so the index stays inside the list. A
        // chosen type-4 skill is then enabled.
        CurrentSkill = Skills[skillIndexList[UnityEngine.Random.Range(0, skillIndexList.Count)]];
        if (CurrentSkill.Unit.Experience == 4)
            CurrentSkill.IsEnabled = true;
        return true;
    }
    /// <summary>
    /// For players, net players and companions, all pending heal amounts are summed and shown as
    /// one number, at most once every 0.5 seconds. FallSpeed holds the time of the last display.
    /// Other characters clear their pending amounts, so nothing is shown for them.
    /// </summary>
    private void UpdateDisplayHeal()
    {
        if (!IsShowDamageDisplay())
            return;

        if (IsPlayer || IsSpecialRole || IsCompanionState)
        {
            int size = DamageHistory.Count;
            if ((0 < size && 0.5f <= (Time.time - FallSpeed)))
            {
                FallSpeed = Time.time;
                float healValue = 0.0f;
                for (int i = 0; i < DamageHistory.Count; i++) healValue += DamageHistory[i];
                DamageHistory.Clear();
                FloatingTextManager.Instance.ShowHeal(healValue, this.transform.localPosition);
            }
        }
        else
        {
            if (0 < DamageHistory.Count) DamageHistory.Clear();
        }
    }
    /// <summary>
    /// Runs movement in a fixed order, and its early returns matter. A missing animator or IsLocked
    /// skips everything. A behavior lock sets only the status animator flags. A dead body keeps
    /// vertical velocity plus knockback. CanJump only marks the character grounded. Otherwise
    /// horizontal velocity is set, then at most one of jump, climb, airborne IsTouchingGround or
    /// queued attack adjusts it. IsSlowed then damps x, animator parameters are written and facing
    /// is updated.
    /// </summary>
    public void Move(Vector2 moveDir, bool hasMoveInput)
    {
        if (null == BodyAnimator)
            return;
        if (IsLocked)
        {
            return;
        }
        // Within 0.3 seconds of the time in BaseSpeedA, input against the current facing is
        // zeroed. For example, facing L with moveDir.x 1 becomes 0.
        if (UnityEngine.Time.time - BaseSpeedA <= 0.3f)
        {
            if (Facing2 == FacingDirection.L && 0f < moveDir.x)
                moveDir.x = 0f;
            else if (Facing2 == FacingDirection.R && moveDir.x < 0f)
                moveDir.x = 0f;
        }
        // 캐릭터 이동 불가 설정.
        if (0f < this.Cooldown1)
        {
            moveDir.x = 0f;
        }
        if (IsBehaviorLock())
        {
            this.BodyAnimator.SetFloat("VelocityX", 0f);
            this.BodyAnimator.SetBool("IsStun", this.IsState(WeekDay.CROWD_CONTROL));
            this.BodyAnimator.SetBool("IsFreeze", this.IsState(WeekDay.COLD));
            this.BodyAnimator.SetBool("IsKnockdown", this.IsState(WeekDay.KNOCK_DOWN));
            IsAttackQueued = false;
            return;
        }
        #region 12.12 캐릭터별 넉백
        if (IsDead)
        {
            // Knockback applies while Cooldown3 is positive. Players, net players and companions
            // use factor 2 and everyone else factor 20. For example, Cooldown3 0.5 with direction
            // (1,0) adds 1 or 10 to x.
            Vector2 vForceFromAbnormalState = new Vector2(0f, Body.velocity.y);
            if (0f < Cooldown3)
            {
                if (Role == CharacterRole.TYPE_PLAYER || IsSpecialRole || IsCompanionState)
                {
                    vForceFromAbnormalState += KnockbackDirection * 2f * Cooldown3;
                }
                else
                {
                    vForceFromAbnormalState += KnockbackDirection * 20f * Cooldown3;
                }
            }
            Body.velocity = vForceFromAbnormalState;
            this.BodyAnimator.SetFloat("VelocityY", 0f);
            this.BodyAnimator.SetFloat("VelocityX", 0f);
            return;
        }
        #endregion

        // Forcing grounded here also skips jumping, the animator updates below and facing changes
        // for this frame.
        if (CanJump)
        {
            IsGrounded = true;
            this.BodyAnimator.SetBool("IsGrounded", IsGrounded);
            return;
        }
        if (IsGrounded || AllowDash || IsDisabled)
        {
            float moveX = moveDir.x;

            // While AllowGuard is on and the character is airborne, leftover SmoothedVelocityX
            // from a jump carries it sideways. Without input the carry decays toward zero, roughly
            // 5 to 4.9 at deltaTime 0.02. Any input cancels it.
            if (AllowGuard && !IsGrounded && !UnityEngine.Mathf.Approximately(SmoothedVelocityX,0f))
            {
                if (!hasMoveInput)
                {
                    SmoothedVelocityX = UnityEngine.Mathf.Lerp(SmoothedVelocityX, 0f, UnityEngine.Time.deltaTime);
                    moveX =SmoothedVelocityX;
                }
                else
                    SmoothedVelocityX = 0f;
            }

            float moveScale = IsDashing ? MoveSpeed2 : CurrentMoveSpeed;
            // x is multiplied by deltaTime, so moveX 1, speed 300 and deltaTime 0.02 give 6.
            // Vertical velocity is kept from physics.
            Vector2 newVelocity = new Vector2(moveX * moveScale * UnityEngine.Time.deltaTime, Body.velocity.y);
            if (IsSmoothing)
            {
                // With IsSmoothing, x eases from the current velocity toward the target by
                // AccelerationRate * deltaTime each frame instead of snapping.
                newVelocity.x = UnityEngine.Mathf.Lerp(Body.velocity.x, newVelocity.x, this.AccelerationRate * UnityEngine.Time.deltaTime);
            }

            // Adds knockback on top of the computed velocity, with the same factors as the dead
            // case.
            if (0f < Cooldown3)
            {
                if (Role == CharacterRole.TYPE_PLAYER || IsSpecialRole || IsCompanionState)
                {
                    newVelocity += KnockbackDirection * 2f * Cooldown3;
                }
                else
                {
                    newVelocity += KnockbackDirection * 20f * Cooldown3;
                }
            }
            Body.velocity = newVelocity;
        }

        if (JumpRequested)
        {
            float jumpAccel = 0.0f;
            // 벽점프 속도 조정
            if (AllowGuard && IsTouchingGround)
            {
                // The horizontal jump force is JumpSpeedScale times the integer value of Facing2.
                // SmoothedVelocityX stores that force times JumpDirection, so the airborne carry
                // above continues it.
                jumpAccel = JumpSpeedScale * (int)Facing2;
                SmoothedVelocityX = jumpAccel * JumpDirection;
                CreateDustCloud(BodyTransform.position);
            }
            else
            {
                SmoothedVelocityX = 0f;
            }
            SoundManager.Instance.PlaySND("Jump", 0f);
            // x is flipped to match the facing and raised to at least 4.5 in size, and y is
            // zeroed, so DashSpeed starts from rest vertically. For example, facing R with x -2
            // gives 2, then 4.5. An x of exactly 0 stays 0.
            float jvelocX = Body.velocity.x;
            if (Facing2 == FacingDirection.L && 0f < jvelocX)
                jvelocX *= -1f;
            else if (Facing2 == FacingDirection.R && 0f > jvelocX)
                jvelocX *= -1f;

            if (0f < jvelocX && jvelocX < 4.5f)
            {
                Body.velocity = new Vector2(4.5f, 0f);
            }
            else if (0f > jvelocX && jvelocX > -4.5f)
            {
                Body.velocity = new Vector2(-4.5f, 0f);
            }
            else
                Body.velocity = new Vector2(jvelocX, 0f);

            Body.AddForce(new Vector2(jumpAccel, DashSpeed));
            JumpRequested = false;
            HasJumped = true;
            // In attack phase 2 the jump sound plays a second time and the Roll state starts.
            if (AttackPhase == 2)
            {
                SoundManager.Instance.PlaySND("Jump", 0f);
                BodyAnimator.Play("Roll", LayerMask.NameToLayer("FX"));
            }
        }
        else if (IsClimbing)
        {
            float moveY = moveDir.y;
            Body.velocity = new Vector2(Body.velocity.x, moveY * MoveSpeed2 * UnityEngine.Time.deltaTime);
        }
        else if (IsTouchingGround && !IsGrounded)
        {
            if (Body.velocity.y < 0f)
            {
                // The fall is damped by GetMultiplier(AirDragRatio) only in two cases: x is
                // non-negative with Facing2 below N, or x is non-positive with Facing2 above N.
                if (Body.velocity.x >= 0f && Facing2 < FacingDirection.N || Body.velocity.x <= 0f && Facing2 > FacingDirection.N)
                {
                    Body.velocity = new Vector2(Body.velocity.x, Body.velocity.y * GetMultiplier(AirDragRatio));
                }
            }
        }
        else if (IsAttackQueued)
        {
            Body.velocity = new Vector2(Body.velocity.x * GetMultiplier(FrictionRatio), Body.velocity.y);
        }
        // Runs after the chain above, so it also damps x on the frame of a jump.
        if (IsSlowed)
        {
            var _newPlatformStopForce = GetMultiplier(BlockOffset);
            Body.velocity = new Vector2(Body.velocity.x * _newPlatformStopForce, Body.velocity.y);
        }

        // Written after every velocity change, so the animator sees this frame's final values.
        // VelocityX is sent as an absolute value.
        this.BodyAnimator.SetBool("IsGrounded", IsGrounded);
        this.BodyAnimator.SetBool("IsOnWall", IsTouchingGround);
        this.BodyAnimator.SetInteger("WeaponType", (int)WeaponKind);
        this.BodyAnimator.SetBool("IsZombified", CanDash);
        this.BodyAnimator.SetFloat("AbsY", UnityEngine.Mathf.Abs(Body.velocity.y));
        this.BodyAnimator.SetFloat("VelocityY", Body.velocity.y);
        this.BodyAnimator.SetFloat("VelocityX", UnityEngine.Mathf.Abs(Body.velocity.x));
        this.BodyAnimator.SetBool("HasMoveInput", hasMoveInput);
        this.BodyAnimator.SetBool("IsCrouching", IsCrouching && IsGrounded);
        this.BodyAnimator.SetBool("IsStun", this.IsState(WeekDay.CROWD_CONTROL));
        this.BodyAnimator.SetBool("IsFreeze", this.IsState(WeekDay.COLD));
        this.BodyAnimator.SetBool("IsKnockdown", this.IsState(WeekDay.KNOCK_DOWN));

        UpdateCostumeEffect();
            // When touching ground while landing and not climbing, facing flips to the other side.
            // Otherwise horizontal input turns the character toward it. The exception is raid mode
            // with raid auto off and IsNetReady set, where input leaves facing alone.
            if (IsTouchingGround)
            {
                if (IsLanding && !IsClimbing)
                {
                    ChangeDirection(Facing2 == FacingDirection.L ? FacingDirection.R : FacingDirection.L, false);
                }
            }
            else if (moveDir.x != 0f)
            {
                if (GameContext.ClientHandler.IsRaidMode())
                {
                    if (!GameContext.ClientHandler._is_raid_auto && IsNetReady)
                    {
                    }
                    else
                        ChangeDirection(moveDir.x < 0f ? FacingDirection.L : FacingDirection.R, false);
                }
                else
                    ChangeDirection(moveDir.x < 0f ? FacingDirection.L : FacingDirection.R, false);
            }
    }
    /// <summary>
    /// Thresholds add up. At 500 the master sprite set loads and IdleObject shows; 600 adds
    /// BackLayer, 625 adds AuraEffect2 and 650 adds DeepestObject. Below each threshold its object
    /// is hidden, and null optional objects are skipped. For example, level 610 gets the master
    /// sprites and BackLayer only.
    /// </summary>
    void ShowMasterEffect(int level)
    {
        if (500 <= level)
        {
            CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite>("Characters/Human_Male_Master");
            IdleObject.SetActive(true);
        }
        else
        {
            CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite>("Characters/Human_Male");
            IdleObject.SetActive(false);
        }
        if (null != BackLayer)
        {
            if (600 <= level) BackLayer.SetActive(true);
            else BackLayer.SetActive(false);
        }
        if (null != AuraEffect2)
        {
            if (625 <= level) AuraEffect2.SetActive(true);
            else AuraEffect2.SetActive(false);
        }
        if (null != DeepestObject)
        {
            if (650 <= level) DeepestObject.SetActive(true);
            else DeepestObject.SetActive(false);
        }
    }
    #region Stun
    /// <summary>
    /// The trigger fires only on entering KNOCK_DOWN, so repeated true calls do not replay it. The
    /// state is set or cleared either way.
    /// </summary>
    public void Knockdown(bool b)
    {
        if (b && !IsState(WeekDay.KNOCK_DOWN))
        {
            TriggerAction("TriggerKnockdown", false);
        }
        SetState(WeekDay.KNOCK_DOWN, b);
    }
    #endregion
    /// <summary>
    /// IsFly is forced on when Inventory[171] equals 32. Otherwise it mirrors IsDisabled.
    /// </summary>
    void UpdateCostumeEffect()
    {
        if (Inventory[171] == 32f)
            this.BodyAnimator.SetBool("IsFly", true);
        else
            this.BodyAnimator.SetBool("IsFly", IsDisabled);
    }
    /// <summary>
    /// Rebuilds Skills from scratch, and every slot starts with zero timers and disabled. In a rank
    /// dungeon, the table's numbers 10, 21, 22 and 49 map to named boss skills, other numbers are
    /// looked up by id, and misses are skipped. Otherwise the skill table is filtered and the
    /// skills named in Data.Tags are added. Only in boss mode are random extras added after that.
    /// </summary>
    private void SetRandomSkill()
    {
        Skills.Clear();
        SkillSlot skill = null;
        int randIndex = 0;
        if (GameContext.ClientHandler.IsRankDungeon())
        {
            CharacterStats skillinfo = null;
            for (int i = 0; i < GameContext.ClientHandler.curRankDungeonTable.skill_num.Count;i++)
            {
                skillinfo = null;
                randIndex = GameContext.ClientHandler.curRankDungeonTable.skill_num[i];
                if (randIndex == 10)
                    skillinfo = GameDataTables.Instance.GetSkillInfoWithNoIndex("bossthrowrock");
                else if (randIndex == 21)
                    skillinfo = GameDataTables.Instance.GetSkillInfoWithNoIndex("bossbigmeteo");
                else if (randIndex == 22)
                    skillinfo = GameDataTables.Instance.GetSkillInfoWithNoIndex("bosscharge");
                else if (randIndex == 49)
                    skillinfo = GameDataTables.Instance.GetSkillInfoWithNoIndex("bossthunderbolt");
                else
                    GameDataTables.Instance.EquipmentById.TryGetValue(randIndex , out skillinfo);
                if (skillinfo != null)
                {
                    skill = new SkillSlot();
                    skill.Owner = this;
                    skill.Action = new SkillController();
                    skill.Unit = skillinfo;
                    skill.RecoveryTimer = 0f;

                    skill.Cooldown = 0f;
                    skill.IsEnabled = false;

                    Skills.Add(skill);
                }

            }
            return;
        }
        
        // Copied into a list so entries can be removed without changing the table.
        List<CharacterStats> tmp_skill = GameDataTables.Instance.EquipmentByName.Values.ToList();

        if (GameContext.ClientHandler.IsEventMode())
        {
            // Iterates backwards so RemoveAt cannot shift unchecked entries. Both modes drop the
            // four named skills and any skill whose Gold is 1. Only the non-event branch also
            // drops the eventskill entries.
            for (int i = tmp_skill.Count - 1; 0 <= i; i--)
			{
                if (tmp_skill[i].Name.CompareTo("bossberserker") == 0 ||
                    tmp_skill[i].Name.CompareTo("bosspatience") == 0 ||
                    tmp_skill[i].Name.CompareTo("skeletondash") == 0 ||
                    tmp_skill[i].Name.CompareTo("bloodgas") == 0)
				{
					tmp_skill.RemoveAt(i);
                }
                else if (tmp_skill[i].Gold == 1)
				{
					tmp_skill.RemoveAt(i);
				}
			}
        }
        else
        {
            for (int i = tmp_skill.Count - 1; 0 <= i; i--)
			{
                if (tmp_skill[i].Name.CompareTo("bossberserker") == 0 ||
                    tmp_skill[i].Name.CompareTo("bosspatience") == 0 ||
					tmp_skill[i].Name.CompareTo("skeletondash") == 0 ||
					tmp_skill[i].Name.CompareTo("bloodgas") == 0||
                    tmp_skill[i].Name.CompareTo("eventskill1") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill2") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill3") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill4") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill5") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill6") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill7") == 0 ||
                    tmp_skill[i].Name.CompareTo("eventskill8") == 0)

				{
					tmp_skill.RemoveAt(i);
                }
                else if (tmp_skill[i].Gold == 1)
                {
                    tmp_skill.RemoveAt(i);
                }
            }
        }
        
        // Each tag takes the first remaining skill with that name and removes it from the
        // candidates, so the same entry is never added twice. Tags with no match are ignored.
        for (int i = 0; i < Data.Tags.Length; i++)
        {
            for (int k = 0; k < tmp_skill.Count; k++)
            {
                if (tmp_skill[k].Name == Data.Tags[i])
                {
                    skill = new SkillSlot();
                    skill.Owner = this;
                    skill.Action = new SkillController();
                    skill.Unit = tmp_skill[k];
                    skill.RecoveryTimer = 0f;

                    skill.Cooldown = 0f;
                    skill.IsEnabled = false;

                    Skills.Add(skill);
                    tmp_skill.RemoveAt(k);
                    break;
                }
            }
        }
        // 랜덤으로 채워준다
        if (GameContext.ClientHandler.IsBossMode())
        {
            int maxCount = 4;
            if (37 <= GameContext.ClientHandler.ply_Lv)
                maxCount = 5;
            // Stops at the cap or when candidates run out. If the tags already reached the cap,
            // nothing is added.
            while (0 < tmp_skill.Count && Skills.Count < maxCount)
            {
                randIndex = UnityEngine.Random.Range(0, tmp_skill.Count);
                skill = new SkillSlot();
                skill.Owner = this;
                skill.Action = new SkillController();
                skill.Unit = tmp_skill[randIndex];
                skill.RecoveryTimer = 0f;

                skill.Cooldown = 0f;
                skill.IsEnabled = false;

                Skills.Add(skill);
                tmp_skill.RemoveAt(randIndex);
            }
        }
    }
    /// <summary>
    /// Resets every active child SpriteRenderer under ChildRoot to zero local position and
    /// rotation. GetComponentsInChildren is called without includeInactive, so inactive ones are
    /// skipped. Net players get the tint (0.5,1,1), others white, and then the animator is switched
    /// on or off.
    /// </summary>
    void ResetAnimation(bool is_on)
    {
        if (null == BodyAnimator)
            return;
        var sprites = ChildRoot.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; ++i)
        {
            if (null != sprites[i])
            {
                if (IsSpecialRole)
                {
                    sprites[i].color = new Color(0.5f, 1f, 1f, 1f);
                }
                else
                    sprites[i].color = Color.white;

                sprites[i].gameObject.transform.localPosition = Vector3.zero;
                sprites[i].gameObject.transform.localEulerAngles = Vector3.zero;
            }
        }
        this.BodyAnimator.enabled = is_on;
    }

    /// <summary>
    /// Reuses the one ObjectInfoMessage held in Stats, refilling its id, Stats.Position, facing as
    /// an int and CurrentHp before each send.
    /// </summary>
    private void SendUpdateObjectInfo()
    {
        // Sent only while connected and in the raid zone. Otherwise the update is dropped.
        if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.IsInRaidZone)
        {
            Stats.ObjectInfoMessage.net_id = (int)Stats.IsActive;
            Stats.ObjectInfoMessage.pos_x = Stats.Position.x;
            Stats.ObjectInfoMessage.pos_y = Stats.Position.y;
            Stats.ObjectInfoMessage.direction_x = (int)Facing2;
            Stats.ObjectInfoMessage.health = CurrentHp;
            GameContext.ChatNetwork.Send(Stats.ObjectInfoMessage);
        }
    }
    public void ReleaseDebuff()
    {
        Behavior.ReleaseDebuff();
    }
    /// <summary>
    /// param must be a boxed bool, or the unbox throws InvalidCastException. Only characters that
    /// are not locally owned and not bosses are affected. ShowHP shows or removes their bar, and
    /// the scale becomes 1.8 when shown and 0.5 when hidden.
    /// </summary>
    private void OnShowOtherPlayers(object param)
    {
        bool isOn = (bool)param;
        if (!IsOwnedByLocalPlayer && Role != CharacterRole.TYPE_BOSS)
        {
            ShowHP(isOn);
            if (isOn)
                this.transform.localScale = Vector3.one * 1.8f;
            else
                this.transform.localScale = Vector3.one * 0.5f;
        }
    }
}
