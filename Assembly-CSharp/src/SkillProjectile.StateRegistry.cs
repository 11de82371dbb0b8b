/*
 * Sets up and runs the start logic for pooled skill projectiles. Awake fills a string-keyed
 * registry of state objects, but only while isPoolReady is false, and then binds the state machine
 * and caches the sprite renderer, its starting color and the hit collider. ChangeState looks up a
 * state by name in that registry. Each *_start method calls Init first. In raid mode, a projectile
 * controlled by this client is parked in "eS_Idle" and the method returns, while the network owner
 * writes its position into NetSync and calls SendUpdateInfo. ShowHitEffect, GetElemenetDamageRate
 * and the nested NetState.Reset support hits, damage and sync.
 */
using UnityEngine;

public partial class SkillProjectile : TagPrefabDestroyer {
    /// <summary>
    /// Picks a strike point, places the bolt 7 units above it and 1 unit to one side, aims it at
    /// that point, and then pulls the end point back to the first Ground collider hit along the
    /// path.
    /// </summary>
    public void ThunderBolt_start() {
        Init();
        // Returning here skips all positioning, coloring and sync below, so a client-controlled
        // bolt in raid mode keeps whatever transform it already had.
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled) {
            ChangeState("eS_Idle");
            return;
        }
        if (IsOwnerPlayer()) {
            startPosition = base.transform.localPosition + new Vector3(0f, 7f, 0f);
            endPosition = base.transform.localPosition + Offset2;
            // Only Magic-weapon targets search bossList. Any other weapon keeps the default drop
            // from 7 units above onto the position plus Offset2.
            if (target.WeaponKind == PlayerCharacter.WeaponKind2.Magic) {
                // A starting limit of 100 means a non-boss entry is only chosen if it is within 10
                // units (squared distance below 100). The nearest such entry wins.
                float minSqrDistance = 100f;
                for (int i = 0; i < GameContext.ClientHandler.bossList.Count; i++) {
                    toTarget = GameContext.ClientHandler.bossList[i].transform.localPosition - base.transform.localPosition;
                    // Entries on the side opposite to Facing2 are skipped. When Facing2 is 0,
                    // neither check skips anything.
                    if ((int)target.Facing2 < 0 && toTarget.x > 0f) {
                        continue;
                    }
                    if ((int)target.Facing2 > 0 && toTarget.x < 0f) {
                        continue;
                    }
                    // A Boss entry that passes the facing filter ends the search at once, whatever
                    // its distance, and overrides any closer non-boss chosen before it.
                    if (GameContext.ClientHandler.bossList[i].Role == PlayerCharacter.CharacterRole.Boss) {
                        // velocity here is the field's value before it is recomputed further down,
                        // so the aim point is pulled back by half of that earlier vector.
                        endPosition = GameContext.ClientHandler.bossList[i].GetTargetPos() - velocity * 0.5f;
                        break;
                    }
                    if (toTarget.sqrMagnitude < minSqrDistance) {
                        minSqrDistance = toTarget.sqrMagnitude;
                        endPosition = GameContext.ClientHandler.bossList[i].GetTargetPos() - velocity * 0.5f;
                    }
                }
                // The start point sits 7 units above the end point and 1 unit away from the side
                // the bolt came from. Example: end x -5 and start x 0 give start (-4, endY + 7),
                // so the bolt slants down and to the left.
                if (endPosition.x < startPosition.x) {
                    startPosition = endPosition + new Vector3(1f, 7f, 0f);
                } else {
                    startPosition = endPosition + new Vector3(-1f, 7f, 0f);
                }
            }
        } else {
            // For non-player owners, the target is a random entry of ItemList when that list is
            // not empty. Otherwise the default offset drop stays in place.
            startPosition = base.transform.localPosition + new Vector3(0f, 7f, 0f);
            endPosition = base.transform.localPosition + Offset2;
            if (0 < GameContext.ClientHandler.ItemList.Count) {
                // The integer overload of Random.Range excludes its upper bound, so index runs
                // from 0 to Count - 1.
                int index = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
                endPosition = GameContext.ClientHandler.ItemList[index].GetTargetPos();
                if (endPosition.x < startPosition.x) {
                    startPosition = endPosition + new Vector3(1f, 7f, 0f);
                } else {
                    startPosition = endPosition + new Vector3(-1f, 7f, 0f);
                }
            }
        }
        // Stats2[161] picks the tint: exactly 1 gives a pale red, any other positive value gives
        // yellow. The map-spawned variant is cyan, and everything else gets back the color
        // captured in Awake.
        if (null != target && 0f < target.Stats2[161]) {
            if (target.Stats2[161] == 1f) {
                spriteRenderer.color = new Color(1f, 0.65f, 0.65f);
            } else {
                spriteRenderer.color = Color.yellow;
            }
        } else if (skillData.ModelName.CompareTo("ThunderBoltByMap") == 0) {
            spriteRenderer.color = Color.cyan;
        } else {
            spriteRenderer.color = baseColor;
        }
        // velocity becomes a unit direction from start to end. The travel speed is kept separately
        // in moveSpeed.
        velocity = endPosition - startPosition;
        velocity.Normalize();
        moveSpeed = skillData.RateScale;
        base.transform.localPosition = startPosition;
        // The transform already sits at startPosition, so this angle is the start-to-end
        // direction, converted from radians to degrees for the Z rotation.
        base.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(endPosition.y - base.transform.localPosition.y, endPosition.x - base.transform.localPosition.x) * 180f / 3.1415927f);
        // Physics2D works in world space, so the canvas-local start is converted to world
        // coordinates before casting 50 units along the direction against the Ground layer mask.
        Vector3 worldStart = GameContext.MainCanvasObject.transform.TransformPoint(startPosition);
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldStart.x, worldStart.y), velocity, 50f, 1 << LayerMask.NameToLayer("Ground"));
        if (null != hit.collider) {
            // The hit point is converted back into canvas-local space, and the end point is
            // shortened to it with z forced to 0. Without a hit, the chosen target point stays.
            Vector3 localPoint = GameContext.MainCanvasObject.transform.InverseTransformPoint(hit.point.x, hit.point.y, 0f);
            endPosition.x = localPoint.x;
            endPosition.y = localPoint.y;
            endPosition.z = 0f;
        }
        // Resets the per-flight counters that the run phase reads, so a reused pooled instance
        // does not carry over state from its previous flight.
        elapsed = 0f;
        hasSpawnedChild = false;
        // Sync is sent after the transform has moved to startPosition, so the owner reports the
        // launch position.
        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner) {
            NetSync.Position = base.gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }
    /// <summary>
    /// True for any of the three enemy owner kinds.
    /// </summary>
    private bool IsOwnerEnemy() {
        return ownerType == OwnerKind.Enemy || ownerType == OwnerKind.EnemyBoss || ownerType == OwnerKind.EnemyMinion;
    }
    /// <summary>
    /// Builds the shared state registry when needed, then wires this instance's state machine and
    /// caches its components.
    /// </summary>
    public override void Awake() {
        base.Awake();
        // The registry is filled only while isPoolReady is false, and the flag is set at the end
        // so later Awake calls skip the build. Some state types serve several keys, such as
        // FireBallAttacks, MeteoBehavior and DefaultMoveHandler, but each Add creates its own
        // instance.
        if (!isPoolReady) {
            ProjectileRegistry = new Registry<string, SkillProjectile>();
            // "eS_Idle" is the key that every raid-mode early return in this class switches to.
            ProjectileRegistry.Add("eS_Idle", new IdleState2());
            ProjectileRegistry.Add("Magma", new MagmaState());
            ProjectileRegistry.Add("IceBomb", new IceBombBehaviour());
            ProjectileRegistry.Add("IceExplosion", new ExplosionBehaviour());
            ProjectileRegistry.Add("PoisonBall", new PoisonBallBehaviour());
            ProjectileRegistry.Add("PoisonExplosion", new ExplosionEffectBehaviour());
            ProjectileRegistry.Add("Meteo", new MeteoBehaviour());
            ProjectileRegistry.Add("MeteoExplosion", new ExplosionStateHandler());
            ProjectileRegistry.Add("MeteoMagma", new MeteoMagmaStateHandler());
            ProjectileRegistry.Add("CurveBeam", new CurveBeamStateHandler());
            ProjectileRegistry.Add("Beam", new BeamStateHandler());
            ProjectileRegistry.Add("SeismicWave", new SeismicWaveState());
            ProjectileRegistry.Add("SkullMissile", new SkullMissileState());
            ProjectileRegistry.Add("Tornado", new TornadoState());
            ProjectileRegistry.Add("BigRock", new BigRockState());
            ProjectileRegistry.Add("MidRock", new RockAttackState());
            ProjectileRegistry.Add("SmallRock", new RockDefenseState());
            ProjectileRegistry.Add("Lightning", new LightningAttackState());
            ProjectileRegistry.Add("LightningBolt", new LightningBoltState());
            ProjectileRegistry.Add("Slash", new SlashAttackState());
            ProjectileRegistry.Add("Dash", new DashState());
            ProjectileRegistry.Add("Push", new SlashComboState());
            ProjectileRegistry.Add("Axe", new MovementBehavior());
            ProjectileRegistry.Add("TombStone", new TombStoneBehavior());
            ProjectileRegistry.Add("BigMeteo", new MeteoBehavior());
            ProjectileRegistry.Add("BigMeteoExplosion", new ExplosionBehavior());
            ProjectileRegistry.Add("BigMeteoMagma", new MagmaMeteoBehavior());
            ProjectileRegistry.Add("Charge", new OwnerFollowBehavior());
            ProjectileRegistry.Add("EarthStrike", new EarthStrikeState());
            ProjectileRegistry.Add("PullHit", new DefaultExplosionState());
            ProjectileRegistry.Add("Invincible", new FollowOwnerState());
            ProjectileRegistry.Add("TripleStrike", new DefaultMoveHandler());
            ProjectileRegistry.Add("MultipleFireBall", new FireBallAttacks());
            ProjectileRegistry.Add("MultipleIceBall", new FireBallAttacks());
            ProjectileRegistry.Add("MultiplePoisonBall", new MiscAttacks());
            ProjectileRegistry.Add("MultipleLightningBolt", new LightningBoltAttacks());
            ProjectileRegistry.Add("BigFireBall", new FlagStartSkills());
            ProjectileRegistry.Add("BigIceBall", new MoveRunSkills());
            ProjectileRegistry.Add("BigPoisonBall", new MixedSkills());
            ProjectileRegistry.Add("BigLightningBolt", new BigBoltAttacks());
            ProjectileRegistry.Add("BigFireBallExplosion", new DefaultExplosionHandler());
            ProjectileRegistry.Add("BigIceBallExplosion", new MixedExplosionHandler());
            ProjectileRegistry.Add("BigPoisonBallExplosion", new ExplosionVariantHandler());
            ProjectileRegistry.Add("Surveillant", new SurveillantHandler());
            ProjectileRegistry.Add("PostSurveillant", new PostSurveillantHandler());
            ProjectileRegistry.Add("FrostNova", new FrostNovaHandler());
            ProjectileRegistry.Add("LongShot", new LongShotHandler());
            ProjectileRegistry.Add("MultiShot", new MultiShotAction());
            ProjectileRegistry.Add("RainShot", new RainShotAction());
            ProjectileRegistry.Add("WheelShot", new WheelShotAction());
            ProjectileRegistry.Add("ExplosionShot", new ExplosionShotAction());
            ProjectileRegistry.Add("ExplosionShotExplosion", new DefaultExplosionAction());
            ProjectileRegistry.Add("LightningSwing", new LightningSwingState());
            ProjectileRegistry.Add("Swing", new SwingStateHandler());
            ProjectileRegistry.Add("FireSwing", new SwingStateAltHandler());
            ProjectileRegistry.Add("IceSwing", new SwingStateExtHandler());
            ProjectileRegistry.Add("PoisonSwing", new SwingStateBinder());
            ProjectileRegistry.Add("LightningSwing2", new SwingStateMapper());
            ProjectileRegistry.Add("VisionBall", new DefaultMoveHandler());
            ProjectileRegistry.Add("FireBall", new MixedMoveHandler());
            ProjectileRegistry.Add("IceBall", new TimedMoveHandler());
            ProjectileRegistry.Add("PoisonBall2", new PatternMoveHandler());
            ProjectileRegistry.Add("LightningBolt2", new DefaultStateHandler());
            ProjectileRegistry.Add("TargetVisionBall", new TargetArrowStateBinder());
            ProjectileRegistry.Add("ArcVisionBall", new ArcLongDispatcher());
            ProjectileRegistry.Add("TargetFireBall", new TargetDispatcher());
            ProjectileRegistry.Add("ArcFireBall", new ArcLongAlphaDispatcher());
            ProjectileRegistry.Add("TargetIceBall", new TargetRunDispatcher());
            ProjectileRegistry.Add("ArcIceBall", new MixedDispatcher());
            ProjectileRegistry.Add("TargetPoisonBall", new TargetArrowHandler());
            ProjectileRegistry.Add("ArcPoisonBall", new ArcLongShotHandler());
            ProjectileRegistry.Add("TargetLightningBolt", new TargetArrowRunHandler());
            ProjectileRegistry.Add("ArcLightningBolt", new ArcLongShotMixHandler());
            ProjectileRegistry.Add("Arrow", new DefaultMoveHandler2());
            ProjectileRegistry.Add("FireArrow", new WideDefaultHandler());
            ProjectileRegistry.Add("IceArrow", new BlendDefaultHandler());
            ProjectileRegistry.Add("PoisonArrow", new DefaultActionSequence());
            ProjectileRegistry.Add("LightningArrow", new DefaultMoveSequence());
            ProjectileRegistry.Add("TargetArrow", new TargetArrowSequence());
            ProjectileRegistry.Add("ArcArrow", new ArcLongShotSequence());
            ProjectileRegistry.Add("TargetFireArrow", new TargetArrowRelaySequence());
            ProjectileRegistry.Add("ArcFireArrow", new ArcLongShotHandler2());
            ProjectileRegistry.Add("TargetIceArrow", new TargetArrowHandler2());
            ProjectileRegistry.Add("ArcIceArrow", new MixedArcLongShotHandler());
            ProjectileRegistry.Add("TargetPoisonArrow", new TargetArrowRunner());
            ProjectileRegistry.Add("ArcPoisonArrow", new ArcLongShotRunner());
            ProjectileRegistry.Add("TargetLightningArrow", new TargetArrowDispatcher());
            ProjectileRegistry.Add("ArcLightningArrow", new ArcArrowHandler());
            ProjectileRegistry.Add("TargetDagger", new TargetArrowHandler3());
            ProjectileRegistry.Add("ArcDagger", new ArcDaggerHandler());
            ProjectileRegistry.Add("TargetFireDagger", new TargetDaggerHandler());
            ProjectileRegistry.Add("ArcFireDagger", new ArcDaggerSequence());
            ProjectileRegistry.Add("TargetIceDagger", new TargetArrowSequence2());
            ProjectileRegistry.Add("ArcIceDagger", new ArcDaggerRunner());
            ProjectileRegistry.Add("TargetPoisonDagger", new TargetDaggerSequence());
            ProjectileRegistry.Add("ArcPoisonDagger", new ArcDaggerPlan());
            ProjectileRegistry.Add("TargetLightningDagger", new MixedTargetSequence());
            ProjectileRegistry.Add("ArcLightningDagger", new ArcDaggerAction());
            ProjectileRegistry.Add("ThunderBolt", new ThunderBoltAction());
            ProjectileRegistry.Add("FireBallByMap", new TargetArrowAction());
            ProjectileRegistry.Add("RockByMap", new BeamMoveAction());
            ProjectileRegistry.Add("SwordByMap", new SwordByMapHandler());
            ProjectileRegistry.Add("RainShotByMap", new RainShotHandler());
            ProjectileRegistry.Add("ThunderBoltByMap", new ThunderBoltHandler());
            ProjectileRegistry.Add("BigMeteoByMap", new BigMeteoHandler());
            ProjectileRegistry.Add("DarkSpear", new DarkSpearHandler());
            ProjectileRegistry.Add("DefaultExplosion", new DefaultExplosionState());
            ProjectileRegistry.Add("PoisonGas", new PoisonGasHandler());
            ProjectileRegistry.Add("RoundHammer", new RoundHammerHandler());
            ProjectileRegistry.Add("FireFrame", new FireFrameHandler());
            ProjectileRegistry.Add("Blood", new BloodAttackHandler());
            ProjectileRegistry.Add("PumpkinBomb", new PumpkinBombHandler());
            ProjectileRegistry.Add("DropShot", new DropShotHandler());
            ProjectileRegistry.Add("SubTombStone", new ActionHandlerOne());
            ProjectileRegistry.Add("ArcLuckyBag", new ArrowActionHandler());
            ProjectileRegistry.Add("DropOnTarget", new TargetActionHandler());
            ProjectileRegistry.Add("DefaultDrop", new PieceActionHandler());
            ProjectileRegistry.Add("DefaultRound", new RoundActionHandler());
            ProjectileRegistry.Add("NewSkullMissile", new NewSkullMissileState());
            ProjectileRegistry.Add("GreatMeteo", new MeteoBehavior());
            ProjectileRegistry.Add("GreatMeteoExplosion", new ExplosionBehavior());
            ProjectileRegistry.Add("GreatMeteoMagma", new MagmaMeteoBehavior());
            isPoolReady = true;
        }
        // Runs after the registry check, so states looked up by ChangeState are ready when the
        // machine is bound to this projectile.
        stateMachine.Init(this);
        controller = base.GetComponent<ResourceTimer>();
        spriteRenderer = base.GetComponentInChildren<SpriteRenderer>();
        if (null != spriteRenderer) {
            // baseColor is the renderer's color at Awake, and the start methods restore it.
            // Without a child SpriteRenderer it keeps its default value.
            baseColor = spriteRenderer.color;
        }
        // A collider assigned earlier is kept, and the component lookup happens only when none is
        // set.
        if (null == HitCollider) {
            HitCollider = base.GetComponent<Collider2D>();
        }
    }
    /// <summary>
    /// Does no positioning of its own: after Init it only handles the raid-mode idle and owner sync
    /// paths.
    /// </summary>
    public void EarthStrike_start() {
        Init();
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled) {
            ChangeState("eS_Idle");
            return;
        }
        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner) {
            NetSync.Position = base.gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }
    /// <summary>
    /// spawnIndex parity alternates direction: even goes left and odd goes right, both at RateScale
    /// speed. Example: indices 0, 1, 2 give left, right, left.
    /// </summary>
    public void BigLightningBolt_start() {
        Init();
        if (spawnIndex % 2 == 0) {
            velocity = Vector3.left * skillData.RateScale;
        } else {
            velocity = Vector3.right * skillData.RateScale;
        }
        SetDirection(velocity);
        // The direction is set before this check, so an idle client-controlled bolt still faces
        // the chosen way.
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled) {
            ChangeState("eS_Idle");
            return;
        }
    }
    /// <summary>
    /// An unbuilt registry or an unknown name is ignored silently, and the current state stays
    /// active.
    /// </summary>
    private void ChangeState(string stateName) {
        if (ProjectileRegistry == null) {
            return;
        }
        Lifecycle<SkillProjectile> state = ProjectileRegistry.Get(stateName);
        if (state == null) {
            return;
        }
        stateMachine.ChangeState(state);
    }
    /// <summary>
    /// Per-frame update of the poison ball's arc. A duration of 0 means no time limit.
    /// </summary>
    public void FSM_eS_PoisonBall_run() {
        timer += Time.deltaTime;
        if (duration != 0f && duration <= timer) {
            // On expiry the projectile goes idle first, then NextProjectile is called with 0.5.
            ChangeState("eS_Idle");
            NextProjectile(0.5f);
        } else {
            // The arc parameter is timer scaled by RateScale, so a higher RateScale moves along
            // the same arc faster.
            base.transform.localPosition = TrajectoryMath.MathArcPosEx(startPosition, endPosition, timer * skillData.RateScale, range);
        }
    }
    public void Default_Explosion_start() {
        Init();
        // Only these five explosion model names turn on canSpawnEffects. For any other name, this
        // method leaves the flag as it was after Init.
        if (skillData.ModelName.CompareTo("VisionBallExplosion") == 0 || skillData.ModelName.CompareTo("FireBallExplosion") == 0 || skillData.ModelName.CompareTo("IceBallExplosion") == 0 || skillData.ModelName.CompareTo("PoisonBallExplosion") == 0 || skillData.ModelName.CompareTo("LightningBoltExplosion") == 0) {
            canSpawnEffects = true;
        }
        if (null != spriteRenderer) {
            currentColor = baseColor;
            spriteRenderer.color = currentColor;
        }
        if (null != base.GetComponent<Animator>()) {
            base.GetComponent<Animator>().Play("DefaultExplosion");
        }
        // Unlike ThunderBolt_start, the color and animation are applied before the raid idle
        // check, so client-controlled explosions still show them.
        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled) {
            ChangeState("eS_Idle");
            return;
        }
    }
    /// <summary>
    /// Plays the magazine effect and a hit sound for a hit at hitPosition.
    /// </summary>
    private void ShowHitEffect(Vector3 hitPosition) {
        if (string.Empty != skillData.MagazineModel) {
            // With Ammo 1 the effect appears at the hit point. Any other value shows it at the
            // projectile's own position.
            if (skillData.Ammo == 1) {
                EffectManager.Instance.Show(skillData.MagazineModel, hitPosition);
            } else {
                EffectManager.Instance.Show(skillData.MagazineModel, base.transform.localPosition);
            }
        }
        // A critical hit always plays CritHit, whoever owns the projectile.
        if (IsCritical) {
            SoundManager.Instance.PlaySND("CritHit", 0f);
        } else if (IsOwnerPlayer()) {
            if (skillData.StockModel.CompareTo("Hit") == 0) {
                // The integer Random.Range excludes 4, so this picks one of Hit1, Hit2 or Hit3.
                SoundManager.Instance.PlaySND("Hit" + Random.Range(1, 4), 0f);
            } else {
                SoundManager.Instance.PlaySND(skillData.StockModel, 0f);
            }
        } else {
            SoundManager.Instance.PlaySND(skillData.StockModel, 0f);
        }
    }
    /// <summary>
    /// Maps an element code to the character's damage rate stat. Codes 2, 3 and 4 add a random
    /// bonus when their bonus stat is positive. Unmapped codes return 0.
    /// </summary>
    public float GetElemenetDamageRate(PlayerCharacter character, int element) {
        switch (element) {
        case 0:
        // Codes 0 and 5 share stat 70.
        case 5:
            return character.Stats2[70];
        case 1:
            return character.Stats2[46];
        case 2:
            if (0f < character.Stats2[81]) {
                // Example: with Stats2[47] at 1.2 and Stats2[81] at 0.3, the result lies between
                // 1.21 and 1.5.
                return character.Stats2[47] + Random.Range(0.01f, character.Stats2[81]);
            }
            return character.Stats2[47];
        case 4:
            if (0f < character.Stats2[73]) {
                // This element's random bonus starts at 0.1 rather than 0.01 like the others.
                return character.Stats2[48] + Random.Range(0.1f, character.Stats2[73]);
            }
            return character.Stats2[48];
        case 3:
            if (0f < character.Stats2[133]) {
                return character.Stats2[49] + Random.Range(0.01f, character.Stats2[133]);
            }
            return character.Stats2[49];
        default:
            return 0f;
        }
    }
    public partial class NetState {
        public long Sequence;
        public bool IsActive;
        public long Mode;
        public float Duration;
        public bool IsDirty;
        /// <summary>
        /// Restores every sync field, including Position and Velocity declared with the rest of
        /// this class, to its default so a pooled NetState starts clean.
        /// </summary>
        public void Reset() {
            Sequence = 0L;
            Position = Vector3.zero;
            Velocity = Vector3.zero;
            IsActive = false;
            Mode = 0L;
            Duration = 0f;
            IsDirty = false;
        }
    }
}
