/*
 * Runs one skill cast at a time for a PlayerCharacter through a state machine keyed by strings.
 * Play stores the caster and skill slot, clears isDone and switches to the state named by the
 * slot's StateName; Run then steps the machine on each call until Skill_Idle_start sets isDone
 * again. The public _start and _run methods share per-cast fields such as config, facing, launch
 * and target positions, fire timer and counts, velocity and elapsed, which Init and the
 * Default_start variants fill first, so a start method has to run before its matching run method.
 * Outside raid mode everything spawns locally; in raid mode the host registers each spawn with
 * ClientHandler before playing it, and other clients mostly fall back to idle.
 */
using UnityEngine;

public class SkillController
{
    /// <summary>
    /// Name under which the idle state is registered; the methods below pass the same string as a
    /// literal.
    /// </summary>
    public const string IdleStateName = "eS_Idle";

    /// <summary>
    /// Set once the first constructor has filled states, so later instances skip registration.
    /// </summary>
    private static bool initialized;
    /// <summary>
    /// Shared by every instance. It maps each state name, including the values slots carry in
    /// StateName, to a Lifecycle object, so every controller's machine is handed the same state
    /// objects. Several names map to separate instances of one class.
    /// </summary>
    private static Registry<string, SkillController> states;

    /// <summary>
    /// Each controller has its own machine, bound to it in the constructor. ChangeState feeds it
    /// states from the shared registry.
    /// </summary>
    private StateMachine3<SkillController> stateMachine = new StateMachine3<SkillController>();
    private PlayerCharacter owner;
    private PlayerCharacter.CharacterRole ownerRole;
    private PlayerCharacter.SkillSlot skillSlot;
    private WeaponConfig config;
    /// <summary>
    /// Seconds left until the next volley in the timed run methods. Init sets it to 0, so the first
    /// volley fires on the first run call.
    /// </summary>
    private float fireTimer;
    /// <summary>
    /// Volleys fired so far in this cast. It is also passed to projectiles as an index and widens
    /// the spacing in the Beam and Event6 runs.
    /// </summary>
    private int fireCount;
    /// <summary>
    /// Maximum number of volleys for the cast. Init derives it from ShotCount plus stat
    /// adjustments.
    /// </summary>
    private int fireLimit;
    /// <summary>
    /// While true, Run does nothing. It starts true, so a new controller stays idle until Play is
    /// called.
    /// </summary>
    private bool isDone = true;
    private Vector3 launchPosition = Vector3.zero;
    private Vector3 facing = Vector3.zero;
    /// <summary>
    /// Offset last given to a start or launch-point method. Skill_WheelShot_run adds it to the
    /// owner's current position on each volley.
    /// </summary>
    private Vector3 launchOffset = Vector3.zero;
    private Vector3 startPosition = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    private Vector3 delta = Vector3.zero;
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// What this holds depends on the state: the remaining Duration from Init for BackStep, arc
    /// progress from 0 to 1 for ThrowPuppet, and seconds since launch for Dash.
    /// </summary>
    private float elapsed;
    /// <summary>
    /// Either the puppet being thrown or the character that BackStep picked.
    /// </summary>
    private GameObject targetObject;
    /// <summary>
    /// Set in Skill_StaminaBomb_start and used by Skill_StaminaBomb_run.
    /// </summary>
    private float bombDamage;

    /// <summary>
    /// Read from localPosition, so the result is in the owner's parent space, like every position
    /// this class assigns.
    /// </summary>
    public Vector3 OwnerPosition
    {
        get
        {
            return owner.transform.localPosition;
        }
    }

    public SkillController()
    {
        // Only the first instance builds the shared registry; every later instance reuses it.
        if (!initialized)
        {
            states = new Registry<string, SkillController>();
            states.Add("eS_Idle", new SkillIdleBehaviour());
            states.Add("magma", new DefaultStartBehaviour());
            states.Add("icebomb", new OwnerPosRunBehaviour());
            states.Add("poison", new PresetPlacementSet());
            states.Add("meteo", new RandomPlacementSet());
            states.Add("curvebeam", new MixedPlacementSet());
            states.Add("beam", new BeamSkillSet());
            states.Add("seismicwave", new SeismicSkillSet());
            states.Add("skullmissile", new OwnerPositionSkillHandler());
            states.Add("tornado", new DefaultSkillHandler());
            states.Add("throwrock", new DefaultSkillHandler());
            states.Add("lightning", new LightningSkillSet());
            states.Add("teleport", new TeleportState());
            states.Add("slash", new DefaultSpawnState());
            states.Add("dash", new DashSkillState());
            states.Add("pull", new PullState());
            states.Add("push", new DefaultSkillHandler());
            states.Add("mirror", new MirrorState());
            states.Add("puppet", new PuppetStanceBehaviour());
            states.Add("throwpuppet", new ThrowPuppetBehaviour());
            states.Add("throwaxe", new LaunchPointSpawnBehaviour());
            states.Add("tombstone", new TombStoneSkillBehaviour());
            states.Add("bigmeteo", new DefaultStateBehaviour());
            states.Add("charge", new DashSkillBehaviour());
            states.Add("earthstrike", new EarthStrikeSkillBehaviour());
            states.Add("pullhit", new PullHitSkillHandler());
            states.Add("invincible", new InvincibleSkillHandler());
            states.Add("triplestrike", new BasicSkillHandler());
            states.Add("multiplefireball", new LaunchPointBehaviour());
            states.Add("multipleiceball", new LaunchPointBehaviour());
            states.Add("multiplepoisonball", new LaunchPointBehaviour());
            states.Add("multiplelightningbolt", new LaunchPointBehaviour());
            states.Add("bigfireball", new LaunchPointBehaviour());
            states.Add("bigiceball", new LaunchPointBehaviour());
            states.Add("bigpoisonball", new LaunchPointBehaviour());
            states.Add("biglightningbolt", new LaunchPointBehaviour());
            states.Add("surveillant", new LaunchPointBehaviour());
            states.Add("frostnova", new FromLaunchPointSkillHandler());
            states.Add("longshot", new LaunchPointSkill());
            states.Add("multishot", new LaunchPointSkill());
            states.Add("rainshot", new LaunchPointAltSkill());
            states.Add("wheelshot", new WheelShotSkill());
            states.Add("explosionshot", new LaunchPointSkill());
            states.Add("backstep", new BackStepSkill());
            states.Add("avatar", new AvatarSkill());
            states.Add("berserker", new BerserkerSkill());
            states.Add("focus", new FocusSkill());
            states.Add("useshield", new ShieldSkill());
            states.Add("heal", new HealSkill());
            states.Add("dotheal", new DotHealSkill());
            states.Add("thunderbolt", new DefaultSkillHandler());
            states.Add("bossberserker", new BerserkerSkill());
            states.Add("bosspatience", new ShieldSkill());
            states.Add("frost", new RandomPlacementSet());
            states.Add("poisongas", new DefaultSkillHandler());
            states.Add("roundhammer", new ElevatedPlacementSet());
            states.Add("fireframe", new LaunchPointBehaviour());
            states.Add("bloodsucking", new DefaultSkillHandler());
            states.Add("bunshin", new BunshinSkillHandler());
            states.Add("bloodsuckingbypuppet", new DefaultSkillHandler());
            states.Add("skeleton", new SkeletonSkillHandler());
            states.Add("sworddance", new SwordDanceSkillHandler());
            states.Add("firetornado", new DefaultSkillHandler());
            states.Add("skeletondash", new DashSkillState());
            states.Add("bloodgas", new DefaultSkillHandler());
            states.Add("staminabomb", new StaminaBombSkillHandler());
            states.Add("bossthrowrock", new DefaultSkillHandler());
            states.Add("bossbigmeteo", new DefaultStateBehaviour());
            states.Add("bosscharge", new DashSkillBehaviour());
            states.Add("bossthunderbolt", new DefaultSkillHandler());
            states.Add("eventskill1", new DefaultStateBehaviour());
            states.Add("eventskill2", new OwnerPosRunBehaviour());
            states.Add("eventskill3", new MixedPlacementSet());
            states.Add("eventskill4", new OwnerPositionSkillHandler());
            states.Add("eventskill5", new RandomPlacementSet());
            states.Add("eventskill6", new Event6SkillHandler());
            states.Add("eventskill7", new Event7SkillHandler());
            states.Add("eventskill8", new ActorController());
            states.Add("puppetdash", new DashSkillState());
            states.Add("puppetbigiceball", new LaunchPointBehaviour());
            states.Add("puppetearthstrike", new EarthStrikeSkillBehaviour());

            initialized = true;
        }

        // This binding runs for every instance after the registry exists, so ChangeState on this
        // machine can resolve names.
        stateMachine.Init(this);
    }

    /// <summary>
    /// True in raid mode on a client that is not the host, when the caster belongs to the local
    /// player. Dash uses it to let such a client launch and move its own character.
    /// </summary>
    public bool IsNetLocalPlayer()
    {
        return GameContext.ClientHandler.IsRaidMode() && !GameContext.ClientHandler.IsHost && owner.IsOwnedByLocalPlayer;
    }

    /// <summary>
    /// Each time fireTimer expires, a pair of projectiles leaves the owner's current position plus
    /// launchOffset, one toward -x and one toward +x. With fireLimit 3 and Interval 0.5, pairs
    /// leave at 0, 0.5 and 1.0 seconds, and the next expiry switches to idle.
    /// </summary>
    public void Skill_WheelShot_run()
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer <= 0f)
        {
            if (null != owner && !owner.IsDead && fireCount < fireLimit)
            {
                launchPosition = owner.transform.localPosition + launchOffset;

                // A raid client that is not the host goes straight to idle and spawns nothing.
                if (IsLocalPlay() || IsHostPlay())
                {
                    GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = launchPosition;
                    obj.GetComponent<SkillProjectile>().direction = new Vector3(-1f, 0f, 0f);

                    // In host play the spawn is registered first and the returned id is passed to
                    // HostPlay; otherwise Play runs without an id. Most spawning methods below
                    // repeat this pattern.
                    if (IsHostPlay())
                    {
                        long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, launchPosition, Vector3.left);
                        obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config);
                    }
                    else
                    {
                        obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
                    }

                    obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = launchPosition;
                    obj.GetComponent<SkillProjectile>().direction = new Vector3(1f, 0f, 0f);

                    if (IsHostPlay())
                    {
                        long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, launchPosition, Vector3.right);
                        obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config);
                    }
                    else
                    {
                        obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
                    }

                    fireCount++;
                    // The timer is overwritten rather than added to, so any time a long frame
                    // carried past zero is dropped.
                    fireTimer = skillSlot.Unit.Interval;
                }
                else
                {
                    ChangeState("eS_Idle");
                }
            }
            else
            {
                ChangeState("eS_Idle");
            }
        }
    }

    /// <summary>
    /// Player-side casters (player, player mirror, player skeleton) drain from Enemies; every other
    /// role drains from Allies. Each member within skill Range is hit, and the state returns to
    /// idle in the same call.
    /// </summary>
    public void Skill_Bloodsucking_start()
    {
        Default_start();

        if (IsLocalPlay() || IsHostPlay())
        {
            if (ownerRole == PlayerCharacter.CharacterRole.eT_Player || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerMirror || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerSkeleton)
            {
                for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
                {
                    DrainTarget(GameContext.ClientHandler.Enemies[i]);
                }
            }
            else
            {
                for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
                {
                    DrainTarget(GameContext.ClientHandler.Allies[i]);
                }
            }
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// A target exactly at Range is still hit; only farther targets are skipped. The projectile is
    /// placed at the target's GetTargetPos, so it appears on the target instead of travelling from
    /// the caster.
    /// </summary>
    private void DrainTarget(PlayerCharacter target)
    {
        Vector3 dic = target.transform.localPosition - owner.transform.localPosition;
        if (skillSlot.Unit.Range < dic.magnitude)
        {
            return;
        }

        GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
        obj.transform.localPosition = target.GetTargetPos();

        if (IsHostPlay())
        {
            long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, target.GetTargetPos(), Vector3.zero);
            obj.GetComponent<SkillProjectile>().HostPlay(id, owner, config, true);
        }
        else
        {
            obj.GetComponent<SkillProjectile>().Play(owner, config, true);
        }

        EffectManager.Instance.Show("Effect_BloodHit", target.GetTargetPos());
        SoundManager.Instance.PlaySND("Blood", 0f);
    }

    /// <summary>
    /// Picks the WeaponConfig for the slot, works out fireLimit and facing, and applies cast-time
    /// side effects. The first matching branch wins: a positive Stats2[129] with SkillId 8, or a
    /// positive Stats2[145] with SkillId 27 to 29, looks up ResourceName plus "Bomb". A positive
    /// Stats2[154] with SkillId 54, or a positive Stats2[156] with SkillId 3, looks up ResourceName
    /// plus "Ex". Otherwise the plain ResourceName is used.
    /// </summary>
    private void Init()
    {
        if (0f < owner.Stats2[129] && skillSlot.Unit.SkillId == 8)
        {
            GameDataTables.Instance.SkillParamsByName.TryGetValue(skillSlot.Unit.ResourceName + "Bomb", out config);
        }
        else if (0f < owner.Stats2[145] && (27 <= skillSlot.Unit.SkillId && skillSlot.Unit.SkillId <= 29))
        {
            GameDataTables.Instance.SkillParamsByName.TryGetValue(skillSlot.Unit.ResourceName + "Bomb", out config);
        }
        else if (0f < owner.Stats2[154] && skillSlot.Unit.SkillId == 54)
        {
            GameDataTables.Instance.SkillParamsByName.TryGetValue(skillSlot.Unit.ResourceName + "Ex", out config);
        }
        else if (0f < owner.Stats2[156] && skillSlot.Unit.SkillId == 3)
        {
            GameDataTables.Instance.SkillParamsByName.TryGetValue(skillSlot.Unit.ResourceName + "Ex", out config);
        }
        else
        {
            GameDataTables.Instance.SkillParamsByName.TryGetValue(skillSlot.Unit.ResourceName, out config);
        }

        // A missing config aborts to idle only when ResourceName is non-empty. With an empty name
        // the cast continues, and config holds whatever TryGetValue left in it, which is null on a
        // miss.
        if (string.Empty != skillSlot.Unit.ResourceName && config == null)
        {
            ChangeState("eS_Idle");
            return;
        }

        if (null == owner)
        {
            ChangeState("eS_Idle");
            return;
        }

        fireTimer = 0f;
        fireCount = 0;
        // Worked example: ShotCount 3, SkillId 4 and Stats2[155] of 2.7 give 3 + 2 = 5, because
        // the cast to int truncates. SkillId 54 with a positive Stats2[154] loses one shot, so a
        // ShotCount of 1 becomes 0 and the first run tick goes idle.
        fireLimit = skillSlot.Unit.ShotCount;

        if (0f < owner.Stats2[154] && skillSlot.Unit.SkillId == 54)
        {
            fireLimit--;
        }

        if (0f < owner.Stats2[155])
        {
            if (skillSlot.Unit.SkillId == 4 || skillSlot.Unit.SkillId == 21)
            {
                fireLimit += (int)owner.Stats2[155];
            }
        }

        if (0f < owner.Stats2[199] && skillSlot.Unit.SkillId == 8)
        {
            fireLimit += (int)owner.Stats2[199];
        }

        // The numeric value of the Facing2 enum becomes the x component. Later code uses it as a
        // projectile direction and multiplies it by Range for offsets.
        facing = new Vector3((float)owner.Facing2, 0f, 0f);

        if (skillSlot.Unit.HoldsState)
        {
            // Pairs with SetState(0, false) in Skill_Idle_start; both calls depend on HoldsState.
            owner.SetState(0, true);
        }
        if (skillSlot.Unit.ReleasesDebuff)
        {
            owner.ReleaseDebuff();
        }

        // elapsed starts at the skill Duration, and Skill_BackStep_run counts it down.
        elapsed = skillSlot.Unit.Duration;

        EffectManager.Instance.Show("Effect_DefaultSkill", owner.transform.localPosition);

        if (skillSlot.Unit.SoundName.CompareTo(string.Empty) != 0)
        {
            SoundManager.Instance.PlaySND(skillSlot.Unit.SoundName, 0f);
        }

        // Applies only to skills whose ThumbnailKey is the fire key. A positive Stats2[200] adds
        // buff 31 with 0 and 5, and the effect shows only if the buff was not already present. A
        // positive Stats2[233] adds buff 32 with 1 and 1000000.
        if (0f < owner.Stats2[200] && skillSlot.Unit.ThumbnailKey.CompareTo("#SKILLDESC_THUMBNAIL_FIRE") == 0)
        {
            if (!owner.IsBuff(31))
            {
                EffectManager.Instance.Show("Effect_GreatMeteoCall", owner.GetTargetPos());
            }
            owner.AddBuff(null, 31, 0f, 5f, null);
        }
        if (0f < owner.Stats2[233] && skillSlot.Unit.ThumbnailKey.CompareTo("#SKILLDESC_THUMBNAIL_FIRE") == 0)
        {
            owner.AddBuff(null, 32, 1f, 1000000f, null);
        }
        if (0f < owner.Stats2[235])
        {
            // For SkillId 4 or 21, a positive Stats2[235] is added straight to HP at cast time.
            if (skillSlot.Unit.SkillId == 4 || skillSlot.Unit.SkillId == 21)
            {
                owner.AddHP(owner.Stats2[235]);
            }
        }
    }

    /// <summary>
    /// Each volley spawns two projectiles at launchPosition plus (1, 5) and plus (-1, 5);
    /// launchPosition stays fixed from start. They get indices fireCount*2 and fireCount*2+1, so
    /// volley 0 uses 0 and 1, and volley 1 uses 2 and 3.
    /// </summary>
    public void Skill_Lightning_run()
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer <= 0f)
        {
            if (null != owner && !owner.IsDead && fireCount < fireLimit)
            {
                if (IsLocalPlay() || IsHostPlay())
                {
                    GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = launchPosition + new Vector3(1f, 5f, 0f);

                    if (IsHostPlay())
                    {
                        long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, Vector3.zero);
                        obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config, fireCount * 2, true);
                    }
                    else
                    {
                        obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config, fireCount * 2, true);
                    }

                    obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = launchPosition + new Vector3(-1f, 5f, 0f);

                    if (IsHostPlay())
                    {
                        long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, Vector3.zero);
                        obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config, fireCount * 2 + 1, true);
                    }
                    else
                    {
                        obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config, fireCount * 2 + 1, true);
                    }

                    fireCount++;
                    fireTimer = skillSlot.Unit.Interval;
                }
                else
                {
                    ChangeState("eS_Idle");
                }
            }
            else
            {
                ChangeState("eS_Idle");
            }
        }
    }

    public void FSM_eS_Beam_run()
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer > 0f)
        {
            return;
        }

        // Every way to end the cast is folded into one check here: no owner, a dead owner, the
        // volley limit, or a client that is neither local nor host.
        if (null == owner || owner.IsDead || fireCount >= fireLimit || !(IsLocalPlay() || IsHostPlay()))
        {
            ChangeState("eS_Idle");
            return;
        }

        // The pair widens with each volley. fireCount 0, 1 and 2 place the pair at x ±1.5, ±2.2
        // and ±2.9 from launchPosition, 5 units up, with the +x side spawned first.
        float spread = 1.5f + fireCount * 0.7f;
        for (int side = 1; side >= -1; side -= 2)
        {
            GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
            obj.transform.localPosition = launchPosition + new Vector3(side * spread, 5f, 0f);

            if (IsHostPlay())
            {
                long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, Vector3.zero);
                obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config);
            }
            else
            {
                obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
            }
        }

        fireCount++;
        fireTimer = skillSlot.Unit.Interval;
    }

    /// <summary>
    /// Same timing as the Beam run. Each volley sends one projectile toward -x and one toward +x
    /// from launchPosition, and the host registers the direction with each spawn.
    /// </summary>
    public void FSM_eS_SeismicWave_run()
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer > 0f)
        {
            return;
        }

        if (null == owner || owner.IsDead || fireCount >= fireLimit || !(IsLocalPlay() || IsHostPlay()))
        {
            ChangeState("eS_Idle");
            return;
        }

        for (int side = -1; side <= 1; side += 2)
        {
            GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
            obj.transform.localPosition = launchPosition;
            obj.GetComponent<SkillProjectile>().direction = new Vector3(side, 0f, 0f);

            if (IsHostPlay())
            {
                long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, new Vector3(side, 0f, 0f));
                obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config);
            }
            else
            {
                obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
            }
        }

        fireCount++;
        fireTimer = skillSlot.Unit.Interval;
    }

    /// <summary>
    /// Adds buff 10 to the caster with Power+Reach and Duration+BaseSpeed. For a player caster,
    /// every living ally whose Leader is the caster and which has a special role or is in companion
    /// state gets the same buff. The state goes idle in the same call.
    /// </summary>
    public void Skill_Berserker_start()
    {
        Default_start();
        EffectManager.Instance.Show("Effect_Berserker", owner);
        owner.AddBuff(skillSlot, 10, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);

        if (owner.IsPlayer)
        {
            PlayerCharacter target = null;
            for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
            {
                target = GameContext.ClientHandler.Allies[i];
                if (null != target && !target.IsDead && null != target.Leader && target.Leader == owner)
                {
                    if (target.IsSpecialRole || target.IsCompanionState)
                    {
                        EffectManager.Instance.Show("Effect_Berserker", target);
                        target.AddBuff(skillSlot, 10, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
                    }
                }
            }
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Ends the cast, because isDone stops Run from stepping the machine. The HoldsState check
    /// undoes what Init set. skillSlot is null before the first Play, which the null check allows
    /// for.
    /// </summary>
    public void Skill_Idle_start()
    {
        isDone = true;

        if (skillSlot != null && skillSlot.Unit.HoldsState)
        {
            owner.SetState(0, false);
        }
    }

    public void Skill_StaminaBomb_start()
    {
        Default_start();

        // dr is a fraction of current HP, set by Power+Reach. With HP 200 and a sum of 0.25, the
        // owner drops to 150 and bombDamage falls between 100 and 200, since the float
        // Random.Range can return either end.
        float dr = owner.CurrentHp * (skillSlot.Unit.Power + skillSlot.Reach);
        owner.SetHealth(owner.CurrentHp - dr);
        bombDamage = dr * UnityEngine.Random.Range(2f, 4f);
    }

    /// <summary>
    /// Fires once on the first run call and then goes idle; clients that are neither local nor host
    /// skip the spawn. PlayWithDamage carries bombDamage over from start, and no host registration
    /// happens here.
    /// </summary>
    public void Skill_StaminaBomb_run()
    {
        if (IsLocalPlay() || IsHostPlay())
        {
            GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
            obj.transform.localPosition = launchPosition;
            obj.GetComponent<SkillProjectile>().direction = facing;
            obj.GetComponent<SkillProjectile>().Offset2 = facing * skillSlot.Unit.Range;
            obj.GetComponent<SkillProjectile>().PlayWithDamage(owner, skillSlot, config, bombDamage);
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Heals the caster at once. For a player with a positive Stats2[165], it also heals led
    /// companions by the same amount and damages enemies near the caster.
    /// </summary>
    public void Skill_Heal_start()
    {
        Default_start();

        EffectManager.Instance.Show("Effect_Heal", owner);

        float damage = 0f;
        float adam = 0f;
        if (owner.IsPlayer && skillSlot.IsAdvantageWeapon(owner.WeaponKind))
        {
            damage = skillSlot.Unit.AdvantageBonus;
        }

        if (0f < owner.Stats2[106])
        {
            adam += owner.Stats2[106];
        }
        if (0f < owner.Stats2[182])
        {
            adam += owner.Stats2[182];
        }

        float healAmount = 0f;
        // healAmount is BaseDamage * (Power + Reach + weapon bonus + Stats2[106] + Stats2[182]),
        // then scaled by 1 - Stats2[163]. Example: BaseDamage 100, Power 0.5, Reach 0.1, a bonus
        // of 0.2 and no stats give 80; a Stats2[163] of 0.25 lowers it to 60.
        healAmount = owner.BaseDamage * (skillSlot.Unit.Power + skillSlot.Reach + damage + adam);
        if (0f < owner.Stats2[163])
        {
            healAmount = healAmount * (1f - owner.Stats2[163]);
        }

        owner.AddHP(healAmount);

        if (owner.IsPlayer && 0f < owner.Stats2[165])
        {
            EffectManager.Instance.Show("Effect_HealExplosion", owner.GetTargetPos());

            PlayerCharacter ttarget = null;
            for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
            {
                ttarget = GameContext.ClientHandler.Allies[i];
                if (null != ttarget && !ttarget.IsDead && null != ttarget.Leader && ttarget.Leader == owner)
                {
                    if (ttarget.IsSpecialRole || ttarget.IsCompanionState)
                    {
                        EffectManager.Instance.Show("Effect_Heal", ttarget);
                        ttarget.AddHP(healAmount);
                    }
                }
            }

            WeaponConfig tt = null;
            GameDataTables.Instance.SkillParamsByName.TryGetValue("HealDamage", out tt);
            if (tt != null)
            {
                // The damage source for ApplyDamageEx is a SkillProjectile filled by SetInfo from
                // the "HealDamage" config; nothing is instantiated or placed for it.
                SkillProjectile dmgInfo = new SkillProjectile();
                dmgInfo.SetInfo(owner, skillSlot, tt);

                for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
                {
                    PlayerCharacter target = GameContext.ClientHandler.Enemies[i];

                    if (null != target && !target.IsDead)
                    {
                        float sqrMagnitude = (owner.transform.localPosition - target.transform.localPosition).sqrMagnitude;
                        // A squared distance under 64 means within 8 units of the caster.
                        if (sqrMagnitude < 64f)
                        {
                            // When ApplyDamageEx returns true, ApplyExp is called for the caster.
                            // Otherwise a positive Stats2[183] adds buff 12 to the target, passing
                            // that stat and the caster.
                            if (target.ApplyDamageEx(dmgInfo, 0f))
                            {
                                owner.ApplyExp(target);
                            }
                            else
                            {
                                if (0f < owner.Stats2[183])
                                {
                                    target.AddBuff(skillSlot, 12, 0f, owner.Stats2[183], owner);
                                }
                            }

                            EffectManager.Instance.Show("Effect_HealDamage", target.GetTargetPos());
                            SoundManager.Instance.PlaySND("Blood", 0f);
                        }
                    }
                }
            }
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Player-side casters pull at most 7 enemies within Range; the comparison uses squared
    /// distance, so an enemy exactly at Range counts. Other roles pull every ally within Range. A
    /// projectile then spawns at the caster. A positive Stats2[153] adds the "PullExplosion" burst,
    /// and "PullExplosionHalf" follows when Stats2[160] is also positive. These bursts use Play
    /// even in host play.
    /// </summary>
    public void Skill_PullHit_start()
    {
        Default_start();

        if (IsLocalPlay() || IsHostPlay())
        {
            Vector3 dic = Vector3.zero;
            int count = 0;
            PlayerCharacter target = null;

            if (ownerRole == PlayerCharacter.CharacterRole.eT_Player || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerMirror || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerSkeleton)
            {
                for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
                {
                    target = GameContext.ClientHandler.Enemies[i];
                    dic = target.transform.localPosition - owner.transform.localPosition;
                    if (dic.sqrMagnitude <= Mathf.Pow(skillSlot.Unit.Range, 2f))
                    {
                        count++;
                        target.Pull(owner);
                        if (7 <= count)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
                {
                    target = GameContext.ClientHandler.Allies[i];
                    dic = target.transform.localPosition - owner.transform.localPosition;
                    if (dic.sqrMagnitude <= Mathf.Pow(skillSlot.Unit.Range, 2f))
                    {
                        target.Pull(owner);
                    }
                }
            }

            GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
            obj.transform.localPosition = owner.transform.localPosition;

            if (IsHostPlay())
            {
                long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, Vector3.zero);
                obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config);
            }
            else
            {
                obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
            }

            if (0f < owner.Stats2[153])
            {
                WeaponConfig skill = null;
                if (GameDataTables.Instance.SkillParamsByName.TryGetValue("PullExplosion", out skill))
                {
                    obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + skill.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = owner.GetTargetPos();
                    obj.GetComponent<SkillProjectile>().Play(owner, skill, true);
                    if (0f < owner.Stats2[160])
                    {
                        if (GameDataTables.Instance.SkillParamsByName.TryGetValue("PullExplosionHalf", out skill))
                        {
                            obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + skill.FireSound, GameContext.MainCanvasObject);
                            obj.transform.localPosition = owner.GetTargetPos();
                            obj.GetComponent<SkillProjectile>().Play(owner, skill, true);
                        }
                    }
                }
            }
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Only one eT_Mirror character may exist in the scene, so an existing one cancels the cast.
    /// FindObjectsOfType scans the whole scene on each cast. The copy uses the prefab named by the
    /// owner's Data.Sound and appears 2 units above the caster.
    /// </summary>
    public void FSM_eS_Mirror_start()
    {
        Default_start();

        if (IsLocalPlay() || IsHostPlay())
        {
            PlayerCharacter[] objs = UnityEngine.Object.FindObjectsOfType<PlayerCharacter>();

            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].Role == PlayerCharacter.CharacterRole.eT_Mirror)
                {
                    ChangeState("eS_Idle");
                    return;
                }
            }

            string characterPrefabName = owner.Data.Sound;

            GameObject obj = CacheManager.Instance.Instantiate("Characters/Prefabs/" + characterPrefabName, GameContext.MainCanvasObject);
            obj.transform.localPosition = owner.transform.localPosition + new Vector3(0f, 2f, 0f);

            if (IsHostPlay())
            {
                long id = GameContext.ClientHandler.AddSpawnObject(1, owner.Data.Index, obj.transform.localPosition, Vector3.zero);
                obj.GetComponent<PlayerCharacter>().NetInitMirror(id, owner.Data);
            }
            else
            {
                obj.GetComponent<PlayerCharacter>().InitMirror(owner.Data);
            }
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Adds buff 16 with Power+Reach, plus Stats2[99] when that stat is positive, for
    /// Duration+BaseSpeed.
    /// </summary>
    public void Skill_UseShield_start()
    {
        Default_start();

        EffectManager.Instance.Show("Effect_Shield", owner);

        if (0f < owner.Stats2[99])
        {
            owner.AddBuff(skillSlot, 16, skillSlot.Unit.Power + skillSlot.Reach + owner.Stats2[99], skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
        }
        else
        {
            owner.AddBuff(skillSlot, 16, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Adds buff 13 with Power+Reach, plus Stats2[105] when positive, and then scales the owner to
    /// 2.5.
    /// </summary>
    public void Skill_Avatar_start()
    {
        Default_start();

        EffectManager.Instance.Show("Effect_Avatar", owner);

        if (0f < owner.Stats2[105])
        {
            owner.AddBuff(skillSlot, 13, skillSlot.Unit.Power + skillSlot.Reach + owner.Stats2[105], skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
        }
        else
        {
            owner.AddBuff(skillSlot, 13, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
        }
        owner.SetScaleTo(2.5f);

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Only player casters use slot values. Any other caster gets buff 7 with fixed values 0 and 3
    /// and the boss effect.
    /// </summary>
    public void Skill_Invincible_start()
    {
        Default_start();

        if (owner.IsPlayer)
        {
            EffectManager.Instance.Show("Effect_Invincible", owner);
            owner.AddBuff(skillSlot, 7, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
        }
        else
        {
            EffectManager.Instance.Show("Effect_InvincibleForBoss", owner);
            owner.AddBuff(skillSlot, 7, 0f, 3f, null);
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Spreads a heal over time. healPercenet is (Power + Reach + weapon bonus + Stats2[106] +
    /// Stats2[182]) / dtime, then scaled by 1 - Stats2[163]. With a sum of 0.6 and a dtime of 6,
    /// buff 15 is added with 0.1 and 6. A player caster gives the same buff to led companions,
    /// using the same checks as Berserker.
    /// </summary>
    public void Skill_DotHeal_start()
    {
        Default_start();

        float damage = 0f;
        float adam = 0f;
        float healPercenet = 0f;
        float dtime = 0f;

        if (owner.IsPlayer && skillSlot.IsAdvantageWeapon(owner.WeaponKind))
        {
            damage = skillSlot.Unit.AdvantageBonus;
        }

        dtime = skillSlot.Unit.Duration + skillSlot.BaseSpeed;
        if (0f < owner.Stats2[106])
        {
            adam += owner.Stats2[106];
        }
        if (0f < owner.Stats2[182])
        {
            adam += owner.Stats2[182];
        }
        healPercenet = (skillSlot.Unit.Power + skillSlot.Reach + damage + adam) / dtime;
        if (0f < owner.Stats2[163])
        {
            healPercenet = healPercenet * (1f - owner.Stats2[163]);
        }

        owner.AddBuff(skillSlot, 15, healPercenet, dtime, null);

        if (owner.IsPlayer)
        {
            PlayerCharacter target = null;
            for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
            {
                target = GameContext.ClientHandler.Allies[i];
                if (null != target && !target.IsDead && null != target.Leader && target.Leader == owner)
                {
                    if (target.IsSpecialRole || target.IsCompanionState)
                    {
                        target.AddBuff(skillSlot, 15, healPercenet, dtime, null);
                    }
                }
            }
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Replaces the player's clone. The first eT_PlayerMirror found in Allies is killed, then a new
    /// PlayerMirror spawns at the caster. The caster gets buff 7 with 0 and 1, and the two are
    /// pushed apart.
    /// </summary>
    public void Skill_Bunshin_start()
    {
        Default_start();

        if (IsLocalPlay() || IsHostPlay())
        {
            PlayerCharacter target = null;
            for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
            {
                target = GameContext.ClientHandler.Allies[i];
                if (target.Role == PlayerCharacter.CharacterRole.eT_PlayerMirror)
                {
                    target.Kill();
                    break;
                }
            }

            GameObject obj = CacheManager.Instance.Instantiate("Characters/Prefabs/PlayerMirror", GameContext.MainCanvasObject);
            obj.transform.localPosition = owner.transform.localPosition;

            if (IsHostPlay())
            {
                long id = GameContext.ClientHandler.AddSpawnObject(4, 0, obj.transform.localPosition, Vector3.zero);
                obj.GetComponent<PlayerCharacter>().NetInitPlayerMirror(id, owner, skillSlot);
            }
            else
            {
                obj.GetComponent<PlayerCharacter>().InitPlayerMirror(owner, skillSlot);
            }

            owner.AddBuff(skillSlot, 7, 0f, 1f, null);
            targetPosition = owner.transform.localPosition;

            // side is -1 when facing left. The owner moves 1 unit against its facing and the clone
            // 1 unit along it, so a caster facing left goes to +x and its clone to -x.
            float side = owner.Facing2 == PlayerCharacter.FacingDirection.eD_Left ? -1f : 1f;
            owner.PushTo(targetPosition + side * Vector3.left, 1.5f);
            obj.GetComponent<PlayerCharacter>().PushTo(targetPosition + side * Vector3.right, 1.5f);
        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Kills every ally in companion state, then spawns ShotCount skeletons from ResourceName, plus
    /// one more when Stats2[137] is positive. Each skeleton gets its loop index as an argument.
    /// </summary>
    public void Skill_Skeleton_start()
    {
        Default_start();

        if (IsLocalPlay() || IsHostPlay())
        {
            PlayerCharacter target = null;
            for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
            {
                target = GameContext.ClientHandler.Allies[i];
                if (target.IsCompanionState)
                {
                    target.Kill();
                }
            }

            GameObject obj = null;
            float mx = 0f;
            int callCount = skillSlot.Unit.ShotCount;

            if (0f < owner.Stats2[137])
            {
                callCount++;
            }

            for (int i = 0; i < callCount; i++)
            {
                obj = CacheManager.Instance.Instantiate("Characters/Prefabs/" + skillSlot.Unit.ResourceName, GameContext.MainCanvasObject);
                obj.transform.localPosition = owner.transform.localPosition;

                if (IsHostPlay())
                {
                    long id = GameContext.ClientHandler.AddSpawnObject(8, 0, owner.transform.localPosition, Vector3.zero);
                    obj.GetComponent<PlayerCharacter>().NetInitPlayerSkeleton(id, owner, skillSlot, i);
                }
                else
                {
                    obj.GetComponent<PlayerCharacter>().InitPlayerSkeleton(owner, skillSlot, i);
                }

                // The first skeleton goes 1 unit to +x; each later one goes i units to -x with a
                // second argument of 1.5*i. For three skeletons that gives +1, -1 and -2 with 1.5,
                // 1.5 and 3.0.
                if (i == 0)
                {
                    mx = 1f;
                    obj.GetComponent<PlayerCharacter>().PushTo(owner.transform.localPosition + mx * Vector3.right, 1.5f);
                }
                else
                {
                    mx = -i;
                    obj.GetComponent<PlayerCharacter>().PushTo(owner.transform.localPosition + mx * Vector3.right, 1.5f * i);
                }
            }

        }

        ChangeState("eS_Idle");
    }

    /// <summary>
    /// Sums +1 for each enemy within range at or to the right of the caster and -1 for each one to
    /// the left. A boss in range returns its own side immediately. Example: enemies at dx -3, 2 and
    /// 4 give +1 (right), and two on each side give 0.
    /// </summary>
    private int GetDirectionByTargetGroup(float range)
    {
        int direction = 0;

        for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
        {
            PlayerCharacter target = GameContext.ClientHandler.Enemies[i];
            Vector3 dic = target.transform.localPosition - owner.transform.localPosition;
            if (dic.sqrMagnitude > Mathf.Pow(range, 2f))
            {
                continue;
            }

            int side = dic.x < 0f ? -1 : 1;
            if (target.Role == PlayerCharacter.CharacterRole.eT_BOSS)
            {
                return side;
            }
            direction += side;
        }

        return direction;
    }

    /// <summary>
    /// Same selection as PullHit, but the cap is 6 enemies and no projectile spawns at the caster.
    /// Only the optional explosions are created.
    /// </summary>
    public void FSM_eS_Pull_start()
    {
        Default_start();

        Vector3 dic = Vector3.zero;
        int count = 0;
        PlayerCharacter target = null;

        if (IsLocalPlay() || IsHostPlay())
        {
            if (ownerRole == PlayerCharacter.CharacterRole.eT_Player || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerMirror || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerSkeleton)
            {
                for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
                {
                    target = GameContext.ClientHandler.Enemies[i];
                    dic = target.transform.localPosition - owner.transform.localPosition;
                    if (dic.sqrMagnitude <= Mathf.Pow(skillSlot.Unit.Range, 2f))
                    {
                        count++;
                        target.Pull(owner);
                        if (6 <= count)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
                {
                    target = GameContext.ClientHandler.Allies[i];
                    dic = target.transform.localPosition - owner.transform.localPosition;
                    if (dic.sqrMagnitude <= Mathf.Pow(skillSlot.Unit.Range, 2f))
                    {
                        target.Pull(owner);
                    }
                }
            }

            if (0f < owner.Stats2[153])
            {
                GameObject obj = null;
                WeaponConfig skill = null;

                if (GameDataTables.Instance.SkillParamsByName.TryGetValue("PullExplosion", out skill))
                {
                    obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + skill.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = owner.GetTargetPos();
                    obj.GetComponent<SkillProjectile>().Play(owner, skill, true);
                    if (0f < owner.Stats2[160])
                    {
                        if (GameDataTables.Instance.SkillParamsByName.TryGetValue("PullExplosionHalf", out skill))
                        {
                            obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + skill.FireSound, GameContext.MainCanvasObject);
                            obj.transform.localPosition = owner.GetTargetPos();
                            obj.GetComponent<SkillProjectile>().Play(owner, skill, true);
                        }
                    }
                }
            }
        }


        ChangeState("eS_Idle");

    }

    public void FSM_eS_Teleport_start()
    {
        Default_start();

        startPosition = owner.transform.localPosition;
        // The ray runs along facing for Range + 0.5 against the Wall layer. A hit sets the
        // destination to the hit point, converted into MainCanvasObject's local space with z at 0.
        // Without a hit, the destination is Range along facing.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(startPosition.x, startPosition.y), facing, skillSlot.Unit.Range + 0.5f, 1 << LayerMask.NameToLayer("Wall"));

        if (null != hit.collider)
        {
            Vector3 pos = GameContext.MainCanvasObject.transform.InverseTransformPoint(hit.point.x, hit.point.y, 0f);

            targetPosition.x = pos.x;
            targetPosition.y = pos.y;
            targetPosition.z = 0f;
        }
        else
        {
            targetPosition = owner.transform.localPosition + facing * skillSlot.Unit.Range;
        }

        // The move happens entirely in this call, and the state goes idle at the end of it;
        // FSM_eS_Teleport_run has no body.
        elapsed = 1f;

        startPosition = owner.transform.localPosition;
        // Only local and host play move the owner; the effects show on every client.
        if (IsLocalPlay() || IsHostPlay())
        {
            owner.transform.localPosition = targetPosition;
        }

        EffectManager.Instance.Show("Effect_Teleport", startPosition);
        EffectManager.Instance.Show("Effect_Teleport", targetPosition);
        ChangeState("eS_Idle");
    }

    public void ThrowPuppet_start()
    {
        Default_start();

        if (IsLocalPlay() || IsHostPlay())
        {
            // The cast is cancelled only when more than 10 puppets already exist, so a count of 10
            // still allows one more.
            if (10 < GameContext.ClientHandler.PuppetCount)
            {
                ChangeState("eS_Idle");
                return;
            }

            MonsterData puppeetInfo = null;
            if (GameDataTables.Instance.ItemInfos.TryGetValue(1033, out puppeetInfo))
            {
                // The puppet uses entry 1033 of ItemInfos and starts 2 units above the caster.
                targetObject = CacheManager.Instance.Instantiate("Characters/Prefabs/" + puppeetInfo.Sound, GameContext.MainCanvasObject);
                targetObject.transform.localPosition = owner.transform.localPosition + new Vector3(0f, 2f, 0f);

                if (IsHostPlay())
                {
                    long id = GameContext.ClientHandler.AddSpawnObject(1, 1033, targetObject.transform.localPosition, Vector3.zero);
                    targetObject.GetComponent<PlayerCharacter>().NetInitPuppet(id, owner, puppeetInfo, Vector3.one * puppeetInfo.Wander, 0);
                }
                else
                {
                    targetObject.GetComponent<PlayerCharacter>().InitPuppet(owner, puppeetInfo, Vector3.one * puppeetInfo.Wander, 0);
                }

                startPosition = owner.transform.localPosition;
                // The landing x comes from a random ally, kept at the owner's height and depth;
                // with no allies the puppet lands back at the owner.
                if (0 < GameContext.ClientHandler.Allies.Count)
                {
                    int targetNumber = UnityEngine.Random.Range(0, GameContext.ClientHandler.Allies.Count);
                    targetPosition = GameContext.ClientHandler.Allies[targetNumber].transform.localPosition;
                    targetPosition.y = owner.transform.localPosition.y;
                    targetPosition.z = owner.transform.localPosition.z;
                }
                else
                {
                    targetPosition = owner.transform.localPosition;
                }

                // The int overload of Random.Range excludes its maximum, so the jitter runs from
                // -1.0 to 0.9 in steps of 0.1.
                targetPosition = targetPosition + new Vector3(UnityEngine.Random.Range(-10, 10) * 0.1f, 0f, 0f);

                // In this state, velocity only feeds the arc argument in ThrowPuppet_run.
                velocity = targetPosition - startPosition;
            }
            elapsed = 0f;
        }
        else
        {
            ChangeState("eS_Idle");
        }
    }

    /// <summary>
    /// Moves the puppet along an arc from startPosition to targetPosition as elapsed goes from 0 to
    /// 1, which takes about one second. The clamp comes before the position is set, so the last
    /// frame lands exactly at 1. The arc argument is 3 + 0.1 * distance, so a 20-unit throw gives
    /// 5.
    /// </summary>
    public void ThrowPuppet_run()
    {
        if (null != targetObject)
        {
            elapsed += Time.deltaTime;
            if (1f < elapsed)
            {
                elapsed = 1f;
                ChangeState("eS_Idle");
            }

            targetObject.transform.localPosition = TrajectoryMath.MathArcPos(startPosition, targetPosition, elapsed, 3f + velocity.magnitude * 0.1f);
        }
    }

    public void Puppet_start()
    {
        Default_start();

        // Only allowed outside raid mode, and only while Enemies is empty.
        if (GameContext.ClientHandler.IsRaidMode())
        {
            ChangeState("eS_Idle");
            return;
        }

        if (0 < GameContext.ClientHandler.Enemies.Count)
        {
            ChangeState("eS_Idle");
            return;
        }

        // count is 1 to 4, and the switch tests count rather than i, so all puppets from one cast
        // come from the same slice of randid: 1 uses indices 0–1, 2 uses 2–4, 3 uses 5–6, and 4
        // uses 7–9. With 3, id is drawn only while it is still 0, so all three share the first
        // draw.
        int count = UnityEngine.Random.Range(1, 5);
        MonsterData tInfo = null;
        GameObject obj = null;
        int id = 0;
        int[] randid = new int[10] { 1000, 1001, 1002, 1003, 1004, 1005, 1005, 1007, 1008, 1009 };

        for (int i = 0; i < count; i++)
        {
            switch (count)
            {
                case 1:
                    id = randid[UnityEngine.Random.Range(0, 2)];
                    break;
                case 2:
                    id = randid[UnityEngine.Random.Range(2, 5)];
                    break;
                case 3:
                    if (id == 0)
                    {
                        id = randid[UnityEngine.Random.Range(5, 7)];
                    }
                    break;
                default:
                    id = randid[UnityEngine.Random.Range(7, 10)];
                    break;
            }

            if (GameDataTables.Instance.ItemInfos.TryGetValue(id, out tInfo))
            {
                obj = CacheManager.Instance.Instantiate("Characters/Prefabs/" + tInfo.Sound, GameContext.MainCanvasObject);
                obj.transform.localPosition = owner.transform.localPosition + new Vector3(0f, 2f, 0f);
                // Spawned with InitPuppet only; raid mode was excluded above, so there is no host
                // registration.
                obj.GetComponent<PlayerCharacter>().InitPuppet(owner, tInfo, Vector3.one * tInfo.Wander, 0);
            }
        }

        ChangeState("eS_Idle");
    }

    public void Skill_Focus_start()
    {
        Default_start();

        EffectManager.Instance.Show("Effect_Focus", owner);

        // Adds buff 14 with Power+Reach for Duration+BaseSpeed, and copies it to led companions
        // using the same checks as Berserker.
        owner.AddBuff(skillSlot, 14, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);

        if (owner.IsPlayer)
        {
            PlayerCharacter target = null;
            for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
            {
                target = GameContext.ClientHandler.Allies[i];
                if (null != target && !target.IsDead && null != target.Leader && target.Leader == owner)
                {
                    if (target.IsSpecialRole || target.IsCompanionState)
                    {
                        EffectManager.Instance.Show("Effect_Focus", target);
                        target.AddBuff(skillSlot, 14, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);
                    }
                }
            }
        }

        ChangeState("eS_Idle");
    }

    public void Skill_SwordDance_start()
    {
        Default_start();
        EffectManager.Instance.Show("Effect_SwordDance", owner);
        // Adds buff 25 with Power+Reach for Duration+BaseSpeed to the caster only.
        owner.AddBuff(skillSlot, 25, skillSlot.Unit.Power + skillSlot.Reach, skillSlot.Unit.Duration + skillSlot.BaseSpeed, null);

        ChangeState("eS_Idle");
    }

    public void Skill_RoundHammer()
    {

    }

    /// <summary>
    /// Spawns only outside raid mode; in raid mode, the host included, the first expiry goes idle.
    /// Each projectile starts 1.5 units below launchPosition and travels along facing.
    /// </summary>
    public void Skill_Event7_run()
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer <= 0f)
        {
            if (null != owner && !owner.IsDead && fireCount < fireLimit)
            {
                if (IsLocalPlay())
                {
                    GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = launchPosition + new Vector3(0f, -1.5f, 0f);
                    obj.GetComponent<SkillProjectile>().direction = facing;
                    obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);

                    fireCount++;
                    fireTimer = skillSlot.Unit.Interval;
                }
                else
                {
                    ChangeState("eS_Idle");
                }
            }
            else
            {
                ChangeState("eS_Idle");
            }
        }
    }

    /// <summary>
    /// Does nothing between casts, so callers can call it every frame.
    /// </summary>
    public void Run()
    {
        if (isDone)
        {
            return;
        }

        stateMachine.Run();
    }

    public void FSM_eS_Pull_run()
    {
    }

    public void FSM_eS_Teleport_run()
    {
    }

    /// <summary>
    /// If the registry is missing or the name is not registered, the call is silently ignored and
    /// the machine keeps its current state.
    /// </summary>
    private void ChangeState(string stateName)
    {
        if (null == states)
        {
            return;
        }
        Lifecycle<SkillController> state = states.Get(stateName);
        if (null == state)
        {
            return;
        }
        stateMachine.ChangeState(state);
    }

    public void Default_run()
    {
        // Uses launchPosition as fixed at start, so projectiles do not follow the owner after
        // that.
        Default_run(launchPosition);
    }

    public void Skill_TombStone()
    {
        Init();
        // The launch point sits 1 unit along facing and 1 unit up, measured from the owner's
        // launch point.
        launchOffset = new Vector3(facing.x, 1f, 0f);
        launchPosition = owner.GetLaunchPointInParent(GameContext.MainCanvasObject, launchOffset);
    }

    /// <summary>
    /// Adds the offset to the owner's position on each volley, so the spawn point follows the
    /// caster as it moves.
    /// </summary>
    public void Default_ownerpos_run(Vector3 offset)
    {
        if (null != owner)
        {
            Default_run(OwnerPosition + offset);
        }
        else
        {
            ChangeState("eS_Idle");
        }
    }

    /// <summary>
    /// Only roles other than eT_Player wait here, counting down elapsed (set from Duration by Init)
    /// before going idle. Player-side casters have already gone idle in start.
    /// </summary>
    public void Skill_BackStep_run()
    {
        if (ownerRole != PlayerCharacter.CharacterRole.eT_Player)
        {
            elapsed -= Time.deltaTime;

            if (elapsed <= 0f)
            {
                ChangeState("eS_Idle");
            }
        }
    }

    public void Skill_EarthStrike_start()
    {
        Init();

        // Heavy gravity pulls the caster down quickly; Skill_EarthStrike_run restores a
        // gravityScale of 3 on landing.
        owner.GetComponent<Rigidbody2D>().gravityScale = 30f;

        startPosition = owner.transform.localPosition;
        if (IsLocalPlay() || IsHostPlay())
        {
            // The ray starts at the world position and looks 20 units down on the Ground layer.
            // The hit point is converted into canvas-local space. On a miss, targetPosition keeps
            // its previous value.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(owner.transform.position.x, owner.transform.position.y), Vector3.down, 20f, 1 << LayerMask.NameToLayer("Ground"));

            if (null != hit.collider)
            {
                Vector3 pos = GameContext.MainCanvasObject.transform.InverseTransformPoint(hit.point.x, hit.point.y, 0f);
                targetPosition.x = pos.x;
                targetPosition.y = pos.y;
                targetPosition.z = 0f;
            }
        }
    }

    public void Skill_EarthStrike_run()
    {
        if (null == owner)
        {
            ChangeState("eS_Idle");
            return;
        }

        // Waits until the owner is grounded, then spawns the strike at the owner's x and the
        // ground height found at start.
        if (owner.IsGrounded)
        {
            if (IsLocalPlay() || IsHostPlay())
            {
                GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                obj.transform.localPosition = new Vector3(owner.transform.localPosition.x, targetPosition.y, owner.transform.localPosition.z);

                if (IsHostPlay())
                {
                    long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, Vector3.zero);
                    obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config);
                }
                else
                {
                    obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
                }
            }

            owner.GetComponent<Rigidbody2D>().gravityScale = 3f;
            ChangeState("eS_Idle");
        }
    }

    /// <summary>
    /// Jumps behind the nearest target in front of the caster. Player-side casters consider enemies
    /// on the facing side within Range; other roles consider every ally within Range, in any
    /// direction.
    /// </summary>
    public void Skill_BackStep_start()
    {
        Default_start();

        float distance = skillSlot.Unit.Range;
        targetObject = null;
        startPosition = owner.transform.localPosition;

        if (IsLocalPlay() || IsHostPlay())
        {
            if (ownerRole == PlayerCharacter.CharacterRole.eT_Player || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerMirror || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerSkeleton)
            {
                PlayerCharacter target = null;
                for (int i = 0; i < GameContext.ClientHandler.Enemies.Count; i++)
                {
                    target = GameContext.ClientHandler.Enemies[i];
                    delta = target.transform.localPosition - startPosition;
                    if (facing.x < 0f)
                    {
                        if (0f <= delta.x)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (delta.x < 0f)
                        {
                            continue;
                        }
                    }
                    // distance shrinks with each match, so only a closer target replaces the
                    // current one. A boss that becomes the current pick ends the search.
                    if (delta.magnitude < distance)
                    {
                        distance = delta.magnitude;
                        targetObject = target.gameObject;
                        if (target.Role == PlayerCharacter.CharacterRole.eT_BOSS)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < GameContext.ClientHandler.Allies.Count; i++)
                {
                    delta = GameContext.ClientHandler.Allies[i].transform.localPosition - startPosition;
                    if (delta.magnitude < distance)
                    {
                        distance = delta.magnitude;
                        targetObject = GameContext.ClientHandler.Allies[i].gameObject;
                    }
                }
            }

            // With no target, the teleport effect shows Range ahead, the owner stays put, and the
            // cast goes idle.
            if (null == targetObject)
            {
                EffectManager.Instance.Show("Effect_Teleport", startPosition + (facing * skillSlot.Unit.Range));
                ChangeState("eS_Idle");
                return;
            }

            // The destination is 1.5 units behind the target, judged by the target's facing, and
            // the caster is turned the same way as the target.
            if (targetObject.GetComponent<PlayerCharacter>().Facing2 == PlayerCharacter.FacingDirection.eD_Left)
            {
                targetPosition = targetObject.transform.localPosition + new Vector3(1.5f, 0f, 0f);
                owner.ChangeDirection(PlayerCharacter.FacingDirection.eD_Left, false);
            }
            else
            {
                targetPosition = targetObject.transform.localPosition + new Vector3(-1.5f, 0f, 0f);
                owner.ChangeDirection(PlayerCharacter.FacingDirection.eD_Right, false);
            }

            // If a wall lies between the caster and the target within the search distance, the
            // caster is placed on the target's own position instead of behind it.
            if (null != Physics2D.Raycast(new Vector2(startPosition.x, startPosition.y), facing, distance, 1 << LayerMask.NameToLayer("Wall")).collider)
            {
                owner.transform.localPosition = targetObject.transform.localPosition;
            }
            else
            {
                owner.transform.localPosition = targetPosition;
            }

            EffectManager.Instance.Show("Effect_Teleport", startPosition);
            EffectManager.Instance.Show("Effect_Teleport", targetPosition);

            // Only player-side roles end here; other roles stay in this state until
            // Skill_BackStep_run runs out elapsed.
            if (ownerRole == PlayerCharacter.CharacterRole.eT_Player || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerMirror || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerSkeleton)
            {
                ChangeState("eS_Idle");
            }
        }
        else
        {
            ChangeState("eS_Idle");
        }
    }

    /// <summary>
    /// While IsAutoPlay, a player-side caster turns toward the larger group of enemies within 7
    /// units. A result of 0 keeps the current facing.
    /// </summary>
    public void Skill_Dash_start()
    {
        Default_start();

        bool playerSide = ownerRole == PlayerCharacter.CharacterRole.eT_Player || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerMirror || ownerRole == PlayerCharacter.CharacterRole.eT_PlayerSkeleton;

        if (IsLocalPlay() || IsHostPlay())
        {
            if (playerSide)
            {
                if (owner.IsAutoPlay)
                {
                    int side = GetDirectionByTargetGroup(7f);
                    if (side < 0)
                    {
                        owner.ChangeDirection(PlayerCharacter.FacingDirection.eD_Left, true);
                        facing = new Vector3((float)owner.Facing2, 0f, 0f);
                    }
                    else if (0 < side)
                    {
                        owner.ChangeDirection(PlayerCharacter.FacingDirection.eD_Right, true);
                        facing = new Vector3((float)owner.Facing2, 0f, 0f);
                    }
                }
                // velocity is the unit facing vector here and is scaled by Speed at the end of
                // this method.
                velocity = facing;
            }
            else if (!AimAtRandomAlly())
            {
                ChangeState("eS_Idle");
                return;
            }

            LaunchDashProjectile();
        }
        else if (IsNetLocalPlayer())
        {
            // A non-host raid client that owns the caster launches its own dash, aiming the same
            // way as local play but without the auto-play turn.
            if (playerSide)
            {
                velocity = facing;
            }
            else if (!AimAtRandomAlly())
            {
                ChangeState("eS_Idle");
                return;
            }

            LaunchDashProjectile();
        }

        // These lines run in every branch that did not return early, including on clients that
        // only mirror the dash.
        owner.HitEffect.Play();
        velocity *= skillSlot.Unit.Speed;
        startPosition = owner.transform.localPosition;
    }

    /// <summary>
    /// Aims horizontally at a random ally. It returns false when Allies is empty, so the dash is
    /// cancelled. The y and z parts are zeroed before Normalize, so velocity is a unit vector along
    /// x.
    /// </summary>
    private bool AimAtRandomAlly()
    {
        if (GameContext.ClientHandler.Allies.Count <= 0)
        {
            return false;
        }

        PlayerCharacter target = GameContext.ClientHandler.Allies[UnityEngine.Random.Range(0, GameContext.ClientHandler.Allies.Count)];
        targetPosition = target.transform.localPosition;
        velocity = target.transform.localPosition - owner.transform.localPosition;
        velocity.y = 0f;
        velocity.z = 0f;
        velocity.Normalize();

        owner.ChangeDirection(velocity.x < 0f ? PlayerCharacter.FacingDirection.eD_Left : PlayerCharacter.FacingDirection.eD_Right, false);
        facing = new Vector3((float)owner.Facing2, 0f, 0f);
        return true;
    }

    /// <summary>
    /// Resetting elapsed starts the dash clock that Skill_Dash_run reads. This projectile is played
    /// without host registration.
    /// </summary>
    private void LaunchDashProjectile()
    {
        elapsed = 0f;
        GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
        obj.transform.localPosition = owner.transform.localPosition + new Vector3(0f, 0.7f, 0f);
        obj.GetComponent<SkillProjectile>().direction = facing;
        obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
    }

    /// <summary>
    /// The dash ends when elapsed passes config.Spread or when the distance travelled reaches
    /// Range; both limits are compared in squared form where distance is involved.
    /// </summary>
    public void Skill_Dash_run()
    {
        elapsed += Time.deltaTime;

        if (IsLocalPlay() || IsHostPlay() || IsNetLocalPlayer())
        {
            if (null != owner)
            {
                delta = owner.transform.localPosition - startPosition;

                if (config.Spread < elapsed || Mathf.Pow(skillSlot.Unit.Range, 2f) <= delta.sqrMagnitude)
                {
                    ChangeState("eS_Idle");
                    owner.HitEffect.Stop();
                }

                // ChangeState comes before this step, so the frame that ends the dash still moves
                // the owner one more time.
                owner.transform.localPosition = owner.transform.localPosition + velocity * Time.deltaTime;
            }
            else
            {
                ChangeState("eS_Idle");
                owner.HitEffect.Stop();
            }
        }
        else
        {
            // On clients that only mirror the dash, the owner is not moved here, and only the time
            // limit ends the state.
            if (config.Spread < elapsed)
            {
                ChangeState("eS_Idle");
                owner.HitEffect.Stop();
            }
        }
    }

    /// <summary>
    /// The generic timed volley: one projectile per expiry at pos, heading along facing with
    /// Offset2 set to Range along facing, and fireCount passed as its index. Clients that are
    /// neither local nor host go idle on the first expiry.
    /// </summary>
    public void Default_run(Vector3 pos)
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer <= 0f)
        {
            if (null != owner && !owner.IsDead && fireCount < fireLimit)
            {
                if (IsLocalPlay() || IsHostPlay())
                {
                    GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    obj.transform.localPosition = pos;
                    obj.GetComponent<SkillProjectile>().direction = facing;
                    obj.GetComponent<SkillProjectile>().Offset2 = facing * skillSlot.Unit.Range;

                    if (IsHostPlay())
                    {
                        long id = GameContext.ClientHandler.AddSpawnObject(2, config.Slot, obj.transform.localPosition, obj.GetComponent<SkillProjectile>().direction);
                        obj.GetComponent<SkillProjectile>().HostPlay(id, owner, skillSlot, config, fireCount, true);
                    }
                    else
                    {
                        obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config, fireCount, true);
                    }

                    fireCount++;
                    fireTimer = skillSlot.Unit.Interval;
                }
                else
                {
                    ChangeState("eS_Idle");
                }
            }
            else
            {
                ChangeState("eS_Idle");
            }
        }
    }

    public void Default_start(Vector3 pos)
    {
        Init();
        launchOffset = pos;
        // Stores the offset and adds it to the owner's current position, so later volleys spawn
        // from this fixed point.
        launchPosition = owner.transform.localPosition + pos;
    }

    public void Default_FromLaunchPoint_start(Vector3 pos)
    {
        Init();
        launchOffset = pos;
        // The launch point comes from the owner's GetLaunchPointInParent, relative to
        // MainCanvasObject.
        launchPosition = owner.GetLaunchPointInParent(GameContext.MainCanvasObject, pos);
    }

    /// <summary>
    /// Recomputes the launch point on every tick, so volleys follow the owner's movement; a dead or
    /// missing owner ends the cast.
    /// </summary>
    public void Default_FromLaunchPoint_run(Vector3 pos)
    {
        launchOffset = pos;
        if (null != owner && !owner.IsDead)
        {
            launchPosition = owner.GetLaunchPointInParent(GameContext.MainCanvasObject, pos);
            Default_run(launchPosition);
        }
        else
        {
            ChangeState("eS_Idle");
        }
    }

    public void Default_start()
    {
        // The default offset puts the launch point 0.3 units above the owner. Init has already
        // played SoundName when it is non-empty.
        Default_start(new Vector3(0f, 0.3f, 0f));

        if (skillSlot.Unit.SoundName.CompareTo(string.Empty) != 0)
        {
            SoundManager.Instance.PlaySND(skillSlot.Unit.SoundName, 0f);
        }
    }

    public void Skill_Event6_run()
    {
        fireTimer -= Time.deltaTime;
        if (fireTimer <= 0f)
        {
            if (null != owner && !owner.IsDead && fireCount < fireLimit)
            {
                if (IsLocalPlay())
                {
                    GameObject obj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, GameContext.MainCanvasObject);
                    // Each volley lands further ahead along facing, 5 units up: volleys 0, 1 and 2
                    // use 1.5, 4.0 and 6.5 units. Like Event7, it spawns only outside raid mode.
                    obj.transform.localPosition = launchPosition + new Vector3((1.5f + fireCount * 2.5f) * facing.x, 5f, 0f);
                    obj.GetComponent<SkillProjectile>().Play(owner, skillSlot, config);
                    fireCount += 1;
                    fireTimer = skillSlot.Unit.Interval;
                }
                else
                {
                    ChangeState("eS_Idle");
                }
            }
            else
            {
                ChangeState("eS_Idle");
            }
        }
    }

    public bool IsLocalPlay()
    {
        // Any session that is not in raid mode counts as local play.
        return !GameContext.ClientHandler.IsRaidMode();
    }

    public bool IsHostPlay()
    {
        // True on the raid host for casters owned by the local player or marked IsNetReady.
        return GameContext.ClientHandler.IsRaidMode() && GameContext.ClientHandler.IsHost && (owner.IsOwnedByLocalPlayer || owner.IsNetReady);
    }

    /// <summary>
    /// Rejects a missing or dead character, or a slot without a Unit, by marking the controller
    /// done. owner is assigned before that check, so it may hold the rejected character.
    /// </summary>
    public void Play(PlayerCharacter character, PlayerCharacter.SkillSlot slot)
    {
        owner = character;
        if (null == owner || owner.IsDead || slot == null || slot.Unit == null)
        {
            isDone = true;
            return;
        }
        ownerRole = owner.Role;
        skillSlot = slot;
        isDone = false;
        // If the slot's StateName is not registered, the machine keeps its previous state while
        // isDone is false, so Run keeps stepping that state.
        ChangeState(slot.Unit.StateName);
    }

    public bool IsDone()
    {
        return isDone;
    }

    /// <summary>
    /// Forces the idle state so that Skill_Idle_start can release any state the cast was holding.
    /// </summary>
    public void OnDestroyGObject()
    {
        ChangeState("eS_Idle");
    }
}
