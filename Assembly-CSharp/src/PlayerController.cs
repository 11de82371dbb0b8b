/*
 * Drives a 2D platform character. FixedUpdate reads horizontal input to set velocity, checks for
 * ground with a small overlap circle, turns the sprite to face the input, and feeds the animator.
 * Update handles the jump, one extra jump in mid-air, and a downward slam, using the grounded flag
 * that FixedUpdate last computed. Collision and trigger callbacks spawn cloud particle prefabs,
 * turn on dust emission, or add upward bounce forces depending on the other object's tag.
 */
using UnityEngine;

public class PlayerController : UnityEngine.MonoBehaviour
{
	public Transform GroundCheck;

	public LayerMask GroundLayer;

	private bool doubleJumped;

	public GameObject HeavyEffect;

	public GameObject LightEffect;

	public ParticleSystem DustParticles;

	private Rigidbody2D body;

	private Animator animator;

	private bool grounded;

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (((Component)collider).gameObject.tag == "Cloud")
		{
			this.LightEffect = (GameObject)(Instantiate((Object)Resources.Load("Prefabs/CloudParticle"), transform.position, transform.rotation));
		}
		else if (((Component)collider).gameObject.tag == "MushroomGreen")
		{
			((Component)this.DustParticles).GetComponent<ParticleSystem>().enableEmission = true;
		}
	}

	private void Start()
	{
		this.body = GetComponent<Rigidbody2D>();
		this.animator = GetComponent<Animator>();
		this.HeavyEffect = GameObject.Find("Prefabs/CloudParticle");
		this.LightEffect = GameObject.Find("Prefabs/CloudParticle");
		((Component)this.DustParticles).GetComponent<ParticleSystem>().enableEmission = false;
	}

	public float MoveSpeed = 6f;

	public float JumpForce = 500f;

	[UnityEngine.HideInInspector]
	public bool FacingRight = true;

	public float FallSpeedLimit = 20f;

	private void Update()
	{
		if (Input.GetButtonDown("Jump"))
		{
			// A jump is allowed on the ground, or once while airborne. The flag is only set by a
			// jump that starts in the air, and FixedUpdate clears it after landing.
			if (this.grounded || !this.doubleJumped)
			{
				this.body.AddForce(new Vector2((float)0, this.JumpForce));
				if (!this.doubleJumped && !this.grounded)
				{
					this.doubleJumped = true;
				}
			}
		}
		if (Input.GetButtonDown("Vertical") && !this.grounded)
		{
			// Pushes down with twice the jump force, so -1000 with the default 500.
			this.body.AddForce(new Vector2((float)0, -this.JumpForce * 2f));
		}
	}

	private void FixedUpdate()
	{
		// This uses the grounded value from the previous physics step, because the ground check
		// below refreshes it afterwards.
		if (this.grounded)
		{
			this.doubleJumped = false;
		}
		float h = Input.GetAxis("Horizontal");
		this.animator.SetFloat("Speed", Mathf.Abs(h));
		// Only the x velocity is replaced, so gravity and jump forces keep shaping the y velocity.
		this.body.velocity = new Vector2(h * this.MoveSpeed, this.body.velocity.y);
		// Only colliders on GroundLayer within a radius of 0.15 around GroundCheck count as
		// ground.
		this.grounded = (bool)(Physics2D.OverlapCircle(this.GroundCheck.position, (float)0.15f, this.GroundLayer));
		this.animator.SetBool("IsGrounded", this.grounded);
		// Zero input keeps the current facing.
		if (h > 0f && !this.FacingRight || h < 0f && this.FacingRight)
		{
			this.Flip();
		}
		this.animator.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);
	}

	public void Flip()
	{
		this.FacingRight = !(this.FacingRight);
		Vector3 theScale = transform.localScale;
		// Negating the x scale mirrors the sprite and its children.
		theScale.x *= (float)-1;
		transform.localScale = theScale;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// The first matching branch wins, so a Cloud hit at speed 2 or less does nothing.
		if (collision.relativeVelocity.magnitude > 2f && collision.gameObject.tag == "Cloud")
		{
			this.HeavyEffect = (GameObject)(Instantiate((Object)Resources.Load("Prefabs/CloudParticle"), transform.position, transform.rotation));
		}
		else if (collision.relativeVelocity.magnitude > 15f && collision.gameObject.tag == "MushroomBlue")
		{
			this.body.AddForce(new Vector2((float)0, (float)1000));
		}
		else if (collision.gameObject.tag == "CloudBounce")
		{
			this.body.AddForce(new Vector2((float)0, (float)700));
			this.LightEffect = (GameObject)(Instantiate((Object)Resources.Load("Prefabs/CloudParticle"), transform.position, transform.rotation));
		}
	}
}
