/*
 * Forwards each 2D trigger entry, with this object, to Handler if one is set.
 */
using UnityEngine;

public class TriggerRelay : MonoBehaviour
{
	public EffectSpawner Handler;

	private void OnTriggerEnter2D(Collider2D a)
	{
		if (null != Handler)
		{
			Handler.OnMapTriggerEnter2D(base.gameObject, a);
		}
	}
}
