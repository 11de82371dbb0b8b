/*
 * Waits for the frame to end, picks a random player, and spawns seven projectiles in a row under
 * this object's parent, all set up from the "SwordByMap" skill entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class EffectSpawner : TagPrefabDestroyer {
	private IEnumerator CoSwordByMap() {
		yield return new WaitForEndOfFrame();
		if (GameContext.ClientHandler.Players.Count > 0) {
			// The integer Range excludes its upper bound, so the index is always valid.
			int randomIndex = UnityEngine.Random.Range (0, GameContext.ClientHandler.Players.Count);
			PlayerCharacter boot = GameContext.ClientHandler.Players[randomIndex];
			GameObject lol = this.transform.parent.gameObject;
			WeaponConfig msg = null;
			if (GameDataTables.Instance.SkillParamsByName.TryGetValue ("SwordByMap", out msg)) {
				for (int lop = 0; lop < 7; lop++) {
					GameObject gun = CacheManager.Instance.Instantiate ("Projectiles/Prefabs/" + msg.FireSound, lol);
					// An offset of lop * 3 - 9 gives -9, -6, … 9 around the player's x, at a fixed
					// height of 10.
					gun.transform.localPosition = new Vector3 (boot.transform.localPosition.x + lop * 3 - 9, 10, 0);
					gun.GetComponent<SkillProjectile> ().PlayByMap (msg);
				}
			}
		}
	}
}
