/*
 * After the frame finishes rendering, picks a random cell from the client's item list and, if the
 * "FireBallByMap" config exists, spawns ten projectiles 0.2 seconds apart under this object's
 * parent, each placed above that cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class EffectSpawner : TagPrefabDestroyer
{
    private IEnumerator CoFireBallByMap()
    {
        yield return new WaitForEndOfFrame();
        // Without this guard, an empty list would still give index 0 and the lookup would throw.
        if (GameContext.ClientHandler.ItemList.Count > 0)
        {
            var index = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
            var cell = GameContext.ClientHandler.ItemList[index];
            var parent = gameObject.transform.parent.gameObject;
            WeaponConfig value = null;
            if (GameDataTables.Instance.SkillParamsByName.TryGetValue("FireBallByMap", out value))
            {
                for (int i = 0; i < 10; i++)
                {
                    var ahead = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + value.FireSound, parent);
                    // The x lands within five units of the cell's local x, so a cell at x 3 gives
                    // -2 to 8, at a fixed height of 10.
                    ahead.transform.localPosition = new Vector3(cell.transform.localPosition.x + Random.Range(-5f, 5f), 10f, 0f);
                    ahead.GetComponent<SkillProjectile>().PlayByMap(value);
                    // The ten spawns span about two seconds.
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
    }
}
