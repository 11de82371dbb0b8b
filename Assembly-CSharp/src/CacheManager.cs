using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 리소스 캐싱을 관리합니다.
/// </summary>
public class CacheManager : MonoBehaviour
{
    /// <summary>
    /// 캐시 매니저 인스턴스
    /// </summary>
    static CacheManager instance;
    //=============================
    //    변수
    //=============================
    /// <summary>
    /// 캐싱된 인스턴스의 유지 시간
    /// </summary>
    const float fCachingTime = 600f;

    /// <summary>
    /// 캐싱된 인스턴스를 담아두는 부모 오브젝트
    /// </summary>
    public UnityEngine.GameObject poolRoot;

    /// <summary>
    /// 각 캐싱 정보들을 관리합니다.
    /// </summary>
    Dictionary<string, PooledEntry> dicCachingObj = new Dictionary<string, PooledEntry>();

    /// <summary>
    /// 지연 해제할 오브젝트를 기록해서 관리합니다.
    /// 지연 시간이 지나면 캐시에 넣습니다.
    /// </summary>
    List<DelayedRelease> listTimer = new List<DelayedRelease>();

    //=============================
    //    구조체
    //=============================
    /// <summary>
    /// 캐쉬관리 목록
    /// fLiveTime : 시간이 지나지 않는 한 제거하지 않는다.
    /// listGameObject1을 캐시로 해서 관리
    /// </summary>
    class PooledEntry
    {
        /// <summary>
        /// 객체의 제거 시간
        /// </summary>
        public float fLiveTime;
        /// <summary>
        /// 캐싱하고 있는 게임오브젝트 리스트
        /// </summary>
        public List<UnityEngine.GameObject> listGameObject1 = new List<GameObject>();
    }

    /// <summary>
    /// 캐시로 컨트롤해야하는 시간 계산용 
    /// </summary>
    class DelayedRelease
    {
        /// <summary>
        /// 객체의 제거 시간
        /// </summary>
        public float fRemoveTime;
        /// <summary>
        /// 지연 해제할 인스턴스
        /// </summary>
        public UnityEngine.GameObject instanceObject;
        /// <summary>
        /// 리소스의 경로 이름
        /// </summary>
        public string strKeyName = string.Empty;
    }
    //=============================
    //    시작/중지
    //=============================
    void OnEnable()
    {
        // The first check runs 1 second after enabling, then keeps moving due delayed releases
        // into the cache.
        StartCoroutine("CoAfterReuse", 1.0f);
        StartCoroutine("CoMemoryRelease", fCachingTime);
    }

    //=============================
    //    초기화
    //=============================

    /// <summary>
    ///  캐싱 매니저 스태틱 인스턴스를 반환합니다.
    ///
    ///  응용프로그램 내에서 멤버 함수 또는 변수에 접근하기 위해서 이 프로퍼티로 접근할 수 있습니다.
    /// <example>
    /// 예시) <para />
    /// <code>
    /// CacheManager.Instance 
    /// </code>
    /// </example> 
    /// </summary>
    public static CacheManager Instance
    {
        get
        {
            if (instance == null)
            {
                // An existing component in the scene is used first. A new GameObject is made only
                // when none is found.
                instance = FindObjectOfType(typeof(CacheManager)) as CacheManager;
                if (instance == null)
                {
                    UnityEngine.GameObject newObject1 = new GameObject("CacheManager");
                    instance = newObject1.AddComponent<CacheManager>();
                }
            }
            return instance;
        }
    }

    //=============================
    //    리소스 로딩
    //=============================

    /// <summary>
    /// 애셋번들에 넣어진 리소스 파일을 불러옵니다. 캐시는 하지 않습니다.
    /// </summary>
    /// <param name="strFileName">불러오고자 하는 리소스 이름</param>
    /// <returns></returns>
    public GameObject GetResource(string strFileName)
    {
        // The loaded asset is returned as is, not an instance. Changes to it affect every later
        // clone.
        UnityEngine.GameObject handle = ResourceLoader.Instance.Load<GameObject>(strFileName, true);
        if (null != handle)
        {
            return handle;
        }
        return null;
    }

    //=============================
    //    리소스 생성
    //=============================

    /// <summary>
    /// 리소스의 인스턴스를 얻어낼 수 있습니다.
    /// 캐싱된 리소스가 있다면 그것을 돌려주고 없다면 리소스 매니저에서 로드합니다.
    /// </summary>
    /// <param name="strFileName">가져올 리소스 이름</param>
    /// <param name="parent">부모가 될 게임 오브젝트</param>
    /// <returns></returns>
    public UnityEngine.GameObject Instantiate(string strFileName, UnityEngine.GameObject parent)
    {
        PooledEntry resourceObject = null;
        UnityEngine.GameObject tmpObject = null;
        if (dicCachingObj.TryGetValue(strFileName, out resourceObject))
        {
            if (0 < resourceObject.listGameObject1.Count)
            {
                // The oldest pooled instance is reused first, matching the order CoMemoryRelease
                // destroys them in.
                tmpObject = resourceObject.listGameObject1[0] as GameObject;
                resourceObject.listGameObject1.RemoveAt(0);
                if (null == tmpObject)
                {// 캐싱된 리소스가 유효하지 않습니다.
                }
                if (null != parent)
                {// 부모가 설정되어 있습니다.
                    // Reparenting comes before the resets below, so local position, rotation and
                    // scale are relative to the new parent.
                    tmpObject.transform.parent = parent.transform;
                }
                else
                {
                    tmpObject.transform.parent = null;
                }
                // 캐싱된 리소스의 위치를 정렬합니다.
                tmpObject.transform.localPosition = Vector3.zero;
                tmpObject.transform.localEulerAngles = Vector3.zero;
                tmpObject.transform.localScale = Vector3.one;

                // A pooled instance was deactivated in DestroyResource, so it must be shown again.
                // A fresh clone keeps the prefab's own active state.
                tmpObject.SetActive(true);
                return tmpObject;
            }
        }

        // 리소스 매니저에게 리소스를 가져온 뒤 로딩합니다.
        tmpObject = ResourceLoader.Instance.Load<GameObject>(strFileName, true);
        if (null != tmpObject)
        {// 부모가 설정되어 있는지 확인합니다.
            // The loaded asset is cloned. The asset itself is never handed out or pooled.
            tmpObject = UnityEngine.Object.Instantiate(tmpObject) as UnityEngine.GameObject;
            if (null != parent)
            {
                tmpObject.transform.parent = parent.transform;
            }

            tmpObject.transform.localPosition = Vector3.zero;
            tmpObject.transform.localEulerAngles = Vector3.zero;
            tmpObject.transform.localScale = Vector3.one;

            return tmpObject;
        }
        return null;
    }
    /// <summary>
    /// 캐싱된 로드 정보를 찾지 않고 바로 반환합니다.
    /// 단순 리소스 인스턴스를 원할 때 이 함수를 호출합니다.
    /// </summary>
    public UnityEngine.GameObject InstantiateByNoCache(string strFileName, UnityEngine.GameObject parent)
    {
        UnityEngine.GameObject tmpObject = null;
        tmpObject = ResourceLoader.Instance.Load<GameObject>(strFileName, true);
        if (null != tmpObject)
        {// 부모가 설정되어 있는지 확인합니다.
            tmpObject = UnityEngine.Object.Instantiate(tmpObject) as UnityEngine.GameObject;
            if (null != parent)
            {
                tmpObject.transform.parent = parent.transform;
            }

            tmpObject.transform.localPosition = Vector3.zero;
            tmpObject.transform.localEulerAngles = Vector3.zero;
            tmpObject.transform.localScale = Vector3.one;

            return tmpObject;
        }
        return null;
    }
    /// <summary>
    /// 캐싱 정보에 부모가 없는 리소스를 반환합니다.
    /// </summary>
    public UnityEngine.GameObject Instantiate(string strFileName)
    {
        return Instantiate(strFileName, null);
    }
    /// <summary>
    /// 리소스를 파괴하지 않습니다. 캐싱해서 메모리에 남겨둔 상태로 관리됩니다.
    /// </summary>
    /// <param name="strFileName">리소스 파일 이름</param>
    /// <param name="handle">해제하고자 하는 인스턴스</param>
    /// <param name="fDelayTime">해제하고자 하는 시간</param>
    public void DestroyResource(string strFileName, UnityEngine.GameObject handle, float fDelayTime = 0.0f)
    {
        if (null == handle)
        {// 핸들이 없을 때 해제를 했으면 실패로 처리.
            return;
        }
        PooledEntry resourceObject = null;
        // The instance is hidden under poolRoot at once, even with a delay. The delay only
        // postpones when Instantiate can hand it out again.
        handle.transform.parent = poolRoot.transform;
        handle.SetActive(false);

        // A delay of zero or less puts the instance into the cache immediately.
        if (0.0f < fDelayTime)
        {// 지연해서 캐시에 넣어야 합니다. 기록 후 CoAfterReuse 코루틴에서 처리합니다.
            DelayedRelease timer = new DelayedRelease();
            timer.fRemoveTime = Time.time + fDelayTime;
            // The key drops "(Clone)" so an instance's own name maps to the prefab key:
            // "Fx/Hit(Clone)" becomes "Fx/Hit". Instantiate looks up the name unchanged, so reuse
            // needs the stripped name to equal the name later passed to Instantiate.
            timer.strKeyName = strFileName.Replace("(Clone)", string.Empty);
            timer.instanceObject = handle;
            listTimer.Add(timer);
        }
        else
        {// 바로 캐시에 넣습니다.
            if (dicCachingObj.TryGetValue(strFileName.Replace("(Clone)", string.Empty), out resourceObject))
            {
                // Every return renews the expiry of the whole entry to now + 600 seconds, not per
                // instance. An entry that keeps receiving instances never expires.
                resourceObject.fLiveTime = Time.time + fCachingTime;
                resourceObject.listGameObject1.Add(handle);
            }
            else
            {
                resourceObject = new PooledEntry();
                resourceObject.fLiveTime = Time.time + fCachingTime;
                resourceObject.listGameObject1.Add(handle);
                dicCachingObj.Add(strFileName.Replace("(Clone)", string.Empty), resourceObject);
            }
        }
    }
    //=============================
    //    캐싱 관리 코루틴
    //=============================

    /// <summary>
    /// 유지 시간이 지난 캐싱 인스턴스를 하나 파괴한 뒤 다시 자신을 호출합니다.
    /// </summary>
    /// <param name="fTime">주기</param>
    /// <returns></returns>
    IEnumerator CoMemoryRelease(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        UnityEngine.GameObject objTmp = null;
        foreach (System.Collections.Generic.KeyValuePair<string, PooledEntry> val1 in dicCachingObj)
        {
            // Only entries idle past fLiveTime with at least one pooled instance qualify. The
            // oldest instance, at index 0, is destroyed.
            if (val1.Value.fLiveTime < Time.time && 0 < val1.Value.listGameObject1.Count)
            {
                objTmp = val1.Value.listGameObject1[0] as GameObject;
                val1.Value.listGameObject1.RemoveAt(0);
                UnityEngine.Object.Destroy(objTmp);
                // The pass stops after destroying one instance and restarts after 1 second, so an
                // expired entry loses one instance per second.
                StartCoroutine("CoMemoryRelease", 1.0f);
                yield break;
            }
        }
        // When nothing has expired, the next check is fCachingTime (600 seconds) later.
        StartCoroutine("CoMemoryRelease", fCachingTime);
    }

    /// <summary>
    /// 캐시매니저가 활성화될 때 이 코루틴을 호출한 후
    /// 지연시간이 지난 리소스 인스턴스를 캐시에 넣습니다.
    /// </summary>
    /// <param name="fTime">처음 대기 시간</param>
    /// <returns></returns>
    IEnumerator CoAfterReuse(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        while (true)
        {
            float fDelay = 1.0f;
            DelayedRelease timer = null;
            if (0 < listTimer.Count)
            {
                timer = listTimer[0];
                // An entry becomes due only once Time.time is past fRemoveTime.
                if (timer.fRemoveTime < Time.time)
                {// 시간이 되었습니다. 캐시에 넣습니다.
                    listTimer.RemoveAt(0);

                    PooledEntry resourceObject = null;
                    if (dicCachingObj.TryGetValue(timer.strKeyName, out resourceObject))
                    {
                        resourceObject.fLiveTime = Time.time + fCachingTime;
                        resourceObject.listGameObject1.Add(timer.instanceObject);
                    }
                    else
                    {
                        resourceObject = new PooledEntry();
                        // This is the same value as fCachingTime.
                        resourceObject.fLiveTime = Time.time + 600f;
                        resourceObject.listGameObject1.Add(timer.instanceObject);
                        dicCachingObj.Add(timer.strKeyName, resourceObject);
                    }
                    // After moving one instance, the loop checks again after 0.05 seconds, so a
                    // backlog of due entries drains at about 20 per second.
                    fDelay = 0.05f;
                }
                else
                {
                    // Only the head of listTimer is checked. Entries behind it wait at least until
                    // it is due, even if they are due earlier. With the head due at 10.0 and
                    // Time.time 7.5, the loop sleeps 2.5 seconds.
                    fDelay = timer.fRemoveTime - Time.time;
                }
            }
            yield return new WaitForSeconds(fDelay);
        }
    }
}
