/*
 * Drives skill projectiles through their movement states, filters and applies their hits, and
 * keeps remote copies in step during raids. Each *_start handler runs Init first, then seeds
 * shared fields such as velocity, timer, range, startPosition and endPosition, which the matching
 * *_run handler then reads each frame. In raid mode a client-controlled copy goes straight to
 * eS_Idle in most start handlers and is moved only by NetUpdate, while the net owner sends its
 * position through SendUpdateInfo. Clash checks the current state name, so a projectile in
 * eS_Idle, or with no state yet, deals no damage.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SkillProjectile : TagPrefabDestroyer
{

    #region field
    /// <summary>
    /// Clash reads StateName from this machine to ignore contacts while idle or before any state
    /// has been entered.
    /// </summary>
    private StateMachine3<SkillProjectile>  stateMachine    = new StateMachine3<SkillProjectile>();

    /// <summary>
    /// Its meaning depends on the state: Swing_run treats it as units per second, Lightning_run as
    /// a per-frame offset, and ArcDagger_run as scratch space for the new absolute position.
    /// </summary>
    private Vector3                 velocity                = Vector3.zero;
    [HideInInspector]
    public  Vector3                 direction               = Vector3.zero;

    /// <summary>
    /// BigLightningBolt_run slows to a fifth of its speed once this list holds any entry.
    /// </summary>
    private List<PlayerCharacter>   hitTargets              = new List<PlayerCharacter>();

    private int                     hitLimit                = 1;

    private Color                   baseColor               = Color.white;
    private Color                   altColor                = Color.white;

    /// <summary>
    /// Scratch offset from this projectile to each candidate scanned in DropOnTarget_start.
    /// </summary>
    private Vector3                 toTarget                = Vector3.zero;
    /// <summary>
    /// In the lightning states these are the bolt's top and its ground point; in DropOnTarget_start
    /// they are the ends of the fall path.
    /// </summary>
    private Vector3                 startPosition           = Vector3.zero;
    private Vector3                 endPosition             = Vector3.zero;

    /// <summary>
    /// Number of jittered points between the ends of the bolt; the line therefore holds
    /// segmentCount + 2 vertices.
    /// </summary>
    private int                     segmentCount            = 4;

    private Color                   currentColor            = Color.white;
    private Vector2                 baseColliderSize        = Vector2.zero;
    #endregion field

    [HideInInspector]
    public NetState  NetSync = new NetState();              // 위치정보 sync를 맞추기 위해서 사용하는 구조체 

    #region Reuse

    /// <summary>
    /// Both resets come before _Play so it starts from clean sync and projectile state; the damage
    /// value is kept in cooldown and hit effects are enabled.
    /// </summary>
    public void PlayWithDamage(PlayerCharacter owner, PlayerCharacter.SkillSlot act, WeaponConfig info, float damage) {

        NetSync.Reset();

        Reset();

        cooldown = damage;
        canSpawnEffects = true;
        _Play( owner, act, info);
    }

    /// <summary>
    /// Same reset order as PlayWithDamage, but with hit effects off and the extra-hit flag set.
    /// </summary>
    public void SetInfo(PlayerCharacter owner, PlayerCharacter.SkillSlot act, WeaponConfig info)
    {
        NetSync.Reset();

        Reset();

        canSpawnEffects = false;
        hasExtraHit = true;
        _Play( owner, act, info);
    }
    #endregion

    private void ShowHitEffect()
    {
        // The effect is shown only when a model name is set; the sound is played only when the
        // main character owns the projectile.
        if (string.Empty != skillData.MagazineModel)
        {
            EffectManager.Instance.Show(skillData.MagazineModel, transform.localPosition);
        }
        if (true == this.IsOwnerPlayer())
            SoundManager.Instance.PlaySND(skillData.StockModel, 0.0f);
    }

    public void BigLightningBolt_run()
    {
        // Even spawn indices fly left and odd ones fly right, so spawnIndex 3 moves right at
        // RateScale.
        if (spawnIndex % 2 == 0)
        {
            velocity = Vector3.left * skillData.RateScale;
        }
        else
        {
            velocity = Vector3.right * skillData.RateScale;
        }

        // Once anything has been hit, speed drops to 20%, so a RateScale of 10 becomes 2.
        if (0 < hitTargets.Count)
        {
            velocity *= 0.2f;
        }

        Default_move_run(0.5f, false);
    }

    public void FireFrame_start()
    {
        Init();

        if (GameContext.ClientHandler.IsRaidMode() && IsClientControlled)
        {
            ChangeState("eS_Idle");
            return ;
        }

        // The projectile is nudged forward once by half its velocity, and then its speed, range
        // and timers are seeded; elapsed gets a random start between 2.5 and 2.65.
        transform.localPosition += velocity * 0.5f;
        moveSpeed   =   skillData.RateScale;
        range       =   0.4f;
        timer       =   0.5f;
        elapsed     =   UnityEngine.Random.Range(2.5f, 2.65f);

        // The owner sends its starting position at once so that remote copies begin in the same
        // place.
        if (GameContext.ClientHandler.IsRaidMode() && IsNetOwner)
        {
            NetSync.Position = gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void FSM_eS_LightningSwing_start()
    {
        Init();

        // The controller is kept alive one second past the bolt's own duration, which
        // Lightning_run uses to go idle.
        controller.Duration     =   duration + 1.0f;
        lineRenderer            =   GetComponentInChildren<LineRenderer>();

        startPosition           =   transform.position;
        // The cast goes 50 units straight down and hits only the Ground layer; on a miss,
        // endPosition keeps whatever value it already had.
        RaycastHit2D    hitgo   =   Physics2D.Raycast( new Vector2( startPosition.x, startPosition.y ), Vector2.down, 50.0f, 1 << LayerMask.NameToLayer("Ground"));

        if ( null != hitgo.collider )
        {
            Vector3     hit_target      =    GameContext.MainCanvasObject.transform.InverseTransformPoint(hitgo.point.x, hitgo.point.y, 0.0f);
            endPosition.x  =   hit_target.x;
            endPosition.y  =   hit_target.y;
            endPosition.z  =   0.0f;
        }

        // The top of the bolt sits 10 units above the ground point, matching range so the jittered
        // points span the whole height.
        startPosition       =   endPosition;
        startPosition.y     +=  10.0f;

        lineRenderer.SetPosition(0, startPosition);
        lineRenderer.SetPosition(1, endPosition);
        range   =   10.0f;

        lineRenderer.SetColors(Color.white, Color.white);
        HitCollider.enabled = true;

        // With 2 segments the line gets 4 vertices.
        segmentCount        = 2;
        delayTimer          = 0.0f;
    }

    public void FSM_eS_Tornado_start()
    {
        Init();

        // Tornado keeps its controller alive five seconds past duration.
        controller.Duration     =    duration + 5.0f;

        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return ;
        }
    }

    public void FSM_eS_Lightning_run()
    {
        Vector3[] arrPosition    =   new Vector3  [ segmentCount + 2 ];

        // The body and the ground point sway together by sin(pi*timer), which is +1 at timer 0.5
        // and -1 at 1.5, so they swing back and forth with a 2 second period; the scale is per
        // frame, not per second.
        transform.localPosition += velocity * Mathf.Sin ( Mathf.PI * timer );      
        endPosition             += velocity * Mathf.Sin ( Mathf.PI * timer );

        // Vertex 0 stays on the ground point, and the loop stacks the rest upward; with range 10
        // and 2 segments they sit at heights 3.33, 6.67 and 10.
        arrPosition [ 0]         = endPosition;
        
        for (int i = 1; i < arrPosition.Length; i++)
        {
            // The integer Range overload gives -5 to 4, so each point shifts sideways by -0.5 to
            // 0.4.
            float x                 = endPosition.x + UnityEngine.Random.Range(-5, 5) * 0.1f ;
            float y                 = (float)i / ( segmentCount + 1 ) * range ;         // 점이 3개면   0.333,  0.66,  1
    
            arrPosition[i]       = new Vector3 ( x,  endPosition.y + y , 1.0f );
        }

        lineRenderer.SetVertexCount(arrPosition.Length);
        for (int i=0; i<arrPosition.Length; i++)
        {
            lineRenderer.SetPosition( i, arrPosition[i] );
        }

        timer += Time.deltaTime;

        // A nonzero cooldown2 is a one-shot time at which the bolt turns white and starts hitting;
        // it is cleared afterwards so this runs only once.
        if (cooldown2 != 0.0f && cooldown2 <= timer)
        {
            cooldown2 = 0.0f;
            segmentCount =  2;

            lineRenderer.SetColors(Color.white, Color.white);

            HitCollider.enabled = true;
        }

        // A duration of 0 means the bolt never times out here.
        if( 0.0f != duration && duration <= timer ) 
        {
            ChangeState("eS_Idle");
            NextProjectile( 0.5f );
        }

        if ( null != bloodData )
        {
            // Every 1.5 seconds while a target exists, two child projectiles are spawned 0.5 to 1
            // above the ground point, one heading left and one right; subtracting 1.5 keeps the
            // leftover, so 1.6 becomes 0.1.
            delayTimer    +=   Time.deltaTime;

            if ( 1.5f <= delayTimer )
            {
                delayTimer  -=  1.5f;

                if ( null != target)
                {
                    GameObject proj     =   CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + bloodData.FireSound, GameContext.MainCanvasObject);
                    proj.transform.localPosition = endPosition +  new Vector3(0.0f, UnityEngine.Random.Range(0.5f, 1.0f), 0.0f);
                    proj.GetComponent<SkillProjectile>().direction = new Vector3(-1.0f, 0.0f, 0.0f);
                    proj.GetComponent<SkillProjectile>().Play(target, source, bloodData, 0, false);
                    proj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + bloodData.FireSound, GameContext.MainCanvasObject);
                    proj.transform.localPosition = endPosition + new Vector3(0.0f, UnityEngine.Random.Range(0.5f, 1.0f), 0.0f);
                    proj.GetComponent<SkillProjectile>().direction = new Vector3(1.0f, 0.0f, 0.0f);
                    proj.GetComponent<SkillProjectile>().Play(target, source, bloodData, 0, false);
                }
            }
        }
    }

    public void Clash(PlayerCharacter player)
    {
        // During a raid, hits are ignored until the raid starts, and also once net-ready when the
        // player's NetId equals NetSync.Mode.
        if( GameContext.ClientHandler.IsRaidMode() )
        {
            if ( GameContext.ClientHandler.IsRaidStarted == false )
                return;

            if (   IsNetReady &&
                   (player.Stats.NetId == NetSync.Mode) )
            {
                return ;
            }
        }

        // Mode 4 is exempt from the same-tag and no-friendly-damage checks; puppet-owned shots
        // never hit puppets.
        if (null != target && player.CompareTag ( target.tag ) &&  4 != skillData.MagazineSize)
        {
            return;
        }
        if (ownerType == OwnerKind.Puppet && player.CompareTag("Puppet"))
        {
            return;
        }
        if (GameContext.ClientHandler.NoFriendlyDamage && 4 != skillData.MagazineSize)
        {
            return;
        }
        if ( null == stateMachine.StateName || 0 == stateMachine.StateName.CompareTo ( "eS_Idle" ) )
        {
            return;
        }

        // Mode 1 stops on its first hit; it queues the next projectile and goes idle before
        // applying damage.
        if ( 1 == skillData.MagazineSize )
        {
            NextProjectile(0.5f);
            ChangeState("eS_Idle");
            ProcessDamage( player );
        }
        else if ( 2 == skillData.MagazineSize )
        {
            // Mode 2 deals damage on every contact. When its target is a player, special role or
            // companion it stops only once hitCount reaches hitCount2 (with hitCount2 3, on the
            // third hit); otherwise it stops on the first contact.
            hitCount++;

            if (null != target && (target.IsPlayer || target.IsSpecialRole || target.IsCompanionState))
            {
                if (hitCount2 <= hitCount)
                {
                    NextProjectile(0.5f);
                    ChangeState("eS_Idle");
                }
            }
            else
            {
                NextProjectile(0.5f);
                ChangeState("eS_Idle");
            }

            ProcessDamage( player );
        }
        else if (4 == skillData.MagazineSize)
        {
            // Mode 4 reacts only to its own target; other modes deal damage without stopping.
            if ((null != target) && (target == player))
            {
                NextProjectile(0.5f);
                ChangeState("eS_Idle");
                ProcessDamage(player);
            }
        }
        else
        {
            ProcessDamage( player );
        }
    }

    #region FSM

    public void FSM_eS_Swing_run()
    {
        // Counts down the time set at start and moves at velocity per second until the timer runs
        // out.
        timer -= Time.deltaTime;

        if (timer <= 0.0f)
        {
            NextProjectile(0.5f);
            ChangeState("eS_Idle");
        }

        transform.localPosition += velocity * Time.deltaTime;
    }

    public void FSM_eS_Idle_run()
    {

    }

    public void FSM_eS_MeteoMagma_start()
    {
        Init();
        // Falls straight down at unit speed, not scaled by RateScale.
        velocity = new Vector3 ( 0.0f , -1.0f , 0.0f );
        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return ;
        }
    }
    #endregion

    public void DefaultDrop_start()
    {
        Init();

        velocity = Vector3.down * skillData.RateScale;
        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return ;
        }
        
    }

    private void SetDirection()
    {
        SetDirection(velocity);
    }

    /// <summary>
    /// Follows a parabola: x advances by cos(aim) times the growth of elapsed, which rises by
    /// moveSpeed per second, and y adds the exact per-frame change of range*sin(aim)*t - 1.6*t², so
    /// the height path does not depend on frame rate.
    /// </summary>
    public void ArcDagger_run()
    {
        float prevTimer   = timer;
        float prevElapsed = elapsed;

        timer       +=  Time.deltaTime;
        
        elapsed += Time.deltaTime * moveSpeed;

        velocity.x = transform.localPosition.x + Mathf.Cos( aimAngle * Mathf.Deg2Rad ) * (elapsed - prevElapsed);
        velocity.y = transform.localPosition.y + range * Mathf.Sin( aimAngle * Mathf.Deg2Rad ) * (timer - prevTimer) - 1.6f*(timer*timer - prevTimer*prevTimer);
        transform.localPosition = velocity;

    }

    private bool IsOwnerPlayer()
    {
        return OwnerKind.MainCharacter == ownerType;
    }

    /// <summary>
    /// The owner sends a new position only when x or y has changed and no update is pending. A
    /// client copy treats a Duration of 0 as the end: it snaps into place, hides itself, stops
    /// particles except those whose name contains "always", and is destroyed after 0.5 seconds;
    /// IsDirty makes this happen only once.
    /// </summary>
    private void NetUpdate()                                        // position만 보냄.
    {
        if (IsNetOwner)
        {
            if (NetSync.IsDirty)
            {
                return;
            }
            if (NetSync.Position.x != gameObject.transform.localPosition.x ||
                NetSync.Position.y != gameObject.transform.localPosition.y) 
            {
                NetSync.Position = gameObject.transform.localPosition;

                SendUpdateInfo();
            }
        }
        else if (IsClientControlled)
        {
            if (NetSync.IsDirty)
            {
                return;
            }
            if (NetSync.Duration == 0.0f)
            {
                NetSync.IsDirty = true;
                this.gameObject.transform.localPosition = NetSync.Position;

                ChangeState("eS_Idle");
                HitCollider.enabled = false;

                if (null != spriteRenderer)
                {
                    spriteRenderer.enabled = false;
                }

                ParticleSystem[] pst = this.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < pst.Length; i++)
                {
                    if (pst[i].name.Contains("always"))
                    {
                        continue;
                    }
                    pst[i].Stop();
                }

                controller.ForceDestroyDelay(0.5f);
            }
            else
            {
                NetSync.Velocity = NetSync.Position - this.gameObject.transform.localPosition;

                const float TRANSFORM_MAX   =   4.0f;

                // A gap over 2 units (squared 4) snaps straight to the target; smaller gaps close
                // by 15*deltaTime of the gap per frame, about 25% at 60 fps.
                if ( TRANSFORM_MAX < NetSync.Velocity.sqrMagnitude )
                {
                    this.gameObject.transform.localPosition = NetSync.Position;
                }
                else
                {
                    this.gameObject.transform.localPosition += NetSync.Velocity * Time.deltaTime * 15.0f;
                }
            }

        }
    }

    public void SwordByMap_start()
    {
        Init();
        velocity = Vector3.down * skillData.RateScale;

        // Plays the Animator state named "Axe" on this object.
        GetComponent<Animator>().Play("Axe");

        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return ;
        }
        
    }

    public void DropOnTarget_start()
    {
        Init();
       
        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return ;
        }

        if (IsOwnerPlayer())
        {
            // offset is spawnIndex capped at 2.
            int offset  =    2 < spawnIndex ? 2 : spawnIndex;

            if ( null != target)
            {
                // With a target, the drop starts beside the projectile, offset along direction by
                // offset+1.5 with ±1 of random jitter, and lands past the target.
                startPosition = transform.localPosition + new Vector3(direction.x * (offset + 1.5f) - UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f, 0.0f);
                endPosition = target.transform.localPosition + direction * (offset + 2.0f);

                // For a Rifle target the landing spot is retargeted: candidates on the far side of
                // the target's facing are skipped, the first Monster wins outright, and otherwise
                // the nearest within a squared distance of 100 wins; (offset-1)*2 shifts it by -2,
                // 0 or 2 for offsets 0, 1 and 2.
                if ( PlayerCharacter.WeaponKind2.Rifle == target.WeaponKind )
                {
                    float   sqrDistanceMag  =   100.0f;

                    for (int i = 0; i < GameContext.ClientHandler.TargetList.Count; i++)
                    {
                        toTarget           =      GameContext.ClientHandler.TargetList[i].transform.localPosition - transform.localPosition;

                        if ( 0  > (int)target.Facing2 && 0.0f < toTarget.x )
                        {
                            continue;
                        }
                        if ( 0 < (int)target.Facing2 && 0.0f > toTarget.x )
                        {
                            continue;
                        }
                        if (GameContext.ClientHandler.TargetList[i].Role == PlayerCharacter.CharacterRole.Monster)
                        {
                            endPosition = GameContext.ClientHandler.TargetList[i].GetTargetPos() + direction * ((offset-1)*2.0f);
                            break;
                        }
                        else if ( toTarget.sqrMagnitude < sqrDistanceMag )
                        {
                            sqrDistanceMag   =   toTarget.sqrMagnitude;
                            endPosition = GameContext.ClientHandler.TargetList[i].GetTargetPos() + direction * ((offset-1)*2.0f);

                        }
                    }
                }
            }
            else
            {           
                startPosition       =   transform.localPosition +    new Vector3(direction.x * offset - UnityEngine.Random.Range(-1.5f, 1.5f), 0.0f, 0.0f);
                endPosition         =   transform.localPosition +    direction * offset;
            }
        }
        else
        {
            // Without a player owner the drop falls one unit, or, when items exist, drops
            // vertically from its own height onto a random item.
            startPosition = transform.localPosition;
            endPosition = transform.localPosition + Vector3.down;
            
            if ( 0 < GameContext.ClientHandler.ItemList.Count )
            {
                int     dir     =   UnityEngine.Random.Range( 0, GameContext.ClientHandler.ItemList.Count);
                startPosition.x =   GameContext.ClientHandler.ItemList [ dir ].GetTargetPos().x;
                endPosition     =   GameContext.ClientHandler.ItemList [ dir ].GetTargetPos();
            }
        }

        // Velocity is the unit direction from start to end times RateScale; if start and end
        // coincide, Normalize yields the zero vector.
        velocity  =    endPosition - startPosition;
        velocity.Normalize();
        velocity *= skillData.RateScale;

        transform.localPosition = startPosition;

        if ( GameContext.ClientHandler.IsRaidMode() && IsNetOwner )               
        {
            NetSync.Position = base.gameObject.transform.localPosition;
            SendUpdateInfo();
        }
    }

    public void MultipleLightningBolt_start()
    {
        Init();

        velocity = direction * skillData.RateScale;

        // Orientation is set before the random vertical jitter of -0.7 to 0.6 is added, so the
        // sprite faces the unjittered direction.
        SetDirection(velocity);
        velocity += new Vector3(0.0f, UnityEngine.Random.Range(-7, 7) * 0.1f, 0.0f);
        
        if( GameContext.ClientHandler.IsRaidMode() && IsClientControlled )
        {
            ChangeState("eS_Idle");
            return ;
        }
    }

    public void TombStone_start()
    {
        Init();

        velocity = direction * skillData.RateScale;
        SetDirection(velocity);

        // Freezing X and rotation leaves only vertical movement to the physics body.
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

        // bloodData is dereferenced here without a check; the spawned companion projectile starts
        // at this position, and its label follows this object.
        GameObject proj     =   CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + bloodData.FireSound, GameContext.MainCanvasObject);
        proj.transform.localPosition = transform.localPosition;
        proj.GetComponent<SkillProjectile>().Play(target, source, bloodData);
        proj.GetComponent<TargetLabelFollower>().TargetObject = gameObject;
    }
}
