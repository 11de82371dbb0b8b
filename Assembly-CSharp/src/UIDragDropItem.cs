/*
 * Spawns a copy of spawnPrefab on a DropSurface when a dragged item is dropped there, then
 * destroys the dragged item; drops elsewhere use the base release handling.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Drag and Drop Item (Example)")]
public class DropSpawnItem : UIDragDropItem
{
	protected override void OnDragDropRelease (GameObject surface)
	{
		if (surface != null)
		{
			DropSurface container = surface.GetComponent<DropSurface>();

			if (container != null)
			{
				GameObject newgo = NGUITools.AddChild(container.gameObject, spawnPrefab);

				newgo.transform.localScale = container.transform.localScale;
				Transform t = newgo.transform;
				t.position = UICamera.lastWorldPosition;
				if(container.alignToSurface){
					// The extra 90° turn about X makes the spawned object's up axis point along
					// the hit normal.
					t.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90f, 0f, 0f);
				}
				NGUITools.Destroy(gameObject);
				// Returning skips the base release handling for the destroyed item.
				return;
			}
		}
		base.OnDragDropRelease(surface);
	}

	public GameObject spawnPrefab;

}
[UnityEngine.AddComponentMenu("NGUI/Examples/Drag and Drop Surface (Example)")]
public class DropSurface : MonoBehaviour{
	public bool alignToSurface;
}
