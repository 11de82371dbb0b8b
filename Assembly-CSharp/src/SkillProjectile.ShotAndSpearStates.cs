/*
 * Drives the per-state behaviour of a skill projectile: each *_start method sets its initial
 * position, velocity, timers and target from skillData, the client's puppet and item lists, or the
 * current target, and each *_run method moves it once per frame. The handlers share the fields
 * timer, elapsed, velocity, startPosition, endPosition, range and moveSpeed, so a run method
 * depends on values left by its matching start. Most starts call Init() and, in raid mode when
 * IsClientControlled holds, drop to "eS_Idle". When IsNetOwner holds in raid mode, some starts
 * store the position in NetSync and broadcast it through SendUpdateInfo. Several run methods count
 * timer down and, on expiry or a lost target, go idle and call NextProjectile.
 */
using UnityEngine;

public partial class SkillProjectile : TagPrefabDestroyer
{
    public void FireFrame_run()
    {
        // timer grows at 0.3 × moveSpeed per second; with moveSpeed 2 it rises by 0.6 each second.
        // While it stays below elapsed the projectile flies straight, and once it reaches elapsed
        // the curling branch takes over.
        timer += Time.deltaTime * moveSpeed * 0.3f;

        if (elapsed < timer)
        {
            transform.localPosition += velocity * Time.deltaTime * moveSpeed;
        }
        else
        {
            // The offset (cos πt, sin πt) × range is added once per frame and is not scaled by
            // deltaTime. When velocity.x is not positive the x part is negated, so the curl
            // mirrors horizontally; at timer 0.5 the offset is (0, range).
            if (0f < velocity.x)
            {
                transform.localPosition = new Vector3(transform.localPosition.x + Mathf.Cos(Mathf.PI * timer) * range, transform.localPosition.y + Mathf.Sin(Mathf.PI * timer) * range, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x + Mathf.Cos(Mathf.PI * timer) * -range, transform.localPosition.y + Mathf.Sin(Mathf.PI * timer) * range, transform.localPosition.z);
            }
        }
    }

    public void FSM_eS_Tornado_run()
    {
        // Follows the target on x only and keeps its own y and z. timer counts the remaining
        // lifetime, and both expiry and a missing or dead target end in idle with
        // NextProjectile(5f).
        if( null != target && !target.IsDead )
        {
            endPosition = target.transform.localPosition;
            endPosition.y = transform.localPosition.y;
            endPosition.z = transform.localPosition.z;
            transform.localPosition = endPosition;
            
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                ChangeState("eS_Idle");
                NextProjectile(5f);
            }
        }
        else
        {
            ChangeState("eS_Idle");
            NextProjectile(5f);
        }
    }

    /// <summary>
    /// Requires that no raid is active and that IsNetReady is set. The start handlers pair it with
    /// IsRaidMode() to decide whether this projectile should idle.
    /// </summary>
    public bool IsClientControlled
    {
        get
        {
            return !GameContext.ClientHandler.IsRaidActive && IsNetReady;
        }
    }

    /// <summary>
    /// IsSuppressed selects AddBuffForce over AddBuff. Both receive the same arguments, with the
    /// projectile's source and target fields passed through.
    /// </summary>
    private void AddBuffToTarget(PlayerCharacter in_unit, int nTransSkillKey, float fPower, float fTime)
    {
        if (skillData.IsSuppressed == true)
        {
            in_unit.AddBuffForce(source, nTransSkillKey, fPower, fTime, target);
        }
        else
        {
            in_unit.AddBuff(source, nTransSkillKey, fPower, fTime, target);
        }
    }

    public void Blood_start()
    {
        Init();
        // Starts moving straight up with timer reset. range gets a random radius in [3, 4) and
        // startPosition records the spawn point.
        velocity = Vector3.up;
        timer = 0f;

        moveSpeed = skillData.RateScale;
        GetComponent<Animator>().Play("PoisonBall");

        range = Random.Range(3.0f, 4.0f);
        startPosition = transform.localPosition;

        // This check runs after the setup above, so an idled projectile still carries these
        // values.
        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return;
        }
    }

    /// <summary>
    /// Clears NetSync and the per-shot fields first, so values from a previous use of this object
    /// do not leak into the new shot. The cascade index becomes spawnIndex, which Meteo and
    /// Lightning use to pick targets and drift direction.
    /// </summary>
    public void Play(PlayerCharacter in_Target, PlayerCharacter.SkillSlot in_pSkillData, WeaponConfig in_Ob_Data, int nCascadeIndex, bool bIsEnemy = true)
    {
        NetSync.Reset();

        Reset();

        spawnIndex = nCascadeIndex;
        canSpawnEffects = bIsEnemy;

        _Play(in_Target, in_pSkillData, in_Ob_Data);
    }

    /// <summary>
    /// Unlike Tornado, this snaps fully to target.GetTargetPos() and uses a shorter 0.5 s
    /// NextProjectile delay.
    /// </summary>
    public void PoisonGas_run()
    {
        if (null != target && !target.IsDead)
        {
            transform.localPosition = target.GetTargetPos();
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                ChangeState("eS_Idle");
                NextProjectile(0.5f);
            }
        }
        else
        {
            ChangeState("eS_Idle");
            NextProjectile(0.5f);
        }
    }

    /// <summary>
    /// A negative x turns the object 180° around Y. Zero or a positive x keeps the default facing.
    /// </summary>
    void SetDirection(Vector3 in_LocalPos)
    {
        if (in_LocalPos.x < 0f)
        {
            transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            transform.localEulerAngles = Vector3.zero;
        }
    }

    public void FSM_eS_Meteo_start()
    {
        Init();

        // This check runs before any position is chosen, so an idled meteor keeps the velocity it
        // had.
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        startPosition = transform.localPosition;

        int nIndex = 0;
        int nRandom = 0;
        // Picks endPosition in fallback order. For the owner player this is: the boss when
        // spawnIndex < 4 and a boss index is found, then the puppet at spawnIndex, then a random
        // puppet with ±4 x jitter, then a ±5 offset from startPosition. Otherwise the same order
        // runs over ItemList with ±5 jitter.
        if (IsOwnerPlayer())
        {
            nIndex = GetBossIndexInActivePuppets();

            // A negative nIndex skips the boss branch.
            if (spawnIndex < 4 && 0 <= nIndex)
            {
                endPosition = GameContext.ClientHandler.ActivePuppets[nIndex].transform.localPosition;
            }
            else if (spawnIndex < GameContext.ClientHandler.ActivePuppets.Count)
            {
                endPosition = GameContext.ClientHandler.ActivePuppets[spawnIndex].transform.localPosition;
            }
            else
            {
                if (0 < GameContext.ClientHandler.ActivePuppets.Count)
                {
                    nRandom = Random.Range(0, GameContext.ClientHandler.ActivePuppets.Count);
                    endPosition = GameContext.ClientHandler.ActivePuppets[nRandom].transform.localPosition;
                    endPosition += new Vector3(Random.Range(-4.0f, 4.0f), 0f, 0f);
                }
                else
                {
                    endPosition = startPosition + new Vector3(Random.Range(-5.0f, 5.0f), 0f, 0f);
                }
            }
        }
        else
        {
            if (spawnIndex < GameContext.ClientHandler.ItemList.Count)
            {
                endPosition = GameContext.ClientHandler.ItemList[spawnIndex].transform.localPosition;
            }
            else
            {
                if (0 < GameContext.ClientHandler.ItemList.Count)
                {
                    nRandom = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
                    endPosition = GameContext.ClientHandler.ItemList[nRandom].transform.localPosition;
                    endPosition += new Vector3(Random.Range(-5.0f, 5.0f), 0f, 0f);
                }
                else
                {
                    endPosition = startPosition + new Vector3(Random.Range(-5.0f, 5.0f), 0f, 0f);
                }
            }
        }

        // Normalising makes the speed depend only on RateScale, not on distance. For example,
        // start (0,10) and end (3,6) give a direction of (0.6,-0.8). Unity's Normalize yields zero
        // when the two points coincide.
        velocity = endPosition - startPosition;
        velocity.Normalize();
        velocity *= skillData.RateScale;
    }

    /// <summary>
    /// Only projectiles whose name check matches one of the four magma names stop on Ground
    /// contact. All others pass through, and raid client copies return before the check.
    /// </summary>
    private void OnTriggerStay2D(Collider2D coll)
    {
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
            return;

        if (coll.CompareTag("Ground"))
        {
            if (IsName("MeteoMagma") || IsName("BigMeteoMagma") || IsName("PoisonMagma") || IsName("GreatMeteoMagma"))
            {
                ChangeState("eS_Idle");
            }
        }
    }

    public void FSM_eS_SeismicWave_start()
    {
        Init();

        // Facing is taken from the incoming velocity before it is scaled, so velocity must already
        // be set when this start runs.
        SetDirection(velocity);
        velocity *= skillData.RateScale;

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }
    }

    public void LongShot_run()
    {
        timer += Time.deltaTime;
        // MathArcPosEx returns the next point on an arc from startPosition to endPosition at
        // parameter timer × moveSpeed with height range; velocity holds that position, not a
        // direction. The sprite's angle is measured from the old position to the new one before
        // the move, so it points along the path.
        velocity = TrajectoryMath.MathArcPosEx(startPosition, endPosition, timer * moveSpeed, range);
        spriteRenderer.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(velocity.y - transform.localPosition.y, velocity.x - transform.localPosition.x) * 180f / 3.1415f);
        transform.localPosition = velocity;
    }

    private float CalculateRandomDamage(float fDamage)
    {
        // The base damage gets damageSpread × a random value in [0, Handling] added. Without a
        // target, the function returns that value unchanged.
        float damage = fDamage + damageSpread * Random.Range(0.0f, skillData.Handling);
        if (null == target)
            return damage;

        {
            // Damage is split across hitCount only when MagazineSize is 2, there is no source and
            // the target's Stats2[64] is zero.
            if (skillData.MagazineSize == 2 && !HasSource && target.Stats2[64] == 0f)
                damage /= hitCount;
        }

        if (0f < target.Stats2[93])
        {
            // The multiplier grows with hitCount and is capped at 2. For example, hitCount 3 with
            // Stats2[93] = 0.5 gives 2.5, which is clamped to 2.
            float avoidance = 1f + hitCount * target.Stats2[93];

            if (2f < avoidance)
                avoidance = 2f;
            damage *= avoidance;
        }

        return damage;
    }

    /// <summary>
    /// Returns the per-shot fields to their defaults; hitLimit is 1, not 0.
    /// </summary>
    private void Reset()
    {
        spawnIndex = 0;
        canSpawnEffects = false;
        hasDirectTarget = false;
        cooldown = 0f;
        hasExtraHit = false;
        hitLimit = 1;
    }

    public void LongShot_start()
    {
        Init();

        range = Random.Range(2.8f, 3.8f);
        startPosition = transform.localPosition;

        // The default aim lies 8–14 units along direction. It is kept unless the owner and target
        // check below finds a better puppet.
        endPosition = transform.localPosition + (direction * Random.Range(8f, 14f));

        if ( IsOwnerPlayer() && null != target && PlayerCharacter.WeaponKind2.WIZARD == target.WeaponKind)
        {
            // 225 is the square of 15, so it can be compared with sqrMagnitude without a square
            // root.
            float MinDistance = 15f * 15f;
            for (int i = 0; i < GameContext.ClientHandler.ActivePuppets.Count; ++i)
            {
                toTarget = GameContext.ClientHandler.ActivePuppets[i].transform.localPosition - transform.localPosition;

                // Skips puppets on the opposite side from the target's facing. A facing of zero
                // skips none.
                if ((int)target.Facing2 < 0f && toTarget.x > 0f)
                    continue;

                if ((int)target.Facing2 > 0f && toTarget.x < 0f)
                    continue;

                // A DEFENCE_TYPE puppet ends the search at once with no distance limit. Otherwise
                // the nearest puppet within 15 units wins, and either way the end point overshoots
                // by 1.2–1.7×.
                if (GameContext.ClientHandler.ActivePuppets[i].Role == PlayerCharacter.CharacterRole.DEFENCE_TYPE)
                {
                    endPosition = transform.localPosition + toTarget * Random.Range(1.2f, 1.7f);
                    break;
                }

                if (toTarget.sqrMagnitude < MinDistance)
                {
                    MinDistance = toTarget.sqrMagnitude;
                    endPosition = transform.localPosition + toTarget * Random.Range(1.2f, 1.7f);
                }
            }
        }

        velocity = Vector3.zero;
        // Zeroing timer makes LongShot_run start at the beginning of the arc.
        timer = 0f;
        elapsed = 0f;

        moveSpeed = skillData.RateScale;

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }
    }

    public void FSM_eS_Lightning_start()
    {
        Init();

        lineRenderer = GetComponentInChildren<LineRenderer>();
        startPosition = transform.localPosition;

        // Casts 50 units straight down onto the Ground layer from the world position. The hit
        // point is then converted into the main canvas's local space. If nothing is hit,
        // endPosition keeps its previous value.
        RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), -Vector2.up, 50f, 1 << LayerMask.NameToLayer("Ground"));
        if (null != hit2D.collider)
        {
            Vector3 vTemp = GameContext.MainCanvasObject.transform.InverseTransformPoint(hit2D.point.x, hit2D.point.y, 0f);
            endPosition.x = vTemp.x;
            endPosition.y = vTemp.y;
            endPosition.z = 0f;
        }

        // The bolt starts 10 units above the ground point, and the line renderer is drawn between
        // the two points.
        startPosition = endPosition;
        startPosition.y += 10f;
        transform.localPosition = startPosition;

        lineRenderer.SetPosition(0, startPosition);
        lineRenderer.SetPosition(1, endPosition);
        cooldown2 = 0.5f;
        range = 10f;
        HitCollider.enabled = false;
        segmentCount = 1;
        delayTimer = 0f;
        timer = 0f;

        // Even spawnIndex drifts left and odd drifts right, at a quarter of RateScale, so
        // alternating cascade shots spread apart.
        if (0 == spawnIndex % 2)
        {
            velocity = Vector3.left * skillData.RateScale * 0.25f;
        }
        else
        {
            velocity = Vector3.right * skillData.RateScale * 0.25f;
        }

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void PumpkinBomb_start()
    {
        Init();
        // Runs before the raid check, so every PlayerCharacter in the scene ignores collision with
        // this object even when it then idles.
        PlayerCharacter[] units = FindObjectsOfType<PlayerCharacter>();
        for (int i = 0; i < units.Length; ++i)
            units[i].SetIgnoreCollision(gameObject);

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        // Raised 3 units, then falls straight down at RateScale.
        transform.localPosition += Vector3.up * 3f;
        velocity = Vector3.down * skillData.RateScale;

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    private void SendUpdateInfo()
    {
        // Sends only while the chat network is connected and the player is in a raid zone. Callers
        // set NetSync.Position just before calling, and the packet's health field carries
        // NetSync.Duration.
        if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.IsInRaidZone)
        {
            NetSync.UpdateInfo.net_id = NetSync.Sequence;
            NetSync.UpdateInfo.pos_x = NetSync.Position.x;
            NetSync.UpdateInfo.pos_y = NetSync.Position.y;
            NetSync.UpdateInfo.direction_x = velocity.x;
            NetSync.UpdateInfo.direction_y = velocity.y;
            NetSync.UpdateInfo.health = NetSync.Duration;
            GameContext.ChatNetwork.Send(NetSync.UpdateInfo);
        }
    }

    public void TargetArrow_run()
    {
        // Moves using the shared Default_move_run routine with fixed arguments.
        Default_move_run(0.5f, false);
    }

    public void DropShot_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        // Spawns 5 units above with up to ±1 of x jitter and aims close to the original spot. The
        // -90° sprite rotation points the sprite downward.
        startPosition = transform.localPosition + new Vector3(Random.Range(-1f, 1f), 5f, 0f);
        endPosition = transform.localPosition + new Vector3(Random.Range(-0.1f, 0.1f), 0f, 0f);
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

    private void CheckTriggerEnterObj()
    {
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            return;
        }

        if (activeCollider.enabled == false)
            return;

        // Iterates backwards so that RemoveAt does not skip the next entry. Each call reapplies
        // the buff to every live target and prunes null or dead ones.
        for (int i = (hitTargets.Count - 1); 0 <= i; --i)
        {
            if (null != hitTargets[i] && !hitTargets[i].IsDead)
            {
                AddBuffToTarget(hitTargets[i], BuffId, buffValue, BuffDuration);
            }
            else
            {
                hitTargets.RemoveAt(i);
            }
        }
    }

    public bool DarkSpear_run()
    {
        // Returns true on the frame the lifetime ends, after switching to idle.
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            ChangeState("eS_Idle");
            NextProjectile(0f);
            return true;
        }

        // elapsed runs from 0 toward 1 at moveSpeed per second, so with moveSpeed 2 the lerp
        // reaches endPosition in about 0.5 s and then stops updating.
        if (elapsed < 1f)
        {
            elapsed += Time.deltaTime * moveSpeed;
            transform.localPosition = TrajectoryMath.MathLerpPos(startPosition, endPosition, elapsed);
        }

        return false;
    }

    public void NewSkullMissile_start()
    {
        Init();

        // Facing comes from the velocity present before it is replaced by the upward vector. The
        // homing fields are cleared so no earlier target carries over.
        SetDirection(velocity);
        hasTarget = false;
        homingTarget = null;
        cooldown2 = 0f;

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        transform.localPosition += new Vector3(Random.Range(-1f, 1f), Random.Range(3f, 4f), 0f);
        velocity = new Vector3(0f, 1f, 0f);
        startPosition = new Vector3(0f, 0.2f, 0f);
        retargetTimer = 0f;

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
        // Reached only when the projectile did not go idle.
        ShowHitEffect();
    }

    public void WheelShot_start()
    {
        Init();

        velocity = direction * skillData.RateScale;
        SetDirection(velocity);
        // Random.Range with ints excludes 7, so the upward kick is 0.0–0.6 in steps of 0.1. It is
        // added after SetDirection, so it does not affect facing.
        velocity += new Vector3(0f, Random.Range(0, 7) * 0.1f, 0f);

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }
    }

    public void DarkSpear_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        // The owner player rises 2 units from its own spot. Otherwise the spear starts at a random
        // item's target position when one exists and rises 2 units from there.
        if (true == IsOwnerPlayer())
        {
            startPosition = transform.localPosition;
            endPosition = transform.localPosition + Vector3.up * 2f;
        }
        else
        {
            startPosition = transform.localPosition;
            endPosition = transform.localPosition + Vector3.up * 2f;

            if (0 < GameContext.ClientHandler.ItemList.Count)
            {
                int nIndex = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
                startPosition = GameContext.ClientHandler.ItemList[nIndex].GetTargetPos();

                if (endPosition.x < startPosition.x)
                {
                    endPosition = startPosition + Vector3.up * 2f; 
                }
                else
                {
                    endPosition = startPosition + Vector3.up * 2f; 
                }
            }
        }

        velocity = endPosition - startPosition;
        velocity.Normalize();
        moveSpeed = skillData.RateScale;

        transform.localPosition = startPosition;
        // endPosition lies straight above, so the angle works out to 90°. DarkSpear_run later uses
        // moveSpeed and the reset elapsed.
        transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(endPosition.y - transform.localPosition.y, endPosition.x - transform.localPosition.x) * 180f / Mathf.PI);

        elapsed = 0f;

        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void TargetArrow_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return;
        }

        // With hasDirectTarget set, the preset endPosition is used. Otherwise a random item is
        // aimed at, and with no items velocity is kept as given and copied into endPosition.
        if (hasDirectTarget)
        {
            velocity = endPosition - transform.localPosition;
            velocity.Normalize();
        }
        else
        {
            if (0 < GameContext.ClientHandler.ItemList.Count)
            {
                int nIndex = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
                endPosition = GameContext.ClientHandler.ItemList[nIndex].GetTargetPos();
                velocity = endPosition - transform.localPosition;
                velocity.Normalize();
            }
            else
            {
                endPosition = velocity;
            }
        }

        velocity *= skillData.RateScale;
        spriteRenderer.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(endPosition.y - transform.localPosition.y, endPosition.x - transform.localPosition.x) * 180f / Mathf.PI);
    }

    public void TargetDagger_start()
    {
        Init();

        // Called with no argument, so it uses a different SetDirection overload from the one
        // above.
        SetDirection();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            // Raid client copies still play the "Axe" animation before going idle.
            GetComponent<Animator>().Play("Axe");
            ChangeState("eS_Idle");
            return;
        }

        // Aims at a random item's target position when one exists. Otherwise the existing velocity
        // direction is kept and only scaled.
        if (0 < GameContext.ClientHandler.ItemList.Count)
        {
            int nIndex = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
            velocity = GameContext.ClientHandler.ItemList[nIndex].GetTargetPos() - transform.localPosition;
            velocity.Normalize();
        }
        velocity *= skillData.RateScale;
        GetComponent<Animator>().Play("Axe");
    }

    private bool IsOwnerMap()
    {
        // True only when ownerType is OwnerKind.Map.
        return (OwnerKind.Map == ownerType);
    }
}
