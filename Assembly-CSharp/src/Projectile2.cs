/*
 * Base for thrown projectiles. Create spawns a prefab at the muzzle, records the owner and the
 * direction, makes it pass through the owner's colliders and mirrors it for leftward throws; Start
 * then schedules its destruction after Lifetime seconds. On the first ground collision it either
 * stops there or, without CollidesWithGround, ignores that collider and flies on. Any other hit
 * destroys it, and any hit object that has a PlayerCharacter takes Damage.
 */
using UnityEngine;
using System.Collections;

public abstract class Projectile2 : MonoBehaviour
{
    [Tooltip("The amount of damage to apply to the Character it hits")]
    [Header("Weapon")]
    public int Damage = 1;
	[Tooltip("Should the projectile collide with the ground layer (if not it will fly straight through)")]
    public bool CollidesWithGround;
    [Tooltip("Should the projectile fall to the ground when it hits a wall")]
    public bool DropsOnWallHit;
    [Tooltip("How many seconds should the projectile live for (it is destroyed after this time)")]
    public float Lifetime = 3.0f;
    [Tooltip("Layer that contains all the 'ground' colliders (if left as nothing it will be set from the character)")]
    public LayerMask GroundLayer;
    [Tooltip("A ParticleSystem to play when a collision occurs")]
    public ParticleSystem HitEffect;
    /// <summary>
    /// 投出したキャラ
    /// </summary>
    protected PlayerCharacter Owner
    { get; private set; }

    /// <summary>
    /// dir: -1か1
    /// </summary>
    public static Projectile2 Create( Projectile2 prefab, PlayerCharacter owner, Transform muzzle, int dir )
    {
        var projectile = (Projectile2)GameObject.Instantiate(prefab);
        projectile.Owner = owner;
        Vector2 position = muzzle.position;
        projectile.transform.position = position;
        projectile.Direction = dir;

        // With this, the projectile never collides with the thrower's own colliders.
        IgnoreOwnerCollisions(projectile,owner);

        if (dir < 0) //flip the projectile so it travels left
        {
            Vector3 muzzleRot = projectile.transform.localRotation.eulerAngles;
            // Rotating 180 degrees around Y mirrors the projectile, so eulerAngles (0,0,0) become
            // (0,-180,0).
            muzzleRot.y -= 180;
            projectile.transform.localEulerAngles = muzzleRot;
        }

        return projectile;
    }

    protected Animator HitAnimator;
    protected bool HasHit;
    /// <summary>
    /// 投出した方向. -1か1
    /// </summary>
    protected int Direction
    { get; private set; }

    protected virtual void Start()
    {
        HitAnimator = GetComponentInChildren<Animator>();
        // Lifetime counts from Start, so a projectile that never hits anything is still removed.
        StartCoroutine(DestroyAfter(Lifetime));
    }

    protected virtual void Update()
    {
        
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // Once a ground hit has been handled, later contacts are ignored entirely, damage
        // included.
        if (HasHit) return;

        // An unset mask (value 0) falls back to the owner's GroundLayer; with no owner the empty
        // mask makes nothing count as ground.
        var targetLayer = GroundLayer == 0 && Owner != null ? Owner.GroundLayer : GroundLayer;
        // Tests the collided object's layer bit: an object on layer 8 gives mask & 256, which is
        // nonzero only if layer 8 is in the mask.
        bool isGround = (targetLayer.value & (1 << collision.gameObject.layer)) != 0;
        if (isGround)
        {
            if(CollidesWithGround){
                //Play impact animation
                if (HitAnimator != null)
                {
                    HitAnimator.Play("Hit");
                }

                if (DropsOnWallHit)
                {
                    //disable the projectile movement
                    var joint = GetComponent<SliderJoint2D>();
                    if (joint != null)
                    {
                        joint.enabled = false;
                    }
                }
                else
                {
                    //disable movement and collision of projectile when it hits
                    var physics = GetComponentInChildren<Rigidbody2D>();
                    if (physics != null)
                    {
                        // A kinematic body is not moved by gravity or contacts, so the projectile
                        // stays where it hit.
                        physics.isKinematic = true;
                    }
                    //disable the collider so it doesn't affect the ground
                    var colliders = GetComponentsInChildren<Collider2D>();
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        colliders[i].enabled = false;
                    }
                }

                //Play the hit particles
                if (HitEffect != null)
                {
                    HitEffect.Play();
                }

                //prevent further collisions
                HasHit = true;
            }
            else{
                // Each of the projectile's colliders ignores only this ground collider, and HasHit
                // stays false.
                var colliders = GetComponentsInChildren<Collider2D>();
                for (int i = 0; i < colliders.Length; i++)
                {
                    Physics2D.IgnoreCollision(colliders[i], collision.collider);
                }
            }
        }
        else{
            //delete the projectile if it hits any other object
            Destroy(gameObject);
        }


        // Destroy is deferred until the end of the frame, so this damage step still runs after an
        // object hit.
        var enemy = collision.transform.GetComponent<PlayerCharacter>(); //whatever the projectile collides with, it will attempt to get the Character component

        if (enemy != null)
        {
            // Uses the first contact only: a contact at x=5 on a target at x=3 gives 2, positive
            // when the contact lies right of the target's centre.
            var dir = collision.contacts[0].point.x - enemy.transform.position.x;
            enemy.ApplyDamage(Damage, dir);	//apply damage to the Character
        }
    }

    /// <summary>
    /// Shootした人にはあたらないようにして「誰が撃ったか分からん」を防ぐ
    /// </summary>
    protected static void IgnoreOwnerCollisions( Projectile2 projectile, PlayerCharacter owner )
    {
        // With a null owner nothing is ignored; otherwise every owner collider is paired with
        // every projectile collider, so 3 and 2 colliders make 6 calls.
        if( owner != null ){
            var aColls = owner.GetComponentsInChildren<Collider2D>();
            var bColls = projectile.GetComponentsInChildren<Collider2D>();
            for( int i=0; i<aColls.Length; i++ ){
                for( int j=0; j<bColls.Length; j++ ){
                    Physics2D.IgnoreCollision( aColls[i], bColls[j] );
                }
            }
        }        
    }

    protected IEnumerator DestroyAfter(float time)
    {
        // If the projectile is destroyed earlier, this coroutine stops with it.
        yield return new WaitForSeconds(time);
        GameObject.Destroy(gameObject);
    }

}
