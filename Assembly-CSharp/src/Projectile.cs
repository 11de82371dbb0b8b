/*
 * Launches the projectile with one horizontal push when it starts, then spins its child sprite
 * around an offset pivot every frame until it hits. Update rotates only after Start has found a
 * child SpriteRenderer.
 */
using UnityEngine;

public class Projectile : Projectile2
{
	[Header("Projectile")]
	[Tooltip("The horizontal speed to move the projectile")]
	public int HorizontalSpeed = 500;

	[Tooltip("The speed to rotate the projectile")]
	public int RotateSpeed = 0;

	protected UnityEngine.Vector3 RotationOffset;

	protected Transform SpriteTransform
	{
		get;
		private set;
	}

	protected override void Update()
	{
		base.Update();
		if (RotateSpeed != 0 && (bool)SpriteTransform && !HasHit)
		{
			// With Direction 1 and RotateSpeed 90, the angle is -90 degrees per second, which is
			// clockwise about the z axis.
			SpriteTransform.RotateAround(transform.position + RotationOffset, Vector3.forward, Time.deltaTime * (float)(-RotateSpeed) * Direction);
		}
	}

	protected override void Start()
	{
		base.Start();
		SpriteRenderer componentInChildren = GetComponentInChildren<SpriteRenderer>();
		if ((bool)componentInChildren)
		{
			SpriteTransform = ((Component)componentInChildren).transform;
		}
		SliderJoint2D component = GetComponent<SliderJoint2D>();
		if ((bool)component)
		{
			component.anchor = new Vector2(transform.position.x, 0f - transform.position.y);
		}
		// The force is applied once, so Direction -1 with HorizontalSpeed 500 pushes along x by
		// -500.
		float x = Direction * (float)HorizontalSpeed;
		Rigidbody2D component2 = GetComponent<Rigidbody2D>();
		if ((bool)component2)
		{
			component2.AddForce(new Vector2(x, 0f));
		}
	}
}
