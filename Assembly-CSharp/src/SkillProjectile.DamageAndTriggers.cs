public partial class SkillProjectile : TagPrefabDestroyer
{
    /// <summary>
    /// Trigger handler for everything this projectile touches. In raid mode, client-controlled
    /// copies ignore all triggers. Otherwise the collider's tag picks one branch: Ground/Obstacle,
    /// then Wall, then Player/Puppet.
    /// </summary>
    private void OnTriggerEnter2D(UnityEngine.Collider2D other)
    {
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            return;
        }
        // When the character in target is a player and the other collider is an obstacle
        // projectile that a player owns, the contact is ignored. This keeps player-made obstacles
        // from stopping this player's shots.
        if (null != target && target.IsPlayer && other.CompareTag("Obstacle") && null != other.gameObject.GetComponent<SkillProjectile>() && other.gameObject.GetComponent<SkillProjectile>().IsOwnerPlayer())
        {
            return;
        }
        if (other.CompareTag("Ground") || other.CompareTag("Obstacle"))
        {
            // The four magma models only switch to idle on contact here. They do not spawn a
            // follow-up or show a hit effect at this point.
            if (IsName("MeteoMagma") || IsName("BigMeteoMagma") || IsName("PoisonMagma") || IsName("GreatMeteoMagma"))
            {
                ChangeState("eS_Idle");
            }
            else if (skillData.IsAutomatic || skillData.MagazineSize == 1)
            {
                // Automatic or single-magazine skills end on contact. NextProjectile spawns any
                // follow-up and hides this projectile for 0.5 s before it is destroyed; then the
                // projectile goes idle and shows its hit effect.
                NextProjectile(0.5f);
                ChangeState("eS_Idle");
                ShowHitEffect();
            }
            else if (IsName("TombStone"))
            {
                // TombStone freezes its rigidbody in place instead of ending.
                base.GetComponent<UnityEngine.Rigidbody2D>().constraints = UnityEngine.RigidbodyConstraints2D.FreezeAll;
            }
            else if (IsName("PumpkinBomb"))
            {
                // PumpkinBomb only sets isStopped, which makes Default_move_run stop applying
                // velocity while its timer keeps counting down.
                isStopped = true;
            }
            // The camera shake runs on every ground or obstacle contact of a two-handed skill,
            // whichever branch above was taken.
            if (skillData.IsTwoHanded)
            {
                EffectManager.Instance.ShakeCamera(0.2f);
            }
        }
        else if (other.CompareTag("Wall"))
        {
            // Walls use the same rules as ground, except that the TombStone and PumpkinBomb cases
            // are not handled here.
            if (IsName("MeteoMagma") || IsName("BigMeteoMagma") || IsName("PoisonMagma") || IsName("GreatMeteoMagma"))
            {
                ChangeState("eS_Idle");
            }
            else if (skillData.IsAutomatic || skillData.MagazineSize == 1)
            {
                NextProjectile(0.5f);
                ChangeState("eS_Idle");
                ShowHitEffect();
            }
            if (skillData.IsTwoHanded)
            {
                EffectManager.Instance.ShakeCamera(0.2f);
            }
        }
        else if (other.CompareTag("Player") || other.CompareTag("Puppet"))
        {
            // A character sharing the owner's tag is skipped, so a projectile does not register
            // its own side.
            if (null != target && other.CompareTag(target.tag))
            {
                return;
            }
            // Map-owned projectiles pass through puppets.
            if (ownerType == OwnerKind.Map && other.CompareTag("Puppet"))
            {
                return;
            }
            // Only FireMode 2 with nonzero ReserveAmmo records the character through AddObj. Other
            // modes record nothing on character contact.
            if (skillData.FireMode == 2 && skillData.ReserveAmmo != 0)
            {
                AddObj(other.gameObject.GetComponent<PlayerCharacter>());
            }
        }
    }

    /// <summary>
    /// Chooses the landing point for a poison ball and stores it in endPosition. On a raid client
    /// the copy only plays its animation and idles. range is drawn from 3 to 5, and startPosition
    /// is the current local position.
    /// </summary>
    public void FSM_eS_PoisonBall_start()
    {
        Init();
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            base.GetComponent<UnityEngine.Animator>().Play(skillData.FireSound);
            ChangeState("eS_Idle");
            return;
        }
        range = UnityEngine.Random.Range(3f, 5f);
        startPosition = base.transform.localPosition;
        int index = 0;
        PlayerCharacter victim = null;
        if (IsOwnerPlayer())
        {
            // Player-owned balls with spawnIndex 0 to 3 aim at the first Boss found in EnemyList.
            if (spawnIndex < 4)
            {
                for (int i = 0; i < GameContext.ClientHandler.EnemyList.Count; i++)
                {
                    if (GameContext.ClientHandler.EnemyList[i].Role == PlayerCharacter.CharacterRole.Boss)
                    {
                        victim = GameContext.ClientHandler.EnemyList[i];
                        endPosition = victim.transform.localPosition;
                        velocity = victim.transform.localPosition - startPosition;
                        // The landing point overshoots by 30% of the offset, plus up to ±1 of x
                        // jitter. Example: start (0,0) and boss at (10,2) give velocity (10,2), so
                        // endPosition is (10,2) + (3,0.6) + jitter, about (13±1, 2.6).
                        endPosition += new UnityEngine.Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, 0f) + velocity * 0.3f;
                        break;
                    }
                }
            }
            if (null == victim)
            {
                // Without a boss, spawnIndex picks an enemy directly. Next it falls back to a
                // random enemy with wider ±5 jitter. With no enemies at all, it lands at a random
                // x near the start, 0.5 below it.
                if (spawnIndex < GameContext.ClientHandler.EnemyList.Count)
                {
                    victim = GameContext.ClientHandler.EnemyList[spawnIndex];
                    velocity = victim.transform.localPosition - startPosition;
                    endPosition = victim.transform.localPosition + velocity * 0.3f;
                }
                else if (0 < GameContext.ClientHandler.EnemyList.Count)
                {
                    index = UnityEngine.Random.Range(0, GameContext.ClientHandler.EnemyList.Count);
                    victim = GameContext.ClientHandler.EnemyList[index];
                    endPosition = victim.transform.localPosition;
                    velocity = victim.transform.localPosition - startPosition;
                    endPosition += new UnityEngine.Vector3(UnityEngine.Random.Range(-5f, 5f), 0f, 0f) + velocity * 0.3f;
                }
                else
                {
                    endPosition = startPosition + new UnityEngine.Vector3(UnityEngine.Random.Range(-5f, 5f), -0.5f, 0f);
                }
            }
        }
        else if (spawnIndex < GameContext.ClientHandler.ItemList.Count)
        {
            // Non-player owners use ItemList the same way. With no items, the fallback point stays
            // at start height, with no 0.5 drop.
            victim = GameContext.ClientHandler.ItemList[spawnIndex];
            velocity = victim.transform.localPosition - startPosition;
            endPosition = victim.transform.localPosition + velocity * 0.3f;
        }
        else if (0 < GameContext.ClientHandler.ItemList.Count)
        {
            index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
            victim = GameContext.ClientHandler.ItemList[index];
            endPosition = victim.transform.localPosition;
            velocity = victim.transform.localPosition - startPosition;
            endPosition += new UnityEngine.Vector3(UnityEngine.Random.Range(-5f, 5f), 0f, 0f) + velocity * 0.3f;
        }
        else
        {
            endPosition = startPosition + new UnityEngine.Vector3(UnityEngine.Random.Range(-5f, 5f), 0f, 0f);
        }
        // A non-empty MuzzleEffect names the animator state to play; otherwise the state named by
        // FireSound is used.
        if (skillData.MuzzleEffect.CompareTo(string.Empty) != 0)
        {
            base.GetComponent<UnityEngine.Animator>().Play(skillData.MuzzleEffect);
        }
        else
        {
            base.GetComponent<UnityEngine.Animator>().Play(skillData.FireSound);
        }
        // timer is reset to zero here. The run methods in this file count it down and end the
        // projectile when it reaches zero or below.
        timer = 0f;
    }

    /// <summary>
    /// Re-enables the collider and sprite that a delayed NextProjectile turned off, so a reused
    /// instance can hit and be seen again. The instance then registers with the client handler as
    /// an obstacle or a projectile, depending on its own tag.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        triggerTimer = 0f;
        HitCollider.enabled = true;
        if (null != spriteRenderer)
        {
            spriteRenderer.enabled = true;
        }
        if (base.CompareTag("Obstacle"))
        {
            GameContext.ClientHandler.AddObstacles(this);
        }
        else
        {
            GameContext.ClientHandler.AddProjectile(this);
        }
    }

    /// <summary>
    /// True only on the host and only once the net state is ready. The raid-mode host paths use it
    /// to decide who sends position updates.
    /// </summary>
    public bool IsNetOwner
    {
        get
        {
            return GameContext.ClientHandler.IsHost && IsNetReady;
        }
    }

    /// <summary>
    /// Counts the timer down and ends the dash when the owner is gone or time runs out. While the
    /// owner exists, the projectile is pinned each frame to the owner's position plus the
    /// endPosition offset, including on the frame it ends.
    /// </summary>
    public void FSM_eS_Dash_run()
    {
        timer -= UnityEngine.Time.deltaTime;
        if (null == target || timer <= 0f)
        {
            NextProjectile(0.5f);
            ChangeState("eS_Idle");
        }
        if (null != target)
        {
            base.transform.localPosition = target.transform.localPosition + endPosition;
        }
    }

    /// <summary>
    /// Clears the net sync and local state before _Play sets the projectile up for this owner and
    /// data. spawnEffects is stored first so setup can read it.
    /// </summary>
    public void Play(PlayerCharacter owner, WeaponConfig data, bool spawnEffects = true)
    {
        NetSync.Reset();
        Reset();
        canSpawnEffects = spawnEffects;
        _Play(owner, null, data);
    }

    /// <summary>
    /// In raid mode a net-ready projectile hands off to NetNextProjectile and skips the local
    /// spawning and destruction. Otherwise a non-empty ReloadSound is used as a key into
    /// SkillParamsByName, and the WeaponConfig found there is spawned as a follow-up at this
    /// position.
    /// </summary>
    public void NextProjectile(float destroyDelay = 0.5f)
    {
        if (GameContext.ClientHandler.IsRaidMode() && IsNetReady)
        {
            NetNextProjectile(destroyDelay);
            return;
        }
        if (skillData.ReloadSound.CompareTo(string.Empty) != 0)
        {
            WeaponConfig next = null;
            if (GameDataTables.Instance.SkillParamsByName.TryGetValue(skillData.ReloadSound, out next))
            {
                UnityEngine.GameObject spawned = null;
                // Follow-ups whose ModelName is MidRock or SmallRock spawn twice; all others spawn
                // once. The loop index is passed along to Play.
                for (int count = next.ModelName == "MidRock" || next.ModelName == "SmallRock" ? 2 : 1, i = 0; i < count; i++)
                {
                    // The prefab path is built from the follow-up's FireSound. Map-owned
                    // projectiles start their follow-ups through PlayByMap; all others pass on
                    // target and source.
                    spawned = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + next.FireSound, GameContext.MainCanvasObject);
                    spawned.transform.localPosition = base.transform.localPosition;
                    if (ownerType == OwnerKind.Map)
                    {
                        spawned.GetComponent<SkillProjectile>().PlayByMap(next);
                    }
                    else
                    {
                        spawned.GetComponent<SkillProjectile>().Play(target, source, next, i, false);
                    }
                }
            }
        }
        // A delay of 0 destroys the projectile at once. Any other delay hides the collider and
        // sprite and stops the particles, so the projectile stops hitting and vanishes while
        // effects fade out, and it is destroyed after the delay.
        if (destroyDelay == 0f)
        {
            controller.ForceDestroy();
        }
        else
        {
            HitCollider.enabled = false;
            if (null != spriteRenderer)
            {
                spriteRenderer.enabled = false;
            }
            UnityEngine.ParticleSystem[] particles = base.GetComponentsInChildren<UnityEngine.ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
            {
                // Particle systems whose name contains "always" keep running during the delay.
                if (particles[i].name.Contains("always"))
                {
                    continue;
                }
                particles[i].Stop();
            }
            controller.ForceDestroyDelay(destroyDelay);
        }
    }

    /// <summary>
    /// Velocity comes from direction scaled by RateScale. The raid client check comes after this
    /// setup, so client copies still get their direction and animation before going idle.
    /// </summary>
    public void Default_start(bool setDirection = false, bool playAnimation = false)
    {
        Init();
        velocity = direction * skillData.RateScale;
        if (setDirection)
        {
            SetDirection(velocity);
        }
        if (playAnimation)
        {
            base.GetComponent<UnityEngine.Animator>().Play(skillData.FireSound);
        }
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }
    }

    /// <summary>
    /// Bonus terms apply only when an owner exists and it is a player. Each one adds BaseDamage
    /// times a stat, so the bonuses stack additively. Example: BaseDamage 100, Stats2[95]=0.2 with
    /// buff 1 on the victim, and Stats2[118]=0.1 with a debuff on the victim, give 100+20+10=130.
    /// isCritical is only ever set to true, so callers must start it false.
    /// </summary>
    public float CalculateDamage(PlayerCharacter victim, ref bool isCritical)
    {
        float roll = 0f;
        float critChance = CritChance;
        float damage = BaseDamage;
        float bonus = critBonus;
        float critMultiplier = 1f;
        if (null != target && IsOwnerPlayer())
        {
            if (0f < target.Stats2[95] && victim.IsBuff(1))
            {
                damage += BaseDamage * target.Stats2[95];
            }
            if (0f < target.Stats2[103] && victim.IsBuff(3))
            {
                damage += BaseDamage * target.Stats2[103];
            }
            if (0f < target.Stats2[110] && victim.IsBuff(4))
            {
                damage += BaseDamage * target.Stats2[110];
            }
            if (0f < target.Stats2[111] && victim.IsBuff(5))
            {
                damage += BaseDamage * target.Stats2[111];
            }
            if (0f < target.Stats2[113] && source != null && victim.IsBuff(6))
            {
                damage += BaseDamage * (target.Stats2[113] * target.Stats2[6]);
            }
            if (0f < target.Stats2[112] && victim.IsBuff(12))
            {
                damage += BaseDamage * target.Stats2[112];
            }
            if (0f < target.Stats2[116] && 0.5f <= victim.CurrentHp / victim.BaseDamage)
            {
                damage += BaseDamage * target.Stats2[116];
            }
            if (0f < target.Stats2[118] && victim.HasDebuff())
            {
                damage += BaseDamage * target.Stats2[118];
            }
            if (HasSource && AttackKind == 3 && 0f < target.Stats2[169] && victim.IsBuff(3))
            {
                damage += BaseDamage * target.Stats2[169];
            }
            // These two terms change the crit multiplier and crit chance, not the base damage.
            if (0f < target.Stats2[96] && victim.IsBuff(11))
            {
                critMultiplier += target.Stats2[96];
            }
            if (0f < target.Stats2[119] && victim.HasDebuff())
            {
                critChance += target.Stats2[119];
            }
            // Each extra roll can only add to critMultiplier: a roll below Stats2[91] adds 1.5,
            // and for AttackKind 0 a second roll below Stats2[136] adds 2. They matter only if the
            // final crit roll succeeds.
            roll = UnityEngine.Random.Range(0f, 1f);
            if (roll < target.Stats2[91])
            {
                critMultiplier += 1.5f;
            }
            if (AttackKind == 0)
            {
                roll = UnityEngine.Random.Range(0f, 1f);
                if (roll < target.Stats2[136])
                {
                    critMultiplier += 2f;
                }
            }
        }
        roll = UnityEngine.Random.Range(0f, 1f);
        if (roll < critChance)
        {
            isCritical = true;
            if (null != target)
            {
                target.CritStacks = 0f;
            }
            // Example: critBonus 0.5 and critMultiplier 1+1.5=2.5 give a factor of 1+0.5×2.5=2.25,
            // so 130 becomes 292.5 before CalculateRandomDamage. A crit also resets the owner's
            // CritStacks to 0.
            damage *= 1f + bonus * critMultiplier;
        }
        return CalculateRandomDamage(damage);
    }

    /// <summary>
    /// Moves in a straight line with a 0.5 s destroy delay and no hit effect when time runs out.
    /// </summary>
    public void PostSurveillant_run()
    {
        Default_move_run(0.5f, false);
    }

    /// <summary>
    /// Picks a random homing target: from EnemyList for player-owned missiles, otherwise from
    /// ItemList. With an empty list, NextProjectile(0) destroys the missile at once. The missile is
    /// then lifted 1 unit and given an upward velocity.
    /// </summary>
    public void FSM_eS_SkullMissile_start()
    {
        Init();
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }
        if (IsOwnerPlayer())
        {
            if (0 < GameContext.ClientHandler.EnemyList.Count)
            {
                int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.EnemyList.Count);
                homingTarget = GameContext.ClientHandler.EnemyList[index];
            }
            else
            {
                NextProjectile(0f);
            }
        }
        else if (0 < GameContext.ClientHandler.ItemList.Count)
        {
            int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
            homingTarget = GameContext.ClientHandler.ItemList[index];
        }
        else
        {
            NextProjectile(0f);
        }
        base.transform.localPosition += new UnityEngine.Vector3(0f, 1f, 0f);
        velocity = new UnityEngine.Vector3(0f, 1f, 0f);
        startPosition = new UnityEngine.Vector3(0f, 0.2f, 0f);
        retargetTimer = 0f;
        // The host sends the position after the lift, so clients start from the same point.
        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = base.gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    /// <summary>
    /// Compares ModelName with the given name using CompareTo. Returns false when skillData is not
    /// set yet.
    /// </summary>
    private bool IsName(string name)
    {
        if (skillData == null)
        {
            return false;
        }
        return 0 == skillData.ModelName.CompareTo(name);
    }

    /// <summary>
    /// Exposes velocity directly; setting it changes how far Default_move_run moves the projectile
    /// each frame.
    /// </summary>
    public UnityEngine.Vector3 MoveDirection
    {
        get
        {
            return velocity;
        }
        set
        {
            velocity = value;
        }
    }

    /// <summary>
    /// On entering idle, the raid host marks the sync dirty and sends the final position with
    /// Duration 0.
    /// </summary>
    public void FSM_eS_Idle_start()
    {
        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.IsDirty = true;
            NetSync.Position = base.gameObject.transform.localPosition;
            NetSync.Duration = 0f;
            SendUpdateInfo();
        }
    }

    /// <summary>
    /// Same straight-line motion as PostSurveillant_run: 0.5 s destroy delay and no hit effect.
    /// </summary>
    public void ExplosionShot_run()
    {
        Default_move_run(0.5f, false);
    }

    /// <summary>
    /// Scales whatever velocity holds after Init, not direction, then faces that way. Raid clients
    /// idle after this setup.
    /// </summary>
    public void MultiShot_start()
    {
        Init();
        velocity *= skillData.RateScale;
        SetDirection(velocity);
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }
    }

    /// <summary>
    /// Builds a client-side copy from a server update. It takes the net ids, position and owner,
    /// turns off the collider so the copy registers no triggers, zeroes all damage fields, and
    /// enters the state named by data.IconKey.
    /// </summary>
    public void NetPlay(MessageDef.Recv_Msg_S_Raid_UpdateState.UpdateObjectInfo info, WeaponConfig data, PlayerCharacter owner)
    {
        Reset();
        NetSync.Reset();
        NetSync.Sequence = info.net_id;
        NetSync.Mode = info.owner_net_id;
        NetSync.Position.x = info.pos_x;
        NetSync.Position.y = info.pos_y;
        NetSync.IsActive = true;
        NetSync.Duration = 1f;
        target = owner;
        ownerType = GetCharacterTypeToOwnerType(target.Role);
        canSpawnEffects = true;
        hasDirectTarget = false;
        HitCollider.enabled = false;
        skillData = data;
        duration = data.Spread;
        IsRepeating = data.IsScoped;
        // bloodData is looked up by EmptySound and is left null when the key is missing.
        GameDataTables.Instance.SkillParamsByName.TryGetValue(data.EmptySound, out bloodData);
        ownerType = OwnerKind.None;
        spawnIndex = 0;
        AttackKind = 0;
        BaseDamage = 0f;
        BonusDamage = 0f;
        Range = 0f;
        ElapsedTime = 0f;
        CritChance = 0f;
        critBonus = 0f;
        damageSpread = 0f;
        hitCount2 = 0;
        BuffId = 0;
        buffValue = 0f;
        BuffDuration = 0f;
        BonusDamage = 0f;
        ChangeState(data.IconKey);
    }

    public bool HasSource
    {
        get
        {
            return null != source;
        }
    }

    /// <summary>
    /// On a raid client the beam only faces by the sign of direction.x, plays its animation, clears
    /// its flags and idles.
    /// </summary>
    public void FSM_eS_CurveBeam_start()
    {
        Init();
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            if (direction.x < 0f)
            {
                base.transform.localEulerAngles = new UnityEngine.Vector3(0f, 180f, 0f);
            }
            else
            {
                base.transform.localEulerAngles = UnityEngine.Vector3.zero;
            }
            base.GetComponent<UnityEngine.Animator>().Play(skillData.FireSound);
            arrived = false;
            hasFired = false;
            retargetTimer = 0f;
            ChangeState("eS_Idle");
            return;
        }
        if (IsOwnerPlayer())
        {
            UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;
            // velocity.x starts at Facing2 × 10, then the loop keeps the enemy nearest ahead that
            // is closer than that. Example: facing right, velocity.x is 10; offsets with x 4 and 7
            // select the enemy at 4, because 7 is not below 4. If no enemy qualifies, homingTarget
            // stays null and the beam goes straight.
            velocity.x = (int)target.Facing2 * 10f;
            homingTarget = null;
            for (int i = 0; i < GameContext.ClientHandler.EnemyList.Count; i++)
            {
                offset = GameContext.ClientHandler.EnemyList[i].transform.localPosition - target.transform.localPosition;
                if ((int)target.Facing2 < 0)
                {
                    if (velocity.x == 0f || offset.x < 0f && velocity.x < offset.x)
                    {
                        velocity = offset;
                        homingTarget = GameContext.ClientHandler.EnemyList[i];
                    }
                }
                else if (velocity.x == 0f || 0f < offset.x && offset.x < velocity.x)
                {
                    velocity = offset;
                    homingTarget = GameContext.ClientHandler.EnemyList[i];
                }
            }
        }
        else if (0 < GameContext.ClientHandler.ItemList.Count)
        {
            int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
            homingTarget = GameContext.ClientHandler.ItemList[index];
            velocity = homingTarget.transform.localPosition - target.transform.localPosition;
        }
        // The sprite flips by the sign of x. Velocity is then normalised and scaled by RateScale,
        // so the speed does not depend on the distance to the target.
        if (velocity.x < 0f)
        {
            base.transform.localEulerAngles = new UnityEngine.Vector3(0f, 180f, 0f);
        }
        else
        {
            base.transform.localEulerAngles = UnityEngine.Vector3.zero;
        }
        velocity.Normalize();
        velocity *= skillData.RateScale;
        if (null != base.GetComponent<UnityEngine.Animator>())
        {
            base.GetComponent<UnityEngine.Animator>().Play(skillData.FireSound);
        }
        arrived = false;
        hasFired = false;
        retargetTimer = 0f;
    }

    /// <summary>
    /// Returns true on the frame the timer expires, after going idle and calling NextProjectile.
    /// Movement is scaled by deltaTime, so it does not depend on frame rate. isStopped freezes the
    /// position but not the timer.
    /// </summary>
    public bool Default_move_run(float destroyDelay = 0.5f, bool showHit = false)
    {
        timer -= UnityEngine.Time.deltaTime;
        if (timer <= 0f)
        {
            ChangeState("eS_Idle");
            NextProjectile(destroyDelay);
            if (showHit)
            {
                ShowHitEffect();
            }
            return true;
        }
        if (!isStopped)
        {
            base.transform.localPosition += velocity * UnityEngine.Time.deltaTime;
        }
        return false;
    }
}
