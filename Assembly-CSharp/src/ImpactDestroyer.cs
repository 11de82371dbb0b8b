/*
 * Destroys its object when a 2D collision's relative speed exceeds 35.
 */
using UnityEngine;

public class ImpactDestroyer : MonoBehaviour
{
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.relativeVelocity.magnitude > 35f)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
