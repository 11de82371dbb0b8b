/*
 * Each physics step drives the attached PlayerCharacter left, and the character takes 100 damage
 * when touched by the "MainItem" collider of another character that is attacking.
 */
using AnimatedPixelPack;
using UnityEngine;

[RequireComponent(typeof(Character))]
public class HazardZone : MonoBehaviour
{
	private PlayerCharacter character;

	private Vector2 direction;

	private void Start()
	{
		this.character = base.GetComponent<PlayerCharacter>();
		this.direction = default(Vector2);
	}

	private void FixedUpdate()
	{
		this.direction.x = -1f;
		this.direction.y = 0f;
		this.character.Move(this.direction, true);
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if ((collider.tag == "MainItem" || collider.name == "MainItem") && collider.GetComponentInParent<PlayerCharacter>() != null && collider.GetComponentInParent<PlayerCharacter>().IsAttacking)
		{
			// Positive when the item is right of this object, negative when left.
			float hitDirection = collider.transform.position.x - base.transform.position.x;
			this.character.ApplyDamage(100f, hitDirection);
		}
	}
}
