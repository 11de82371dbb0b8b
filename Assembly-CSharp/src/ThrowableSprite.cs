/*
 * Makes a thrown projectile that copies the sprite and box collider shape from the owner's item,
 * tilts by ThrownAngle on launch and, on its first hit, turns to LandedAngle unless DropsOnWallHit
 * is set.
 */
using UnityEngine;

public class ThrowableSprite : Projectile
{
	[Tooltip("The angle to rotate the sprite when thrown")]
	public float ThrownAngle;
	[Tooltip("The angle to rotate the sprite when it has landed")]
	public float LandedAngle;
	[Header("Thrown")]
	[Tooltip ("Should the sprite be generated from the MainItem (false will use OffItem)")]
	public bool UseMainItem = true;
	private bool hasLanded = false;
	
	protected override void Start()
	{
		base.Start();
		// Starts from this object's own sprite and collider, which stay in use when there is no
		// owner or no matching item child.
		Sprite sprite = GetComponentInChildren<SpriteRenderer>().sprite;
		BoxCollider2D b = GetComponentInChildren<BoxCollider2D>();
		if(Owner != null)
		{
			SpriteRenderer[] sr = Owner.GetComponentsInChildren<SpriteRenderer>();
			int i = 0;
			while(i < sr.Length)
			{
				if(sr[i].name == (UseMainItem ? "MainItem" : "OffItem"))
				{
					sprite = sr[i].sprite;
					b = sr[i].gameObject.GetComponent<BoxCollider2D>();
					break;
				}
				i++;
			}
		}
		if(sprite != null)
		{
			SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
			if(sr != null)
			{
				sr.sprite = sprite;
			}
		}
		if(b != null)
		{
			BoxCollider2D coll = GetComponentInChildren<BoxCollider2D>();
			if(coll != null)
			{
				coll.offset = b.offset;
				coll.size = b.size;
			}
			Projectile2.IgnoreOwnerCollisions(this, Owner);
			// Offsets the sprite opposite to the copied collider offset.
			SpriteTransform.localPosition = -b.offset;
			SpriteTransform.RotateAround(transform.position, Vector3.forward, ThrownAngle * Direction);
		}
	}
	
	protected override void OnCollisionEnter2D(Collision2D coll)
	{
		base.OnCollisionEnter2D(coll);
		if(HasHit && !hasLanded)
		{
			hasLanded = true;
			if(!DropsOnWallHit)
			{
				// Takes the difference so the sprite ends near LandedAngle; for example, at 30
				// with a LandedAngle of 90 it rotates 60, signed by Direction.
				float rot = LandedAngle - SpriteTransform.localEulerAngles.z;
				SpriteTransform.RotateAround(transform.position + RotationOffset, Vector3.forward, rot * Direction);
			}
		}
	}
}
