/*
 * Coroutine that, at the end of the current frame, picks a random entry from the client handler's
 * ItemList and drops ten projectiles near it, using the "LightningBoltByMap" skill config to
 * choose the prefab and drive each projectile.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class EffectSpawner : TagPrefabDestroyer
{
    public IEnumerator CoLightningBoltByMap()
    {
        yield return new WaitForEndOfFrame();
        // An empty list spawns nothing.
        if (0 < GameContext.ClientHandler.ItemList.Count)
        {
            int index = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
            PlayerCharacter panel = GameContext.ClientHandler.ItemList[index];
            GameObject parentPanel = this.transform.parent.gameObject;

            WeaponConfig language = null;
            // If no config has this key, the coroutine ends without spawning anything.
            if (GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningBoltByMap", out language))
            {
                for (int i = 0; i < 10; ++i)
                {
                    GameObject popupObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + language.FireSound, parentPanel);
                    // An x of 3 on the target gives a spawn x between -2 and 8.
                    popupObject.transform.localPosition = new Vector3(panel.transform.localPosition.x + Random.Range(-5f, 5f), 10, 0);
                    popupObject.GetComponent<SkillProjectile>().PlayByMap(language);
                    // Ten spawns 0.2 seconds apart spread the volley over about two seconds.
                    yield return new WaitForSeconds(2e-001f);
                }
            }
        }
    }
}
