/*
 * After the frame ends, picks a random entry of the client item list and spawns ten projectiles
 * from the "IceBallByMap" config, 0.2 seconds apart, parented to this object's parent.
 */
using UnityEngine;
using System.Collections;

public partial class EffectSpawner : TagPrefabDestroyer 
{
	private IEnumerator CoIceBallByMap () {
		yield return new WaitForEndOfFrame ();
		// With an empty list, or no config under that name, nothing spawns.
		if (0 < GameContext.ClientHandler.ItemList.Count) {
			int i = Random.Range (0,GameContext.ClientHandler.ItemList.Count);
			PlayerCharacter p = GameContext.ClientHandler.ItemList [i];
			GameObject o = transform.parent.gameObject;
			WeaponConfig def = null;
			if (GameDataTables.Instance.SkillParamsByName.TryGetValue ("IceBallByMap", out def)) {
				for (int k = 0; k < 10; k++) {
					GameObject no = CacheManager.Instance.Instantiate ("Projectiles/Prefabs/"+def.FireSound, o);
					// Each lands within 5 units either side of the target's x, at a fixed height
					// of 10.
					no.transform.localPosition = new Vector3 (p.transform.localPosition.x + Random.Range (-5f, 5f), 10f, 0f);
					no.GetComponent<SkillProjectile> ().PlayByMap (def);
					yield return new WaitForSeconds (0.2f);
				}
			}
		}
	}
}
