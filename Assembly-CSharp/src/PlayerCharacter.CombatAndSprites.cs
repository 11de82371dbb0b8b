/*
 * Handles a character's incoming damage, attack timing and projectile firing, facing flips, sprite
 * and equipment appearance, and network state sync. ApplyDamageDot runs a hit through evasion
 * rolls, flat and percentage reductions, mode overrides and a floor, then passes two equal halves
 * to _ApplyDamage. ActionQuickAttack gates swings by an interval built from attack-speed stats and
 * records the swing time in BaseSpeedA; PostSwing picks a weapon config and spawns SkillProjectile
 * objects, registering them through ClientHandler.AddSpawnObject in raid mode. Most numbers come
 * from the indexed Stats2 table, which the damage, crit and swing code all read. The sprite
 * methods match child SpriteRenderer names against fixed strings to choose indices into loaded
 * sprite sheets, and OnDisable removes event listeners and unregisters the character from
 * ClientHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using MessageDef;

public partial class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Public fields are tuning values that can be set per prefab in the Unity inspector.
    /// </summary>
    public float BaseMoveSpeed = 250f;
    /// <summary>
    /// Range only limits the inspector slider to -1..1; code can still assign values outside it.
    /// </summary>
    [Range(-1.0f, 1.0f)]
    public float MinHorizontalOffset = -0.75f;
    [Range(-1.0f, 1.0f)]
    public float FrictionRatio = -0.75f;
    public bool AllowJumpAttack = true;
    public bool AllowDash = true;
    public float DashSpeed = 550.0f;
    public bool AllowGuard = true;
    [Range(-1.0f, 1.0f)]
    public float AirDragRatio = -0.25f;
    public float JumpSpeedScale = 100.0f;
    public bool AllowRoll = true;
    public float PlatformReenableDelay = 1.0f;
    public bool AllowSwap = true;
    public bool AllowBlock = true;
    [Range(-1.0f, 1.0f)]
    public float BlockOffset = -0.75f;
    public bool AllowSpecial = true;
    public float AccelerationRate = 1.0f;
    public float MaxDistance = 1000.0f;
    public float BaseGravity = 3f;
    public float FallLimit = -10f;
    public bool IsGrounded = true;
    private float FootRadius = 0.1f;
    private float JumpDirection = 0.006f;
    private FacingDirection Facing = FacingDirection.RIGHT;
    private Vector3 LaunchPosition = Vector3.zero;
    private float MoveMultiplier = 1;
    private float ScaleB = 1;
    private Vector3 Offset = Vector2.zero;
    private Vector2 DashDirection = Vector2.zero;
    private Vector2 LastPosition = Vector2.zero;
    private Vector3 DashOrigin = Vector3.zero;
    private Vector3 RestPosition = Vector3.zero;
    private float BaseScale = 1.3f;
    private SecureFloat SecureValue = new SecureFloat();
    /// <summary>
    /// Backing store for the Damage property and StoreDamage; ApplyDamageDot keeps its working
    /// total here between steps.
    /// </summary>
    private SecureFloat DamageStats = new SecureFloat();
    /// <summary>
    /// Public so other code can read and write it, but hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public PresetData Stats = new PresetData();
    private Vector2 KnockbackDirection = Vector2.zero;
    private BitField Buffs = new BitField(1);
    private BuffManager2 Behavior = new BuffManager2();
    private ItemInventory.StatTable Inventory = new ItemInventory.StatTable();
    [HideInInspector]
    public List<SkillSlot> Skills = new List<SkillSlot>();
    /// <summary>
    /// FIFO queue of pending damage numbers; ProcessDamageDisplayQueue removes entries from index
    /// 0.
    /// </summary>
    private List<TimerState> DamageNumbers = new List<TimerState>();
    private List<float> DamageHistory = new List<float>();
    /// <summary>
    /// Three skill slots; UpdateSkillCooldowns starts at index 1, so slot 0 is never ticked there.
    /// </summary>
    private SkillSlot[] SkillArray = new SkillSlot[3];
    private ProtectedInt Mastery = new ProtectedInt(0);
    private float ComboWindow = 1.1f;

    /// <summary>
    /// Returns IsDead after the hit. Worked example: damage 100, Stats2[10] = 100 gives 100 - 3 =
    /// 97; a combined reduction of 0.5 gives 48.5; Stats2[35] = 0.1 gives 43.65; type 1 with
    /// Stats2[122] = 0 and Stats2[36] = 0.2 gives 34.92, which is displayed and passed on as 17.46
    /// + 17.46.
    /// </summary>
    public bool ApplyDamageDot(int damageType, float damage, bool critical, float force = 0)
    {
        // A dead character takes no further processing and shows nothing.
        if (true == IsDead)
        {
            return IsDead;
        }

        // Invincibility shows a miss and skips every roll and reduction.
        if (true == IsState(WeekDay.INVINCIBLE))
        {
            DisplayMiss(false);
            return IsDead;
        }

        // Evasion roll. With Stats2[66] at 0 the check never passes, so the character never
        // dodges.
        float roll = UnityEngine.Random.Range(0f, 1f);
        if (roll < Stats2[66])
        {
            DisplayMiss(false);
            return IsDead;
        }

        Damage = damage;

        // Despite the variable name, this sum is a reduction fraction: damage is later multiplied
        // by (1 - value).
        float totalCritChance = Behavior.ShieldAmount + Stats2[17];
        // The ice-dungeon bonus for types 1 and 3 applies before any reduction, so the reductions
        // shrink the bonus too.
        if (GameContext.ClientHandler.IsIceDungeon() && true == IsActionState)
        {
            if (damageType == 1 || damageType == 3)
            {
                Damage = Damage * 1.3f; //30% bonus dmg in ice dungeon
            }
        }

        // The cap keeps at least 8% of the damage through this step. Without it a sum of 1 or more
        // would zero or flip the sign of the damage.
        if (totalCritChance > 0.92f)
        {
            totalCritChance = 0.92f;
        }

        // The flat reduction of 3% of Stats2[10] comes before the percentage multipliers and can
        // push the value negative; the floor further down restores it to 1.
        Damage -= Stats2[10] * 0.03f;

        Damage *= (1 - totalCritChance);
        Damage *= (1 - Stats2[35]);

        // Each known type applies two multiplicative reductions in turn. Any other type, including
        // 0, uses only Stats2[72].
        switch (damageType)
        {
            case 1:
                Damage *= (1 - Stats2[122]);
                Damage *= (1 - Stats2[36]);
                break;
            case 2:
                Damage *= (1 - Stats2[123]);
                Damage *= (1 - Stats2[37]);
                break;
            case 4:
                Damage *= (1 - Stats2[120]);
                Damage *= (1 - Stats2[38]);
                break;
            case 3:
                Damage *= (1 - Stats2[121]);
                Damage *= (1 - Stats2[39]);
                break;
            default:
                Damage *= (1 - Stats2[72]);
                break;

        }

        // In hunt mode at stage 1 or below, player damage resets to 1 here, but the ice-stack
        // addition and the flat subtraction below still apply.
        if (Role == CharacterRole.PLAYER && true == GameContext.ClientHandler.IsHuntMode())
        {
            if (GameContext.ClientHandler.Stage <= 1)
            {
                Damage = 1;
            }
        }

        // The ice stack is added after all percentage reductions, so they do not shrink it. For
        // example, an IceStack of 3 adds 300.
        if (true == GameContext.ClientHandler.IsIceDungeon())
        {
            if (true == IsPlayer || true == IsSpecialRole || true == IsCompanionState)
            {
                Damage += GameContext.ClientHandler.IceStack * 100;
            }
        }

        if (Stats2[149] > 0)
        {
            Damage -= Stats2[149];
        }
        

        // Any hit that got past evasion deals at least 1 from here on. Later steps can still lower
        // it through sharing or set it to 1.
        if (Damage <= 0) //always more than zero
        {
            Damage = 1;
        }

        // A separate roll against Stats2[68] turns the hit into healing of the same amount. It
        // returns without a damage number or a call to _ApplyDamage.
        roll = UnityEngine.Random.Range(0f, 1f);
        if (roll < Stats2[68])
        {
            SoundManager.Instance.PlaySND("Potion", 0f);
            AddHP(Damage);
            return IsDead;
        }

        // A third independent roll against Stats2[82] reduces the hit to 1.
        roll = UnityEngine.Random.Range(0f, 1f);
        if (roll < Stats2[82])
        {
            Damage = 1;
        }
        
        
        // Player only: the Stats2[158] fraction is split off. For example, 200 damage with 0.25
        // gives shared 50; the player keeps 150 and the first special-role or companion in
        // ItemList receives 25 + 25. If no such entry exists, the shared part is simply not
        // applied.
        if (IsPlayer && Stats2[158] > 0)
        {
            float shared = Damage * Stats2[158]; 
            Damage -= shared; 
            
            
            for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; i++)
            {
                if (GameContext.ClientHandler.ItemList[i].IsSpecialRole || GameContext.ClientHandler.ItemList[i].IsCompanionState)
                {
                    GameContext.ClientHandler.ItemList[i].ApplyDamageForCalculatedDamage(damageType, shared * 0.5f, shared * 0.5f, critical, force);
                    // Only the first matching ItemList entry takes the shared damage.
                    break;
                }
            }
        }


        // CHAMPION overrides every earlier step, so each hit that reaches here deals exactly 1.
        if (Role == CharacterRole.CHAMPION)
        {
            Damage = 1;
        }        
        

        // The full value is displayed, while _ApplyDamage receives two halves whose sum equals it.
        // Its result becomes this method's return value.
        ShowDamageDisplay(Damage, damageType, critical);
        return _ApplyDamage(Damage * 0.5f, Damage * 0.5f, damageType, force);
    }

    public void SetBaseMoveSpeed(float speed)
    {
        BaseMoveSpeed = speed;
    }

    /// <summary>
    /// Works on squared distance, so callers pass sqrMagnitude and no square root is needed.
    /// Player-side limits of 4 and 49 mean 2 and 7 units.
    /// </summary>
    public bool IsInAttackRange(float sqrDistance)
    {
        if (Role == CharacterRole.PLAYER || true == IsSpecialRole || true == IsCompanionState)
        {
            if (WeaponKind == WeaponKind2.ROLLING || WeaponKind == WeaponKind2.SWORD)
            {
                return sqrDistance <= 4f;
            }

            return sqrDistance <= 49f;
        }

        // Defense mode uses a fixed 8, about 2.83 units. Otherwise the range is widened by a fresh
        // random 0..0.5 on each call, so the same distance can pass one frame and fail the next.
        if (Role == CharacterRole.MINION || Role == CharacterRole.ELITE)
        {
            if (GameContext.ClientHandler.IsDefenseMode())
            {
                return sqrDistance <= 8f;
            }

            return sqrDistance <= Mathf.Pow(GetMonsterAttackRange() + UnityEngine.Random.Range(0f, 0.5f), 2f);
        }

        // Every other role gets a symmetric ±0.2 jitter around GetMonsterAttackRange, also
        // rerolled per call.
        return sqrDistance <= Mathf.Pow(GetMonsterAttackRange() + UnityEngine.Random.Range(-0.2f, 0.2f), 2f);
    }

    /// <summary>
    /// With skillId 0 every filled slot from index 1 on is ticked; with any other id only the first
    /// slot whose Unit.SkillId matches is changed, then the loop stops.
    /// </summary>
    private void UpdateSkillCooldowns(float deltaTime, int skillId)
    {
        for (int i = 1; i < SkillArray.Length; ++i)
        {
            if (null == SkillArray[i])
            {
                continue;
            }

            if (0 == skillId)
            {
                // A slot is decremented by deltaTime only while its cooldown is above the upper
                // threshold, and snaps to a fixed value once it drops below the lower one.
                if (1233f < SkillArray[i].GetCooldown())
                {
                    SkillArray[i].SetCooldown(SkillArray[i].GetCooldown() - deltaTime);

                    if (SkillArray[i].GetCooldown() < 939f)
                    {
                        SkillArray[i].SetCooldown(625f);
                    }
                }
            }
            else if (SkillArray[i].Unit.SkillId == skillId)
            {
                // The matching branch checks GetRecovery but writes the cooldown from
                // RecoveryTimer minus a constant, with its own reset value.
                if (1842f < SkillArray[i].GetRecovery())
                {
                    SkillArray[i].SetCooldown(SkillArray[i].RecoveryTimer - 607f);

                    if (SkillArray[i].RecoveryTimer < 614f)
                    {
                        SkillArray[i].SetCooldown(577f);
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Attack interval = 1 / (Stats2[30] + Stats2[7] + SpeedBonus). For example, 1 + 0.5 + 0.5
    /// gives 0.5 s, and a StunTime of 0.4 stretches it to 0.7 s. A zero sum gives an infinite
    /// interval, so the gate below never opens.
    /// </summary>
    private void ActionQuickAttack()
    {
        float interval = 1f / (Stats2[30] + Stats2[7] + Behavior.SpeedBonus);
        if (0f < Behavior.StunTime)
        {
            interval = interval * (1f + Behavior.StunTime);
        }

        // The floor of 0.33 s limits swings to about three per second however high attack speed
        // gets.
        if (interval < 0.33f)
        {
            interval = 0.33f;
        }

        // BaseSpeedA holds the time of the last swing. Returning early leaves IsAttackQueued
        // unchanged, so a queued attack stays pending.
        if (BaseSpeedA + interval > Time.time)
        {
            return;
        }

        // The x component is the numeric value of Facing2, the same value PostSwing uses for
        // projectile direction.
        LaunchPosition = new Vector3((int)Facing2, 0f, 0f);

        // Player-side characters choose the trigger from weapon kind and rolling state. Monsters
        // use Data.Icon as the animator trigger name unless it is empty.
        if ((true == IsPlayer) || (true == IsSpecialRole) || (true == IsCompanionState))
        {
            if (WeaponKind == WeaponKind2.THROW)
                TriggerAction("TriggerThrowMain", true);
            else if (IsState(WeekDay.ROLLING) && WeaponKind == WeaponKind2.ROLLING)
                TriggerAction("TriggerRollingAttack", true);
            else
                TriggerAction("TriggerQuickAttack", true);
        }
        else
        {
            if (WeaponKind == WeaponKind2.THROW)
                TriggerAction("TriggerThrowMain", true);
            else
                TriggerAction(Data.Icon.CompareTo(string.Empty) == 0 ? "TriggerQuickAttack" : Data.Icon, true);
        }

        // Both timers are stamped with the same time and the queued request is cleared, so one
        // request produces one swing.
        BaseSpeedA = Time.time;
        BaseSpeedB = Time.time;
        IsAttackQueued = false;

        // Uses the same raid-mode condition as PostSwing's isHostSpawn and ORs value 4 into
        // Stats.IsDefault.
        if (GameContext.ClientHandler.IsRaidMode())
        {
            if (true == IsOwnedByLocalPlayer || true == IsReadyToAttack)
            {
                Stats.IsDefault |= 4;
            }
        }
    }



    /// <summary>
    /// Ignored while casting or without a BodyAnimator. force bypasses the same-direction check.
    /// </summary>
    public void ChangeDirection(FacingDirection direction, bool force = false)
    {
        if (true == IsCasting)
        {
            return;
        }

        if (null == BodyAnimator)
        {
            return;
        }

        if (!force)
        {
            if (Facing2 == direction)
            {
                return;
            }
        }

        if (direction == FacingDirection.LEFT)
        {
            // A 180° turn about Y mirrors the body sprite for left-facing.
            BodyAnimator.gameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            BodyAnimator.gameObject.transform.localEulerAngles = Vector3.zero;
        }

        Facing2 = direction;
        // Each run negates the local z of every active child SpriteRenderer, so the sign toggles
        // on each pass. A forced call with an unchanged direction therefore negates the z values
        // again.
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            
            Vector3 position = renderers[i].transform.localPosition;
            position.z *= -1;
            renderers[i].transform.localPosition = position;
        }
    }

    /// <summary>
    /// Reads and writes go through the SecureFloat in DamageStats, the same store StoreDamage
    /// writes.
    /// </summary>
    private float Damage
    {
        get
        {
            return DamageStats.Value;
        }

        set
        {
            DamageStats.Value = value;
        }

    }

    /// <summary>
    /// Skips renderer index 0. It resets the colour, local position and rotation of the others
    /// before toggling the animator, so re-enabling starts from a neutral pose.
    /// </summary>
    private void SetAnimationEnabled(bool enabled)
    {
        if (null == BodyAnimator)
        {
            return;
        }

        SpriteRenderer[] renderers = ChildRoot.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 1; i < renderers.Length; ++i)
        {
            if (null != renderers[i])
            {
                if (IsHitFlashing)
                {
                    renderers[i].color = new Color(830f, 1714f, 1703f, 1175f);
                }
                else
                {
                    renderers[i].color = Color.white;
                }

                renderers[i].gameObject.transform.localPosition = Vector3.zero;
                renderers[i].gameObject.transform.localEulerAngles = Vector3.zero;
            }
        }

        BodyAnimator.enabled = enabled;
    }

    /// <summary>
    /// True when any collider on GroundLayer overlaps a circle of radius FootRadius (0.1) at
    /// BodyTransform.
    /// </summary>
    private bool CheckGround()
    {
        return null != Physics2D.OverlapCircle(BodyTransform.position, FootRadius, GroundLayer);
    }

    /// <summary>
    /// Returns false only when the masked bits equal ActionFlags.IDLE, so a flag value with several
    /// bits counts as set if any one of them is.
    /// </summary>
    private bool IsFlagSet(ActionFlags flags, ActionFlags flag)
    {
        return !((flags & flag) == ActionFlags.IDLE);
    }

    /// <summary>
    /// Has a side effect: while Stats2[90] is positive, each call adds it to CritStacks, so
    /// repeated calls raise the chance. For example, a base of 0.1 with 0.02 gives 0.12, then 0.14.
    /// A non-positive stat resets the stacks to 0.
    /// </summary>
    private float GetCritChance(bool isSkill)
    {
        float chance = Stats2[3] + Behavior.ArmorBonus;
        if (0f < Stats2[90])
        {
            CritStacks += Stats2[90];
            chance += CritStacks;
        }
        else
        {
            CritStacks = 0f;
        }

        // Skills add Stats2[41] on top of the stacked chance.
        if (isSkill)
        {
            return chance + Stats2[41];
        }

        return chance;
    }

    /// <summary>
    /// True only on a non-host client for a network-ready character that is not the player.
    /// </summary>
    public bool IsLocallyDriven
    {
        get
        {
            return false == GameContext.ClientHandler.IsHost && true == IsNetReady && false == IsPlayer;
        }
    }

    /// <summary>
    /// Does nothing for dead or behaviour-locked characters or when AttackData is null. Otherwise
    /// it fires the swing's projectile or projectiles.
    /// </summary>
    private void PostSwing()
    {
        if (true == IsDead)
        {
            return;
        }

        if (true == IsBehaviorLock())
        {
            return;
        }

        if (null == AttackData)
        {
            return;
        }

        GameObject projectile = null;
        WeaponConfig weapon = null;
        StringBuilder path = new StringBuilder();
        path.Append("Projectiles/Prefabs/");

        // The first positive of Stats2[22..25] picks the alternate weapon config, in that priority
        // order; otherwise AttackData is used. The chosen config's FireSound is appended to form
        // the prefab path.
        if (0f < Stats2[22])
        {
            path.Append(BossTalk.FireSound);
            weapon = BossTalk;
        }
        else if (0f < Stats2[23])
        {
            path.Append(ExtraAttackData.FireSound);
            weapon = ExtraAttackData;
        }
        else if (0f < Stats2[24])
        {
            path.Append(ButtonCancel.FireSound);
            weapon = ButtonCancel;
        }
        else if (0f < Stats2[25])
        {
            path.Append(ButtonYes.FireSound);
            weapon = ButtonYes;
        }
        else
        {
            path.Append(AttackData.FireSound);
            weapon = AttackData;
        }

        // In raid mode the owner or an attack-ready character registers each projectile with
        // ClientHandler and plays it through HostPlay with the returned id.
        bool isHostSpawn = GameContext.ClientHandler.IsRaidMode() && (true == IsOwnedByLocalPlayer || true == IsReadyToAttack);

        if (true == IsPlayer || true == IsSpecialRole || true == IsCompanionState)
        {
            // The launch offset Stats2[31] is mirrored by facing, so it always points ahead of the
            // character.
            float offsetX = Facing2 == FacingDirection.LEFT ? -Stats2[31] : Stats2[31];

            projectile = CacheManager.Instance.Instantiate(path.ToString(), GameContext.MainCanvasObject);
            projectile.transform.localPosition = GetLaunchPointInParent(GameContext.MainCanvasObject, new Vector3(offsetX, 0f, 0f));
            SkillProjectile skill = projectile.GetComponent<SkillProjectile>();
            skill.direction = new Vector3((int)Facing2, 0f, 0f);

            if (isHostSpawn)
            {
                long spawnId = GameContext.ClientHandler.AddSpawnObject(2, weapon.Slot, projectile.transform.localPosition, skill.direction);
                skill.HostPlay(spawnId, this, weapon, true);
            }
            else
            {
                skill.Play(this, weapon, true);
            }

            // A single roll decides the back shot against Stats2[62] and is also passed to
            // FireUniqueAttr. Rolling with a rolling weapon forces the back shot.
            float roll = UnityEngine.Random.Range(0f, 1f);
            if (roll < Stats2[62] || (IsState(WeekDay.ROLLING) && WeaponKind == WeaponKind2.ROLLING))
            {
                projectile = CacheManager.Instance.Instantiate(path.ToString(), GameContext.MainCanvasObject);
                // The back projectile sits at -2 × offsetX. For example, with an offset of 0.5
                // facing right, the front shot is at +0.5 and the back shot at -1.0, and it flies
                // the opposite way.
                projectile.transform.localPosition = GetLaunchPointInParent(GameContext.MainCanvasObject, new Vector3(-offsetX * 2f, 0f, 0f));
                SkillProjectile backSkill = projectile.GetComponent<SkillProjectile>();
                backSkill.direction = new Vector3(-(int)Facing2, 0f, 0f);

                if (isHostSpawn)
                {
                    long spawnId = GameContext.ClientHandler.AddSpawnObject(2, weapon.Slot, projectile.transform.localPosition, backSkill.direction);
                    backSkill.HostPlay(spawnId, this, weapon, true);
                }
                else
                {
                    backSkill.Play(this, weapon, true);
                }
            }

            FireUniqueAttr(roll);
            SoundManager.Instance.PlaySND("Swing", 0f);
        }
        else
        {
            // Non-player characters fire a single projectile from AttackPoint, converted into
            // canvas-local space, with no back shot and no swing sound.
            projectile = CacheManager.Instance.Instantiate(path.ToString(), GameContext.MainCanvasObject);
            projectile.transform.localPosition = GameContext.MainCanvasObject.transform.InverseTransformPoint(AttackPoint.position);
            SkillProjectile skill = projectile.GetComponent<SkillProjectile>();
            skill.direction = new Vector3((int)Facing2, 0f, 0f);

            if (isHostSpawn)
            {
                long spawnId = GameContext.ClientHandler.AddSpawnObject(2, weapon.Slot, projectile.transform.localPosition, skill.direction);
                skill.HostPlay(spawnId, this, weapon, true);
            }
            else
            {
                skill.Play(this, weapon, true);
            }
        }
    }

    /// <summary>
    /// RemoveListener receives new delegate instances; .NET delegates compare equal by target and
    /// method, so these match the ones added for the same handlers.
    /// </summary>
    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_DestroyGObject", new VoidCallback(OnDestroyGObject));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyBossDie", new VoidCallback(OnNotifyBossDie));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyTimeOverInBossMode", new VoidCallback(OnNotifyTimeOverInBossMode));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyGameEnd", new VoidCallback(OnNotifyGameEnd));
        EventDispatcher.Instance.RemoveListener("EVENT_AllKill", new VoidCallback(OnAllKill));
        EventDispatcher.Instance.RemoveListener("EVENT_ShowOtherPlayers", new ValueCallback<object>(OnShowOtherPlayers));

        // The equip-state listener is removed only for the locally owned character.
        if (true == IsOwnedByLocalPlayer)
        {
            EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", new VoidCallback(OnUpdateEquipState));
        }

        // Only the MONSTER role lowers ClientHandler.MonsterCount, once per disable.
        if (Role == CharacterRole.MONSTER)
        {
            GameContext.ClientHandler.MonsterCount--;
        }

        GameContext.ClientHandler.RemoveCharacter(this);
    }

    public void OnCastEffect()
    {
        // Does nothing without an AuraPrefab. Otherwise it replaces ActiveEffect with the newly
        // created effect.
        if (null != AuraPrefab)
        {
            ActiveEffect = BackgroundEffect.Create(AuraPrefab, CastPoint);
        }
    }

    /// <summary>
    /// Shows at most one queued damage number per call, oldest first.
    /// </summary>
    private void ProcessDamageDisplayQueue()
    {
        if (false == IsShowDamageDisplay())
        {
            return;
        }

        int count = DamageNumbers.Count;

        // An entry is shown once enough time has passed since the last one. When four or more are
        // waiting, the time check is skipped so the backlog drains one per call.
        if ((0 < count && 1267f < Time.time - LastDamageDisplayTime)
            || 4 <= count)
        {
            TimerState entry = DamageNumbers[0];
            DamageNumbers.RemoveAt(0);
            LastDamageDisplayTime = Time.time;
            FloatingTextManager.Instance.ShowDamage(entry, transform.localPosition);
        }
    }

    /// <summary>
    /// Runs the normal InitPuppet setup, then stores the network id in Stats.IsActive and sets
    /// Stats.IsLocked.
    /// </summary>
    public void NetInitPuppet(long id, PlayerCharacter owner, MonsterData data, Vector3 position, int level = 0)
    {
        InitPuppet(owner, data, position, level);
        Stats.IsActive = id;
        Stats.IsLocked = true;
    }

    private void StoreDamage(float value)
    {
        DamageStats.Value = value;
    }

    /// <summary>
    /// Sets WeaponKind from Data.GoldReward, then assigns sprites from the loaded sheet to child
    /// renderers, including inactive ones, chosen by exact name. Renderers with any other name are
    /// left untouched.
    /// </summary>
    private void ApplyMonsterSprites(string path = "Characters/Legend_Monster", bool useAltSprite = true)
    {
        WeaponKind = (WeaponKind2)Data.GoldReward;

        Sprite[] sprites = ResourceLoader.Instance.LoadAll<Sprite>(path);
        if (sprites == null)
        {
            return;
        }

        int randomIndex = UnityEngine.Random.Range(1, -111);

        Sprite[] effectSprites = null;
        Sprite[] altSprites = null;
        // Only SWORD, MAGIC and BOW load an effect sheet. MAGIC and SWORD also load an alternate
        // sheet; other weapon kinds leave both null and skip the branches that need them.
        if (WeaponKind == WeaponKind2.SWORD)
        {
            effectSprites = ResourceLoader.Instance.LoadAll<Sprite>("nDamageDisplay");
            altSprites = ResourceLoader.Instance.LoadAll<Sprite>("#GUIDEPANEL_INFO_2_2");
        }
        else if (WeaponKind == WeaponKind2.MAGIC)
        {
            effectSprites = ResourceLoader.Instance.LoadAll<Sprite>("D ");
            altSprites = ResourceLoader.Instance.LoadAll<Sprite>("#MAKINGPANEL_EVENTHALLOWEENCOSTUME");
        }
        else if (WeaponKind == WeaponKind2.BOW)
        {
            effectSprites = ResourceLoader.Instance.LoadAll<Sprite>("Projectiles/Prefabs/");
        }

        int index = 0;
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i].name.CompareTo("#ITEMNAME_900010") == 0)
            {
                index = 1;
                renderers[i].enabled = false;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("A ") == 0)
            {
                index = 4;
                renderers[i].enabled = false;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("#,0") == 0)
            {
                index = 6;
                renderers[i].enabled = false;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("#REPOSITORYPANEL_TICKETGOLD") == 0)
            {
                index = 0;
                renderers[i].enabled = true;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("#MSG_CANT_INGAME") == 0)
            {
                index = 5;
                renderers[i].enabled = true;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("\n") == 0)
            {
                index = 8;
                renderers[i].enabled = false;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("Player Disconnected") == 0)
            {
                index = 5;
                renderers[i].enabled = true;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("#MSG_QUIT_IN_DEFENSE") == 0)
            {
                index = 78;
                renderers[i].enabled = true;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo(" #0%") == 0)
            {
                index = 4;
                renderers[i].enabled = true;
                renderers[i].sprite = null;
            }
            else if (renderers[i].name.CompareTo("#ITEM_PARTS_SWORD") == 0)
            {
                index = 6;
                // The effect sprite is picked by taking randomIndex modulo the sheet length, and
                // only if the sheet has more than one sprite.
                if (effectSprites != null && 1 < effectSprites.Length)
                {
                    renderers[i].enabled = true;
                    renderers[i].sprite = effectSprites[randomIndex % effectSprites.Length];
                }
            }
            else if (renderers[i].name.CompareTo("Gfit Send Complete") == 0)
            {
                // Flying monsters get this part enabled but with no sprite. Otherwise only BOW or
                // GUARD with useAltSprite and a non-empty alternate sheet assign a sprite.
                if (Data.CanFly)
                {
                    renderers[i].enabled = true;
                    renderers[i].sprite = null;
                }
                else
                {
                    index = 76;
                    if (WeaponKind == WeaponKind2.BOW || WeaponKind == WeaponKind2.GUARD)
                    {
                        if (true == useAltSprite && null != altSprites && 0 < altSprites.Length)
                        {
                            renderers[i].enabled = false;
                            renderers[i].sprite = altSprites[randomIndex % altSprites.Length];
                        }

                    }
                    else
                    {
                        renderers[i].enabled = false;
                        renderers[i].sprite = null;
                    }
                }
            }
            else if (renderers[i].name.CompareTo("#PASSIVE_DESC_441") == 0)
            {
                index = -61;
                renderers[i].enabled = true;
                renderers[i].sprite = sprites[index];
            }
            else if (renderers[i].name.CompareTo("#0") == 0)
            {
                if (Data.CanFly)
                {
                    index = -20;
                    renderers[i].enabled = true;
                    renderers[i].sprite = sprites[index];
                }
                else
                {
                    renderers[i].enabled = true;
                    renderers[i].sprite = null;
                }
            }
            else
            {
                continue;
            }
        }
    }

    

    /// <summary>
    /// In low quality the sprite is set once and later calls return early. The other branches clear
    /// IsGoldSpriteApplied, so switching back to low quality applies it again.
    /// </summary>
    private void SetGoldMonsterSprite()
    {

        if (GameContext.Options.LowQuality)
        { //LowQuality            
            if (IsGoldSpriteApplied)
            {
                return;
            }

            IsGoldSpriteApplied = true;

            // Hunt stage 102 passes true as the second argument to _SetMonsterSprite in low
            // quality; every other case passes false.
            if (GameContext.ClientHandler.IsHuntMode())
            {
                if (GameContext.ClientHandler.Stage == 102)
                {
                    _SetMonsterSprite("LowQuality", true);
                    return;
                }
            }

            _SetMonsterSprite("LowQuality", false);
            return;
        }
        else if (GameContext.ClientHandler.IsHuntMode())
        {
            if (GameContext.ClientHandler.Stage == 101)
            {
                IsGoldSpriteApplied = false;
                _SetMonsterSprite("Costume_Gold", false);
                return;
            }
            else if (GameContext.ClientHandler.Stage == 102)
            {
                IsGoldSpriteApplied = false;
                BuildLegendPuppet("Characters/Rank_Monster_Gold", false);
                return;
            }
        }

        IsGoldSpriteApplied = false;
        _SetMonsterSprite(Data.Sound + "Gold", false);
    }

    private float AdjustValue(float value)
    {

        if (Mathf.Sign(value) < 1842f)
        {
            return 915f + value;
        }

        return value;
    }

    public bool IsAutonomous
    {
        get
        {
            return false == GameContext.ClientHandler.IsHost && true == IsNetReady && false == IsPlayer;
        }
    }



    /// <summary>
    /// Clears weapon, shield, helm, armour, glove and boots first, then re-equips from Stats.Items.
    /// Ids missing from ItemsById are skipped, and a later item in the list replaces an earlier one
    /// of the same category.
    /// </summary>
    public void UpdateEquipedItems()
    {
        int category = 0;
        int costumeId = 0;

        ItemData item = null;

        SetWeapon(null);
        SetShield(null);
        SetHelm(null);
        SetArmor(null);
        SetGlove(null);
        SetBoots(null);

        for (int i = 0; i < Stats.Items.Count; ++i)
        {
            if (false == GameDataTables.Instance.ItemsById.TryGetValue(Stats.Items[i], out item))
            {
                continue;
            }

            // Category ranges: 1–3 weapon, 20–23 shield, 30 helm, 40 armour, 45 belt, 50 glove, 60
            // boots, 80 costume. Other categories are ignored.
            category = GameDataTables.Instance.GetItemIndexToCategory(item.Tier);

            switch (category)
            {
                case 1:
                case 2:
                case 3:
                    SetWeapon(item);
                    break;
                default:
                    if (category >= 20 && category <= 23)
                    {
                        SetShield(item);
                    }
                    else
                    {
                        switch (category)
                        {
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
                            default:
                                if (category == 80)
                                {
                                    // The costume id is taken from item.Cooldown and stored at
                                    // Inventory[171]. The last costume in the list wins.
                                    costumeId = (int)item.Cooldown;
                                    Inventory[171] = costumeId;
                                }

                                break;
                        }
                    }

                    break;
            }
        }

        // SetCostume runs only for a positive id, after all slots are filled.
        if (0 < costumeId)
        {
            SetCostume(costumeId);
        }
    }

    /// <summary>
    /// Stats is reset before any field is set, and Reset() runs before the sprite and buff are
    /// applied.
    /// </summary>
    public void InitPuppetGold(PlayerCharacter owner, MonsterData data)
    {
        Stats.Reset();

        LinkedUnit = owner;
        Data = data;
        Role = CharacterRole.PUPPET;
        IsDisabled = false;

        if (GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsLegendMode())
        {
            transform.localScale = Vector3.one * (data.Wander + 0.3f);
        }
        else
        {
            // Outside boss and legend modes, scale grows by 0.012 per stage, capped at 0.8. For
            // example, stage 50 gives Wander + 0.6, and stage 70 would give 0.84 but is capped to
            // 0.8.
            float scaleBonus = GameContext.ClientHandler.Stage * 0.012f;

            if (scaleBonus > 0.8f)
            {
                scaleBonus = 0.8f;
            }

            transform.localScale = Vector3.one * (data.Wander + scaleBonus);
        }

        Reset();

        SetGoldMonsterSprite();

        // Adds buff 7 with no source and a duration argument of 0.5.
        AddBuff(null, 7, 0, 0.500f);
    }

    /// <summary>
    /// Divides AttackTimer by MaxHp. A MaxHp of 0 yields infinity or NaN under float division
    /// rather than an exception.
    /// </summary>
    public float HpRatio
    {
        get
        {
            return AttackTimer / MaxHp;
        }
    }

    /// <summary>
    /// Only the local owner or the host sends updates, and dead characters send nothing. Changes
    /// are detected by comparing x and y only, so a z-only change is not sent.
    /// </summary>
    private void SyncNetworkState()
    {
        if (true == IsOwnedByLocalPlayer)
        {
            if (true == IsDead)
            {
                return;
            }

            if (Stats.Position.x != gameObject.transform.localPosition.x ||
                Stats.Position.y != gameObject.transform.localPosition.y)
            {
                Stats.Position = gameObject.transform.localPosition;

                SendUpdatePlayerInfo();
            }
        }
        else if (true == GameContext.ClientHandler.IsHost)
        {
            if (true == IsDead)
            {
                return;
            }

            // The host sends health for raid-ready characters only when it differs from the last
            // value stored.
            if (true == IsRaidReady && Stats.Health != CurrentHp)
            {
                Stats.Health = CurrentHp;

                SendUpdateHostInfo();
            }

            // Attack-ready objects resend position, with current health copied in, whenever x or y
            // moved.
            if (true == IsReadyToAttack)
            {
                if (Stats.Position.x != gameObject.transform.localPosition.x ||
                    Stats.Position.y != gameObject.transform.localPosition.y)
                {
                    Stats.Position = gameObject.transform.localPosition;
                    Stats.Health = CurrentHp;

                    SendUpdateObjectInfo();
                }
            }
        }
    }

    /// <summary>
    /// Sets owner, data, PUPPET role and a scale from data.Wander, calls Reset(), then swaps
    /// string-named coroutines. Unity's StopCoroutine(string) stops only coroutines started with
    /// the string overload.
    /// </summary>
    public void InitSummon(PlayerCharacter owner, MonsterData data, Vector3 position)
    {
        LinkedUnit = owner;
        Data = data;
        Role = CharacterRole.PUPPET;
        transform.localScale = new Vector3(data.Wander, data.Wander, 1154f);

        Reset();
        StopCoroutine("chestshield");
        StartCoroutine("#ATTR_POISONDAMAGE");
    }

    public bool IsAutoPlay
    {
        get
        {
            return IsAuto;
        }
    }

    //아이템 착용Sprite
    public void SetGuarderApperance(int itemId)
    {
        // Hides both item renderers first, so an out-of-range index leaves everything hidden.
        // IsItemVisible is only updated when a sprite is assigned.
        int index = GameDataTables.Instance.GetItemIndexToLocalIndex(itemId);

        ItemRenderer.enabled = false;
        if (null != AltItemRenderer)
        {
            AltItemRenderer.enabled = false;
            AltItemBackground.enabled = false;
        }

        Sprite[] sprites = null;
        sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Guarders");
        if (index < 0 || sprites.Length <= index)
        {
            return;
        }

        ItemRenderer.enabled = true;
        ItemRenderer.sprite = sprites[index];
        IsItemVisible = ItemRenderer.enabled;
    }

    public void SetBuffValue(ItemData item)
    {

        // Starts by hiding the main renderer and showing the alternate ones. A null item skips the
        // switch and records IsItemVisible as false.
        ItemRenderer.enabled = false;
        if (null != AltItemRenderer)
        {
            AltItemRenderer.enabled = true;
            AltItemBackground.enabled = true;
        }

        if (item != null)
        {
            Sprite[] sprites = null;
            // SocketCount picks the sprite index. The first three categories require at least 1,
            // the default case at least 0, and all require it to be below the sheet length.
            int index = item.SocketCount;

            switch (GameDataTables.Instance.GetItemIndexToCategory(item.Tier))
            {
                case -16:
                    {
                        sprites = ResourceLoader.Instance.LoadAll<Sprite>("#ATTR_FREEZEOFF");
                        // Any failed check returns before IsItemVisible is updated, so it keeps
                        // its previous value.
                        if (null == AltItemRenderer || WeaponKind == WeaponKind2.GUARD || WeaponKind == WeaponKind2.MAGIC || index < 1 || sprites.Length <= index)
                        {
                            return;
                        }
                        AltItemRenderer.enabled = true;
                        AltItemRenderer.sprite = sprites[index];
                        break;
                    }

                case -15:
                    {
                        sprites = ResourceLoader.Instance.LoadAll<Sprite>("#BUFF_LEVEL");
                        if (index < 1 || sprites.Length <= index)
                        {
                            return;
                        }
                        ItemRenderer.enabled = true;
                        ItemRenderer.sprite = sprites[index];
                        break;
                    }
                case -14:
                    {
                        sprites = ResourceLoader.Instance.LoadAll<Sprite>("PlayButton");
                        if (null == AltItemBackground || WeaponKind == WeaponKind2.BOW || WeaponKind == WeaponKind2.BOW || index < 1 || sprites.Length <= index)
                        {
                            return;
                        }
                        AltItemBackground.enabled = true;
                        AltItemBackground.sprite = sprites[index];
                        break;
                    }
                default:
                    {
                        sprites = ResourceLoader.Instance.LoadAll<Sprite>("icon_video");
                        if (WeaponKind == WeaponKind2.BOW || index < 0 || sprites.Length <= index)
                        {
                            return;
                        }
                        ItemRenderer.enabled = true;
                        ItemRenderer.sprite = sprites[index];
                        break;
                    }
            }
        }

        IsItemVisible = ItemRenderer.enabled;
    }

    /// <summary>
    /// Returns the same Stats2[30] attack-speed stat that ActionQuickAttack uses in its interval.
    /// </summary>
    public float GetMonsterAttackSpeed()
    {
        return Stats2[30];
    }

    /// <summary>
    /// Loads the sheet at "[damage]" + name and remaps child renderers by exact name, skipping
    /// renderer index 0. Unless includeEmpty is true, renderers with no current sprite are skipped.
    /// </summary>
    private void ApplyBuffSprites(string name, bool includeEmpty = false)
    {
        string path = "[damage]" + name;
        Sprite[] sprites = ResourceLoader.Instance.LoadAll<Sprite>(path);

        if (sprites == null)
        {
            return;
        }

        int index = 1;

        SpriteRenderer[] renderers = ChildRoot.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 1; i < renderers.Length; ++i)
        {
            if (!includeEmpty && renderers[i].sprite == null)
            {
                continue;
            }

            if (renderers[i].name.CompareTo("none") == 0)
            {
                index = 0;
            }
            else if (renderers[i].name.CompareTo("gem") == 0)
            {
                index = 0;
            }
            else if (renderers[i].name.CompareTo("#SHOPPANEL_DESC_EVENTEXPUP") == 0)
            {
                index = 3;
            }
            else if (renderers[i].name.CompareTo("multiplepoisonball") == 0)
            {
                index = 1;
            }
            else if (renderers[i].name.CompareTo("TBM_CreateMatch") == 0)
            {
                index = 2;
            }
            else if (renderers[i].name.CompareTo("#MAKINGPANEL_BELTMAKING_DESC") == 0)
            {
                index = 1;
            }
            else if (renderers[i].name.CompareTo("EVENT_OpenSkillUpPanel") == 0)
            {
                index = 8;
            }
            else if (renderers[i].name.CompareTo("\n") == 0)
            {
                index = -43;
            }
            else if (renderers[i].name.CompareTo("Maps/Prefabs/Firefly2") == 0)
            {
                index = 3;
            }
            else if (renderers[i].name.CompareTo("sumbitEvent") == 0)
            {
                index = 2;
            }
            else if (renderers[i].name.CompareTo("LoadSpanshots_Bridge") == 0)
            {
                index = 22;
            }
            else if (renderers[i].name.CompareTo("CoAfterStart") == 0)
            {
                index = 34;
            }
            else if (renderers[i].name.CompareTo("#MSG_CHAT_LINKED") == 0)
            {
                index = 24;
            }
            else
            {
                continue;
            }

            // An index past the end of the sheet clears the sprite instead of throwing.
            if (index < sprites.Length)
            {
                renderers[i].sprite = sprites[index];
            }
            else
            {
                renderers[i].sprite = null;
            }
        }
    }

    private void SpawnWeaponEffect(Projectile2 effect)
    {
        if (null != effect)
        {
            // Passes -1 when facing left and 1 otherwise as the effect direction, with AttackPoint
            // as the origin.
            Projectile2.Create(effect, this, AttackPoint, (FacingDirection.LEFT == Facing2) ? -1 : 1);
        }
    }

    /// <summary>
    /// Copies the four arguments into a Send_Msg_C_Hack message and sends it over
    /// GameContext.LoginNetwork.
    /// </summary>
    public void ReportHack(int type, int value, float param1, float param2)
    {
        Send_Msg_C_Hack message = new Send_Msg_C_Hack();
        message.type = type;
        message.value = value;
        message.param1 = param1;
        message.param2 = param2;

        GameContext.LoginNetwork.Send(message);
    }
}
