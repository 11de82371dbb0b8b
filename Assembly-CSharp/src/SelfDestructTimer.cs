/*
 * Destroys its own GameObject 0.9 seconds after it starts.
 */
using UnityEngine;

public class SelfDestructTimer : MonoBehaviour
{
	private void Start()
	{
		Invoke("DestroyIt", 0.9f);
	}

	private void DestroyIt()
	{
		Object.Destroy(base.gameObject);
	}
}
