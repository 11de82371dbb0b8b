/*
 * Spawns cached effect prefabs under effectRoot, flashes a light and shakes a camera. Each Show
 * overload skips spawning once the game is over, and also once about ten effects have already been
 * shown within the current one-second window. FixedUpdate resets that window's counter. The flash
 * and the shake run as coroutines that are restarted by name, so a new request cancels one already
 * running.
 */
using UnityEngine;
using System.Collections;
public class EffectManager : MonoBehaviour {

    private static EffectManager instance;

    public GameObject effectRoot;
    public Light flashLight;
    public Camera shakeCamera;


    private float mChkCnt;
    private float mChkCntCheckTime;

    private float mFlashBaseIntensity;
    private bool mFlashing;


    /// <summary>
    /// Lazily finds an existing EffectManager in the scene, or creates a new GameObject with one,
    /// and caches the result.
    /// </summary>
    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(EffectManager)) as EffectManager;
                if (instance == null)
                {
                    GameObject container = new GameObject("EffectManager");
                    instance = container.AddComponent<EffectManager>();
                }

            }

            return instance;
        }
    }

	void FixedUpdate () {

        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so this sums physics time.
        mChkCntCheckTime += Time.deltaTime;

        if (1.0f < mChkCntCheckTime)
        {
            mChkCntCheckTime = 0.0f;
            mChkCnt = 0.0f;
        }
        
	}

    public void Show(string EffectID, Vector3 vPos)
    {
        if (GameContext.Options.mbGameOver)
            return;


        if (IsEffectLimitCnt())
            return;


        mChkCnt++;

        string sPath = "Effects/Prefabs/" + EffectID;



        // The prefab path is the fixed folder plus the effect ID.
        GameObject go = CacheManager.Instance.Instantiate(sPath, effectRoot);
        go.transform.localPosition = vPos;
    }

    public void Show(string EffectID, GameObject sender)
    {
        if (GameContext.Options.mbGameOver)
            return;


        if (IsEffectLimitCnt())
            return;

        mChkCnt++;

        string sPath = "Effects/Prefabs/" + EffectID;


        GameObject go = CacheManager.Instance.Instantiate(sPath, effectRoot);
        go.transform.localPosition = sender.transform.localPosition;
        // The prefab must carry a FollowTarget, or GetComponent returns null and this call throws.
        go.GetComponent<FollowTarget>().Init(sender, true);
    }


    /// <summary>
    /// Unlike Show, this neither checks nor raises the per-window count, and it places the effect
    /// in world space.
    /// </summary>
    public void ShowByWorldPos(string effectId, Vector3 vPos)
    {
        if (GameContext.Options.mbGameOver)
            return;

        string strPath = "Effects/Prefabs/" + effectId;



        GameObject go = CacheManager.Instance.Instantiate(strPath, effectRoot);
        go.transform.position = vPos;
    }

    public void FireSkill()
    {
        // Stopping first means a repeated call restarts the flash instead of overlapping it.
        StopCoroutine("CoFireSkill");
        StartCoroutine("CoFireSkill");
    }


    public void ShakeCamera(float amount = 0.2f)
    {
        StopCoroutine("CoShakeCamera");
        StartCoroutine("CoShakeCamera", amount);

    }

    private System.Collections.IEnumerator CoShakeCamera(float amount)
    {
        Vector3 vec = Vector3.zero;

        // Here amount is a duration in seconds. With the default 0.2 and a 0.02 fixed step, the
        // camera jitters for about ten steps.
        while (0.0f < amount)
        {
            vec.y = Random.Range(-0.05f, 0.05f);
            shakeCamera.transform.localPosition = vec;

            amount -= Time.deltaTime; 
            yield return new WaitForFixedUpdate();
        }
        shakeCamera.transform.localPosition = Vector3.zero;

    }

    public void Show(string EffectID, PlayerCharacter sender)
    {
        if (GameContext.Options.mbGameOver)
            return;


        if (IsEffectLimitCnt())
            return;

        mChkCnt++;

        string sPath = "Effects/Prefabs/" + EffectID;


        GameObject go = CacheManager.Instance.Instantiate(sPath, effectRoot);
        go.transform.localPosition = sender.transform.localPosition;
        go.GetComponent<FollowTarget>().Init(sender.gameObject, true);
    }

    /// <summary>
    /// The check runs before the increment, so counts 0 through 10 pass. That allows eleven effects
    /// per window.
    /// </summary>
    private bool IsEffectLimitCnt()
    {
        if (10.0f < mChkCnt)
            return true;
        return false;
    }

    private System.Collections.IEnumerator CoFireSkill()
    {
        // A stopped flash leaves intensity at 1.0. Keeping the saved base while mFlashing is set
        // stops 1.0 being captured as the base.
        if (!mFlashing)
        {
            mFlashBaseIntensity = flashLight.intensity;
            mFlashing = true;
        }
        float x = mFlashBaseIntensity;

        yield return new WaitForFixedUpdate();

        flashLight.intensity = 1.0f;
        yield return new WaitForSeconds(0.1f);

        flashLight.intensity = x;
        mFlashing = false;
    }
}
