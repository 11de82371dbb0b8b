/*
 * Drives one skill projectile through named states. Each *_start method prepares shared fields
 * (start and end positions, velocity, timer, range, move speed) for its matching run step, and run
 * steps such as Default_run count time down and hand over to NextProjectile. OnDamagedTarget
 * handles a hit: it rolls the owner's stats to apply buffs, reports the hit to the owner and may
 * spawn follow-up projectiles looked up by name in GameDataTables. In raid mode, several start
 * methods send client-controlled instances straight to idle, while the net owner pushes its
 * position with SendUpdateInfo. OnDisable clears the hit list and unregisters the object from
 * ClientHandler.
 */
using UnityEngine;


public partial class SkillProjectile : TagPrefabDestroyer
{
    /// <summary>
    /// State and animation names. EsIdle is the state every finished or client-controlled
    /// projectile is sent to through ChangeState, and Axe and Swing are also passed to
    /// Animator.Play.
    /// </summary>
    public const string EsIdle = "eS_Idle";
    public const string Magma = "Magma";
    public const string IceBomb = "IceBomb";
    public const string IceExplosion = "IceExplosion";
    public const string PoisonBall = "PoisonBall";
    public const string PoisonExplosion = "PoisonExplosion";
    public const string Meteo = "Meteo";
    public const string MeteoExplosion = "MeteoExplosion";
    public const string MeteoMagma = "MeteoMagma";
    public const string CurveBeam = "CurveBeam";
    public const string Beam = "Beam";
    public const string SeismicWave = "SeismicWave";
    public const string SkullMissile = "SkullMissile";
    public const string Tornado = "Tornado";
    public const string BigRock = "BigRock";
    public const string MidRock = "MidRock";
    public const string SmallRock = "SmallRock";
    public const string Lightning = "Lightning";
    public const string LightningBolt = "LightningBolt";
    public const string Slash = "Slash";
    public const string Dash = "Dash";
    public const string Push = "Push";
    public const string Axe = "Axe";
    public const string TombStone = "TombStone";
    public const string BigMeteo = "BigMeteo";
    public const string BigMeteoExplosion = "BigMeteoExplosion";
    public const string BigMeteoMagma = "BigMeteoMagma";
    public const string Charge = "Charge";
    public const string EarthStrike  = "EarthStrike";
    public const string PullHit = "PullHit";
    public const string Invincible = "Invincible";
    public const string TripleStrike = "TripleStrike";
    public const string MultipleFireBall = "MultipleFireBall";
    public const string MultipleIceBall = "MultipleIceBall";
    public const string MultiplePoisonBall = "MultiplePoisonBall";
    public const string MultipleLightningBolt = "MultipleLightningBolt";
    public const string BigFireBall = "BigFireBall";
    public const string BigIceBall = "BigIceBall";
    public const string BigPoisonBall = "BigPoisonBall";
    public const string BigLightningBolt = "BigLightningBolt";
    public const string BigFireBallExplosion = "BigFireBallExplosion";
    public const string BigIceBallExplosion = "BigIceBallExplosion";
    public const string BigPoisonBallExplosion = "BigPoisonBallExplosion";
    public const string Surveillant = "Surveillant";
    public const string PostSurveillant = "PostSurveillant";
    public const string FrostNova = "FrostNova";
    public const string LongShot = "LongShot";
    public const string MultiShot = "MultiShot";
    public const string RainShot = "RainShot";
    public const string WheelShot = "WheelShot";
    public const string ExplosionShot = "ExplosionShot";
    public const string ExplosionShotExplosion = "ExplosionShotExplosion";
    public const string LightningSwing = "LightningSwing";
    public const string Swing = "Swing";
    public const string FireSwing = "FireSwing";
    public const string IceSwing = "IceSwing";
    public const string PoisonSwing = "PoisonSwing";
    public const string LightningSwing2 = "LightningSwing2";
    public const string VisionBall = "VisionBall";
    public const string FireBall = "FireBall";
    public const string IceBall = "IceBall";
    public const string PoisonBall2 = "PoisonBall2";
    public const string LightningBolt2 = "LightningBolt2";
    public const string TargetVisionBall = "TargetVisionBall";
    public const string ArcVisionBall = "ArcVisionBall";
    public const string TargetFireBall = "TargetFireBall";
    public const string ArcFireBall = "ArcFireBall";
    public const string TargetIceBall = "TargetIceBall";
    public const string ArcIceBall = "ArcIceBall";
    public const string TargetPoisonBall = "TargetPoisonBall";
    public const string ArcPoisonBall = "ArcPoisonBall";
    public const string TargetLightningBolt = "TargetLightningBolt";
    public const string ArcLightningBolt = "ArcLightningBolt";
    public const string Arrow = "Arrow";
    public const string FireArrow = "FireArrow";
    public const string IceArrow = "IceArrow";
    public const string PoisonArrow = "PoisonArrow";
    public const string LightningArrow = "LightningArrow";
    public const string TargetArrow = "TargetArrow";
    public const string ArcArrow = "ArcArrow";
    public const string TargetFireArrow = "TargetFireArrow";
    public const string ArcFireArrow = "ArcFireArrow";
    public const string TargetIceArrow = "TargetIceArrow";
    public const string ArcIceArrow = "ArcIceArrow";
    public const string TargetPoisonArrow = "TargetPoisonArrow";
    public const string ArcPoisonArrow = "ArcPoisonArrow";
    public const string TargetLightningArrow = "TargetLightningArrow";
    public const string ArcLightningArrow = "ArcLightningArrow";
    public const string TargetDagger = "TargetDagger";
    public const string ArcDagger = "ArcDagger";
    public const string TargetFireDagger = "TargetFireDagger";
    public const string ArcFireDagger = "ArcFireDagger";
    public const string TargetIceDagger = "TargetIceDagger";
    public const string ArcIceDagger = "ArcIceDagger";
    public const string TargetPoisonDagger = "TargetPoisonDagger";
    public const string ArcPoisonDagger = "ArcPoisonDagger";
    public const string TargetLightningDagger = "TargetLightningDagger";
    public const string ArcLightningDagger = "ArcLightningDagger";
    public const string ThunderBolt = "ThunderBolt";
    public const string FireBallByMap = "FireBallByMap";
    public const string RockByMap = "RockByMap";
    public const string SwordByMap = "SwordByMap";
    public const string RainShotByMap = "RainShotByMap";
    public const string ThunderBoltByMap = "ThunderBoltByMap";
    public const string BigMeteoByMap = "BigMeteoByMap";
    public const string DarkSpear = "DarkSpear";
    public const string DefaultExplosion = "DefaultExplosion";
    public const string PoisonGas = "PoisonGas";
    public const string RoundHammer = "RoundHammer";
    public const string FireFrame = "FireFrame";
    public const string Blood = "Blood";
    public const string PumpkinBomb = "PumpkinBomb";
    public const string DropShot = "DropShot";
    public const string SubTombStone = "SubTombStone";
    public const string ArcLuckyBag = "ArcLuckyBag";
    public const string DropOnTarget = "DropOnTarget";
    public const string DefaultDrop = "DefaultDrop";
    public const string DefaultRound = "DefaultRound";
    public const string NewSkullMissile = "NewSkullMissile";
    public const string GreatMeteo = "GreatMeteo";
    public const string GreatMeteoExplosion = "GreatMeteoExplosion";
    public const string GreatMeteoMagma = "GreatMeteoMagma";

    static bool isPoolReady;
    static Registry<string, SkillProjectile> ProjectileRegistry;

    /// <summary>
    /// Owner of the projectile. Its Stats2 values drive proc chances and follow-up damage, and
    /// OnDamagedTarget does nothing while it is null.
    /// </summary>
    PlayerCharacter target;
    SpriteRenderer spriteRenderer;
    public Collider2D HitCollider;

    /// <summary>
    /// Public per-shot values. FixedDamage is assigned from outside when another projectile spawns
    /// a Blood projectile.
    /// </summary>
    [HideInInspector] public float BaseDamage;
    [HideInInspector] public int AttackKind;
    [HideInInspector] public bool IsCritical;
    [HideInInspector] public float CritChance;
    [HideInInspector] public float critBonus;
    [HideInInspector] public float BonusDamage;
    [HideInInspector] public float Range;
    [HideInInspector] public int BuffId;
    [HideInInspector] public float buffValue;
    [HideInInspector] public float BuffDuration;
    [HideInInspector] public bool IsRepeating;
    [HideInInspector] public float ElapsedTime;
    [HideInInspector] public float Offset;

    float duration;
    float damageSpread;
    /// <summary>
    /// Multiplier applied to every buff proc threshold in OnDamagedTarget, so 0 turns those procs
    /// off whatever the owner's stats are.
    /// </summary>
    float chanceScale;
    PlayerCharacter.SkillSlot source;
    WeaponConfig skillData;
    /// <summary>
    /// When its FireSound equals "Blood", every hit spawns an extra Blood projectile whose fixed
    /// damage comes from the owner's BaseDamage.
    /// </summary>
    WeaponConfig bloodData;
    float triggerTimer;
    int spawnIndex;
    ResourceTimer controller;
    bool isStopped;
    int hitCount;
    int hitCount2;
    /// <summary>
    /// Gates all follow-up spawns (Blood, pumpkin, pierce explosion, DropShot, DarkSpear) in
    /// OnDamagedTarget.
    /// </summary>
    bool canSpawnEffects;
    bool hasExtraHit;
    bool hasDirectTarget;
    float cooldown;
    bool useAltColor;
    OwnerKind ownerType;
    Collider2D activeCollider;
    float timer;
    float elapsed;
    /// <summary>
    /// Meaning depends on the state: vertical height of the lightning line, a value set per hammer
    /// variant, or a per-rock value set from spawnIndex.
    /// </summary>
    float range;
    bool arrived;
    bool hasFired;
    PlayerCharacter homingTarget;
    float retargetTimer;
    float moveSpeed;
    bool hasTarget;
    float aimAngle;
    float cooldown2;
    LineRenderer lineRenderer;
    float delayTimer;
    float baseRadius;
    [HideInInspector] public float FixedDamage;
    bool hasSpawnedChild;
    bool isArmed;
    float fadeTimer;

    /// <summary>
    /// Counts timer down by the frame time and returns true only on the frame it reaches zero or
    /// below, after going idle and passing the delay on to NextProjectile. For example, with timer
    /// 0.1 and frames of 0.016 seconds, the seventh call returns true.
    /// </summary>
    public bool Default_run(float delay = 0.5f, bool showEffect = false)
    {
        timer -= Time.deltaTime;
        if (0f >= timer)
        {
            ChangeState(EsIdle);
            NextProjectile(delay);

            // The hit effect is shown after NextProjectile has been called, and only when the
            // caller asks for it.
            if (true == showEffect)
                ShowHitEffect();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rain shots move with the shared movement step, called with 0.5 and false.
    /// </summary>
    public void RainShot_run()
    {
        Default_move_run(0.5f, false);
    }

    public void LightningBolt_start()
    {
        Default_start(true, false);
    }

    /// <summary>
    /// Runs the map-triggered play and then stamps the network sync data, so these assignments are
    /// the values left after PlayByMap returns. Mode is 0 here, whereas HostPlay uses the owner's
    /// rank.
    /// </summary>
    public void HostPlayByMap(long hostHashCode, WeaponConfig origin)
    {
        PlayByMap(origin);

        NetSync.Sequence = hostHashCode;

        NetSync.Mode = 0L;
        NetSync.IsActive = true;
        NetSync.Duration = 1f;
    }

    /// <summary>
    /// Called when this projectile damages a victim. For a player owner it rolls buff procs,
    /// forwards the hit to the owner, lowers cooldowns and may spawn follow-up projectiles. For any
    /// other owner it only forwards the hit when FireMode is 3. The bloodData check at the end runs
    /// for both kinds of owner.
    /// </summary>
    public void OnDamagedTarget(PlayerCharacter victim, float damage, float thornsDamage, int effectType, bool isCritical)
    {
        if (null == target)
            return;

        if (true == IsOwnerPlayer())
        {
            // Buff procs need unlocked skill data and a projectile that carries no buff of its own
            // (BuffId 0).
            if (null != skillData && false == skillData.IsLocked && 0 == BuffId)
            {
                float roll = 0f;
                if (0f < target.Stats2[52])
                {
                    roll = UnityEngine.Random.Range(0f, 1f);
                    // Each stat rolls on its own, so one hit can apply several buffs. For example,
                    // a stat of 0.2 with chanceScale 0.5 gives a threshold of 0.1, so a roll of
                    // 0.08 applies buff 6 with arguments 0 and 2.
                    if (roll < target.Stats2[52] * chanceScale)
                        AddBuffToTarget(victim, 6, 0f, 2f);
                }

                if (0f < target.Stats2[53])
                {
                    roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < target.Stats2[53] * chanceScale)
                        AddBuffToTarget(victim, 12, 0f, 2f);
                }

                if (0f < target.Stats2[54])
                {
                    roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < target.Stats2[54] * chanceScale)
                        AddBuffToTarget(victim, 11, 0f, 2f);
                }

                if (0f < target.Stats2[56])
                {
                    roll = UnityEngine.Random.Range(0f, 1f);
                    // This proc and the two after it pass a value of 10% of this projectile's
                    // BaseDamage, with 3 as the last argument. For example, BaseDamage 500 passes
                    // 50.
                    if (roll < target.Stats2[56] * chanceScale)
                        AddBuffToTarget(victim, 5, BaseDamage * 0.1f, 3f);
                }

                if (0f < target.Stats2[92])
                {
                    roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < target.Stats2[92] * chanceScale)
                        AddBuffToTarget(victim, 4, BaseDamage * 0.1f, 3f);
                }

                if (0f < target.Stats2[94])
                {
                    roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < target.Stats2[94] * chanceScale)
                        AddBuffToTarget(victim, 1, BaseDamage * 0.1f, 3f);
                }
            }

            // FireMode 3 uses the overload that also receives this projectile's direction. Every
            // other mode uses the overload without a direction.
            if (null != skillData && 3 == skillData.FireMode)
            {
                target.OnHitTarget(victim, direction, damage, thornsDamage, effectType);
            }
            else
            {
                target.OnHitTarget(victim, damage, thornsDamage, effectType);
            }

            // The owner's skill cooldowns are lowered on every hit that reaches this point,
            // whatever the FireMode.
            target.DecreaseSkillCoolTime(effectType, isCritical);

            if (true == canSpawnEffects)
            {
                float chance = UnityEngine.Random.Range(0f, 1f);
                // Each follow-up below draws a fresh roll against a different owner stat, so any
                // number of them can fire on one hit. Each one instantiates "Projectiles/Prefabs/"
                // plus the config's FireSound under the main canvas, places it at the victim, and
                // does nothing if the name is missing from the table.
                if (chance < target.Stats2[74])
                {
                    WeaponConfig proj = null;
                    if (GameDataTables.Instance.SkillParamsByName.TryGetValue("Blood", out proj))
                    {
                        GameObject obj = null;
                        obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + proj.FireSound, GameContext.MainCanvasObject);
                        obj.transform.localPosition = victim.GetTargetPos();
                        obj.GetComponent<SkillProjectile>().Play(target, proj, true);

                        // The Blood damage is 5% of the owner's BaseDamage, capped at 80% of
                        // Stats2[0]. For example, Stats2[0] 1000 gives a cap of 800: BaseDamage
                        // 4000 yields 200, while BaseDamage 20000 would yield 1000 and is cut to
                        // 800.
                        float maxDamage = target.Stats2[0] * 0.8f;
                        float damageRate = target.BaseDamage * 0.05f;
                        if (damageRate < maxDamage)
                            obj.GetComponent<SkillProjectile>().FixedDamage = damageRate;
                        else
                            obj.GetComponent<SkillProjectile>().FixedDamage = maxDamage;

                        EffectManager.Instance.Show("Effect_BloodHit", victim.GetTargetPos());
                        SoundManager.Instance.PlaySND("Blood", 0f);
                    }
                }

                // The roll is drawn even when the condition below fails early.
                chance = UnityEngine.Random.Range(0f, 1f);
                // Pumpkin explosions are excluded by model name, so a pumpkin projectile cannot
                // chain into another pumpkin. Projectiles with a source are also excluded.
                if (null != skillData &&
                    false == HasSource &&
                    skillData.ModelName.CompareTo("PumpkinExplosion") != 0 &&
                    skillData.ModelName.CompareTo("PumpkinRedExplosion") != 0 &&
                    chance < target.Stats2[76])
                {
                    WeaponConfig proj = null;
                    string str = "PumpkinBomb";
                    // Any positive Stats2[186] switches the lookup to the red pumpkin config.
                    if (0f < target.Stats2[186])
                        str = "PumpkinRedBomb";

                    if (GameDataTables.Instance.SkillParamsByName.TryGetValue(str, out proj))
                    {
                        GameObject obj = null;
                        obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + proj.FireSound, GameContext.MainCanvasObject);
                        obj.transform.localPosition = victim.GetTargetPos();
                        obj.GetComponent<SkillProjectile>().Play(target, proj, false);
                    }
                }

                chance = UnityEngine.Random.Range(0f, 1f);
                // The remaining follow-ups also require HasSource to be false.
                if (false == HasSource && chance < target.Stats2[83])
                {
                    WeaponConfig proj = null;
                    if (GameDataTables.Instance.SkillParamsByName.TryGetValue("PierceExplosion", out proj))
                    {
                        GameObject obj = null;
                        obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + proj.FireSound, GameContext.MainCanvasObject);
                        obj.transform.localPosition = victim.GetTargetPos();
                        obj.GetComponent<SkillProjectile>().Play(target, proj, false);
                    }
                }

                chance = UnityEngine.Random.Range(0f, 1f);
                if (false == HasSource && chance < target.Stats2[131])
                {
                    WeaponConfig proj = null;
                    if (GameDataTables.Instance.SkillParamsByName.TryGetValue("DropShot", out proj))
                    {
                        GameObject obj = null;
                        obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + proj.FireSound, GameContext.MainCanvasObject);
                        obj.transform.localPosition = victim.GetTargetPos();
                        obj.GetComponent<SkillProjectile>().Play(target, proj, false);
                    }
                }

                chance = UnityEngine.Random.Range(0f, 1f);
                if (false == HasSource && chance < target.Stats2[55])
                {
                    WeaponConfig proj = null;
                    if (GameDataTables.Instance.SkillParamsByName.TryGetValue("DarkSpear", out proj))
                    {
                        GameObject obj = null;
                        obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + proj.FireSound, GameContext.MainCanvasObject);
                        // DarkSpear is placed at the victim's transform position rather than
                        // GetTargetPos. It takes over this projectile's direction before Play, so
                        // it starts with that heading.
                        obj.transform.localPosition = victim.transform.localPosition;
                        obj.GetComponent<SkillProjectile>().direction = direction;
                        obj.GetComponent<SkillProjectile>().Play(target, proj, false);
                    }
                }
            }
        }
        else if (null != skillData && 3 == skillData.FireMode)
        {
            target.OnHitTarget(victim, direction, damage, thornsDamage, effectType);
        }

        if (null != bloodData && bloodData.FireSound.CompareTo("Blood") == 0)
        {
            GameObject swordbloodobj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + bloodData.FireSound, GameContext.MainCanvasObject);
            swordbloodobj.transform.localPosition = victim.GetTargetPos();
            swordbloodobj.GetComponent<SkillProjectile>().Play(target, bloodData, true);

            // Unlike the proc-based Blood above, this damage is 7% of the owner's BaseDamage with
            // no cap. For example, BaseDamage 20000 gives 1400.
            float damageRate = target.BaseDamage * 0.07f;
            swordbloodobj.GetComponent<SkillProjectile>().FixedDamage = damageRate;
        }
    }

    /// <summary>
    /// Saves the box collider's full size and shrinks the collider to a tenth of it (4 by 2 becomes
    /// 0.4 by 0.2). The shrink happens before the raid client check, so client-controlled copies
    /// are shrunk as well before going idle.
    /// </summary>
    public void FrostNova_start()
    {
        Init();

        baseColliderSize = GetComponent<BoxCollider2D>().size;
        GetComponent<BoxCollider2D>().size = baseColliderSize * 0.1f;
        timer = 0f;
        
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }
    }

    /// <summary>
    /// Clears the recorded hits so the next activation starts with none, then goes idle. The tag
    /// decides which ClientHandler list the object is removed from.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        hitTargets.Clear();

        ChangeState(EsIdle);

        if (CompareTag("Obstacle"))
        {
            GameContext.ClientHandler.RemoveObstacles(this);
        }
        else
        {
            GameContext.ClientHandler.RemoveProjectile(this);
        }
    }

    /// <summary>
    /// Rebuilds the lightning line every frame from endPosition upward, so its shape changes each
    /// frame. The points evenly split range in height: with segmentCount 3 and range 5 there are 5
    /// points at heights 0, 1.25, 2.5, 3.75 and 5.
    /// </summary>
    public void FSM_eS_LightningSwing_run()
    {
        Vector3[] points = new Vector3[segmentCount + 2];
        points[0] = endPosition;
        for (int i = 1; i < points.Length; i++)
        {
            // The integer overload of Random.Range gives -4 to 3, so the sideways jitter is -0.4
            // to 0.3.
            float x = endPosition.x + UnityEngine.Random.Range(-4, 4) * 0.1f;
            float height = (float)i / (float)(segmentCount + 1) * range;
            points[i] = new Vector3(x, endPosition.y + height, 1f);
        }

        lineRenderer.SetVertexCount(points.Length);
        for (int i = 0; i < points.Length; i++)
        {
            lineRenderer.SetPosition(i, points[i]);
        }

        timer += Time.deltaTime;
        // A duration of 0 means this step never ends the swing on its own.
        if (0f != duration && duration <= timer)
        {
            ChangeState(EsIdle);
            NextProjectile(0f);
        }
    }

    public void FireBallByMap_start()
    {
        Init();

        // The fireball aims at ground level (y 0) within 2 units sideways of where it spawned, and
        // moves toward that point at RateScale per unit of velocity.
        endPosition = new Vector3(transform.localPosition.x + UnityEngine.Random.Range(-2f, 2f), 0.0f, 0.0f);
        velocity = endPosition - transform.localPosition;
        velocity.Normalize();
        velocity *= skillData.RateScale;

        // Rotates the sprite to face the travel direction, converting Atan2 radians to degrees.
        // For example, moving from (1,5) to (2,0) gives about -78.7 degrees.
        spriteRenderer.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(endPosition.y - transform.localPosition.y, endPosition.x - transform.localPosition.x) * 180f / Mathf.PI);
        
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }
    }

    /// <summary>
    /// Records a living character at most once. Null or dead characters are ignored, and duplicates
    /// are found by a linear scan of hitTargets.
    /// </summary>
    void AddObj(PlayerCharacter character)
    {
        if (null == character || true == character.IsDead)
            return;

        for (int i = 0; i < hitTargets.Count; ++i)
        {
            if (character == hitTargets[i])
                return;
        }

        hitTargets.Add(character);
    }

    public void RoundHammer_start()
    {
        Init();

        SetDirection();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            // Raid client copies still play the Axe animation before going idle, so they show the
            // same motion without moving.
            GetComponent<Animator>().Play(Axe);
            ChangeState(EsIdle);
            return;
        }

        // Pushes the hammer ahead by half of the velocity that SetDirection left behind.
        transform.localPosition += velocity * 0.5f;

        moveSpeed = skillData.RateScale;
        timer = 0f;
        GetComponent<Animator>().Play(Axe);

        fadeTimer = 0.2f;

        // The "RoundHammerEx" model gets range 2, isArmed and a speed 9% higher (RateScale 10
        // becomes 10.9). Any other model uses range 0.15.
        if (skillData.ModelName.CompareTo("RoundHammerEx") == 0)
        {
            range = 2f;
            isArmed = true;
            moveSpeed *= 1.09f;
        }
        else
        {
            range = 0.15f;
            isArmed = false;
        }

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void RainShot_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }

        // Even spawn indexes start 0.5 to 2 units to the right and odd ones to the left, always 5
        // units above the caster.
        if (0 == (spawnIndex % 2))
        {
            startPosition = transform.localPosition + new Vector3(UnityEngine.Random.Range(0.5f, 2f), 5f, 0f);
        }
        else
        {
            startPosition = transform.localPosition + new Vector3(UnityEngine.Random.Range(0.5f, 2f) * -1f, 5f, 0f);
        }

        // A bow-wielding player re-centres the shot over an enemy on the side it faces. The first
        // boss in list order wins and ends the scan. Until then, the nearest enemy within 15 units
        // (squared distance 225) is used, and a boss found later overwrites that choice. Enemies
        // exactly level in x pass both facing checks.
        if (IsOwnerPlayer() && null != target && PlayerCharacter.WeaponKind2.Bow == target.WeaponKind)
        {
            float compareDis = 225f;

            for (int i = 0; i < GameContext.ClientHandler.EnemyList.Count; i++)
            {
                toTarget = GameContext.ClientHandler.EnemyList[i].transform.localPosition - transform.localPosition;

                if (((int)target.Facing2 < 0) && (toTarget.x > 0f))
                {
                    continue;
                }
                if (((int)target.Facing2 > 0) && (toTarget.x < 0f))
                {
                    continue;
                }
                
                if (PlayerCharacter.CharacterRole.Boss == GameContext.ClientHandler.EnemyList[i].Role)
                {
                    startPosition = GameContext.ClientHandler.EnemyList[i].GetTargetPos() + new Vector3(UnityEngine.Random.Range(-2f, 2f), 5f, 0f);
                    break;
                }
                
                if (toTarget.sqrMagnitude < compareDis)
                {
                    compareDis = toTarget.sqrMagnitude;
                    startPosition = GameContext.ClientHandler.EnemyList[i].GetTargetPos() + new Vector3(UnityEngine.Random.Range(-2f, 2f), 5f, 0f);
                }
            }
        }

        // The shot falls 5 units straight down with up to 0.3 units of sideways drift, and the
        // sprite is turned -90 degrees to point downward.
        endPosition = startPosition + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), -5f, 0f);
        velocity = endPosition - startPosition;
        velocity.Normalize();
        velocity *= skillData.RateScale;

        spriteRenderer.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        transform.localPosition = startPosition;

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    /// <summary>
    /// Plays the skill normally and then tags the sync data with the host's hash and the owner's
    /// rank as Mode.
    /// </summary>
    public void HostPlay(long hostHashCode, PlayerCharacter owner, PlayerCharacter.SkillSlot slot, WeaponConfig projData, int targetState, bool isUsePartyValue = true)
    {
        Play(owner, slot, projData, targetState, isUsePartyValue);

        NetSync.Sequence = hostHashCode;

        NetSync.Mode = owner.Stats.Rank;
        NetSync.IsActive = true;
        NetSync.Duration = 1f;
    }

    public void FSM_eS_Swing_start()
    {
        Init();

        // The timer is kept 0.6 longer than the projectile's own duration.
        controller.Duration = duration + 0.6f;

        currentColor = baseColor;
        spriteRenderer.color = currentColor;

        velocity = direction * skillData.RateScale;
        SetDirection(velocity);

        if (null != GetComponent<Animator>())
        {
            GetComponent<Animator>().Play(Swing);
        }

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }
    }

    /// <summary>
    /// Sets up a thrown rock. range is 4 minus spawnIndex, so index 0 gives 4 and index 2 gives 2.
    /// The default target is 6 units along direction from a point 1 unit above the spawn point.
    /// </summary>
    public void FSM_eS_BigRock_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }

        range = 4f - spawnIndex;
        startPosition = transform.localPosition + new Vector3(0f, 1.0f, 0f);
        endPosition = startPosition + direction * 6f;

        // Offsets are measured from the owner but added to the rock's start point. A boss ahead is
        // aimed at directly, or capped at 10 units along direction if it is farther than 10.
        // Otherwise the nearest enemy ahead within 10 units is used.
        if (IsOwnerPlayer())
        {
            float compareDis = 100f;
            bool isHit = false;

            for (int i = 0; i < GameContext.ClientHandler.EnemyList.Count; ++i)
            {
                toTarget = GameContext.ClientHandler.EnemyList[i].transform.localPosition - target.transform.localPosition;
                if (direction.x < 0f && toTarget.x > 0f) continue;
                if (direction.x > 0f && toTarget.x < 0f) continue;

                if (PlayerCharacter.CharacterRole.Boss == GameContext.ClientHandler.EnemyList[i].Role)
                {
                    if (toTarget.sqrMagnitude > 100f)
                    {
                        endPosition = startPosition + direction * 10f;
                    }
                    else
                    {
                        endPosition = startPosition + toTarget;
                    }
                    isHit = true;
                    break;
                }
                
                if (toTarget.sqrMagnitude < compareDis)
                {
                    isHit = true;
                    compareDis = toTarget.sqrMagnitude;
                    endPosition = startPosition + toTarget;
                }
            }

            // If no enemy lies ahead, the nearest enemy within 10 units in any direction is used
            // instead.
            if (isHit == false)
            {
                for (int i = 0; i < GameContext.ClientHandler.EnemyList.Count; ++i)
                {
                    toTarget = GameContext.ClientHandler.EnemyList[i].transform.localPosition - target.transform.localPosition;
                    if (toTarget.sqrMagnitude < compareDis)
                    {
                        compareDis = toTarget.sqrMagnitude;
                        endPosition = startPosition + toTarget;
                    }
                }
            }
        }
        else
        {
            // Non-player owners aim at items on the side they face. There is no distance
            // comparison here, so the last matching item in the list decides the target.
            for (int i = 0; i < GameContext.ClientHandler.ItemList.Count; ++i)
            {
                toTarget = GameContext.ClientHandler.ItemList[i].transform.localPosition - target.transform.localPosition;

                if (direction.x < 0f && toTarget.x < 0f || 
                    0f < direction.x && 0f < toTarget.x)
                {
                    if (toTarget.sqrMagnitude > 100f)
                    {
                        endPosition = startPosition + direction * 10f;
                    }
                    else
                    {
                        endPosition = startPosition + toTarget;
                    }
                }
            }
        }

        // The rock is lifted 1 unit so it starts at startPosition, and it begins with zero
        // velocity.
        transform.localPosition += new Vector3(0f, 1f, 0f);

        velocity = Vector3.zero;
        timer = 0f;

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void FSM_eS_MidRock_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }

        range = 3f;
        startPosition = transform.localPosition;
        // Spawn index 0 sends the rock 3 units left, and any other index sends it 3 units right.
        if (0 == spawnIndex)
        {
            endPosition = startPosition + new Vector3(-3f, 0f, 0f);
        }
        else
        {
            endPosition = startPosition + new Vector3(3f, 0f, 0f);
        }

        transform.localPosition += new Vector3(0f, 1f, 0f);

        velocity = Vector3.zero;
        timer = 0f;

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void ArcArrow_start()
    {
        Init();

        range = 1.0f;
        startPosition = transform.localPosition;
        // The arc ends 10 units along direction from the spawn point. Setup finishes before the
        // raid client check, so client copies keep these values while idle.
        endPosition = transform.localPosition + (direction * 10.0f);

        velocity = Vector3.zero;
        timer = 0f;
        elapsed = 0f;

        moveSpeed = skillData.RateScale;

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState(EsIdle);
            return;
        }
    }

    /// <summary>
    /// Returns Stats2[6] plus a bonus that depends on the effect type. Type 3 adds a random amount
    /// from 0.01 up to Stats2[175] when that stat is positive: for example, 1.2 and 0.3 give 1.21
    /// to 1.5. Type 4 adds Stats2[204]. Any other type returns Stats2[6] alone.
    /// </summary>
    public float GetSkillDamageRate(PlayerCharacter character, int effectType)
    {
        float ret = 0f;
        if (3 == effectType)
        {
            if (0f < character.Stats2[175])
                ret = UnityEngine.Random.Range(0.01f, character.Stats2[175]);
        }
        else if (4 == effectType)
        {
            return character.Stats2[6] + character.Stats2[204] + ret;
        }

        return character.Stats2[6] + ret;
    }
}
