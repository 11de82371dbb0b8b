/*
 * Coroutine that picks a random player and drops three FireRockByMap projectiles side by side
 * above them, parented to this object's parent.
 */
using UnityEngine;
using System.Collections;

public partial class EffectSpawner : TagPrefabDestroyer {
#region Sklll
	IEnumerator CoFireRock()
	{
		yield return new WaitForEndOfFrame();
		// With no players, or no FireRockByMap entry, nothing spawns.
		if(0 < GameContext.ClientHandler.Players.Count)
		{
			var index = UnityEngine.Random.Range(0, GameContext.ClientHandler.Players.Count);
			var player = GameContext.ClientHandler.Players[index];
			var starGo = transform.parent.gameObject;
			WeaponConfig dataProj = null;
			if(GameDataTables.Instance.SkillParamsByName.TryGetValue("FireRockByMap", out dataProj))
			{
				for(int i = 0; i < 3; i++)
				{
					GameObject proGo = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + dataProj.FireSound, starGo);
					// For i = 0, 1, 2 the x offset from the player is -7, 0 and +7, and the height
					// is fixed at 10.
					proGo.transform.localPosition = new Vector3(player.transform.localPosition.x + i * 7 - 7, 10, 0);

					proGo.GetComponent<SkillProjectile>().PlayByMap(dataProj);
				}
			}
		}
	}
#endregion
}
