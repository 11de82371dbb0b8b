/*
 * Each physics step, keeps this object at its starting offset from the object named PlayCamera,
 * pulled back by a fraction of how far PlayCamera has moved from where it started.
 */
using UnityEngine;
using System.Collections;

public class CameraFollower : MonoBehaviour {
	
	// 이동 속도
	public float followSpeed = 0.1f;
	
	private Vector3 pos = Vector3.zero;
	
	// 타겟과의 거리
	private Vector3 dist = Vector3.zero;
	
	// 마지막 위치 값
	private Vector3 lastPos = Vector3.zero;
		
	private GameObject atarget;
	private Transform ctarget;
	
	private Transform camTran;
	
	private Transform preTran;
	
	void Start() 
	{
		// 카메라 객체
		camTran = transform;
		
		preTran=GameObject.Find("PlayCamera").gameObject.transform;
		
		dist = camTran.localPosition - preTran.localPosition;
		lastPos = preTran.localPosition;
	}
	
	/// <summary>
	/// Checks every 0.1 s until a target is set, then every 1 s, restarting itself by name.
	/// </summary>
	IEnumerator CoSearchTarget() {
		if(atarget == null) {
			yield return new WaitForSeconds(0.1f);
			SearchTarget();	
		} else {
			yield return new WaitForSeconds(1f);
		}
		StartCoroutine("CoSearchTarget");
	}
	
	
	/// <summary>
	/// Takes the first non-null entry owned by the local player and resets dist to this object's
	/// offset from it.
	/// </summary>
	void SearchTarget() {
		PlayerCharacter hostPlayer = null;
		for(int i=0; i<GameContext.ClientHandler.ItemList.Count; i++) {
			hostPlayer = GameContext.ClientHandler.ItemList[i];
			if(hostPlayer == null)
				continue;
			if(hostPlayer.IsOwnedByLocalPlayer) {			
				atarget = hostPlayer.gameObject;
				ctarget = atarget.transform;
				dist = camTran.localPosition - ctarget.localPosition;
				break;
			}
		}
	}
	
	void FixedUpdate() {
		if(preTran!=null) {
			pos = preTran.localPosition + dist;
			// With followSpeed 0.1 and PlayCamera 10 units along x from lastPos, the camera sits 1
			// unit short of the plain offset.
			pos -= (preTran.localPosition-lastPos)*followSpeed;
			camTran.localPosition = pos;
		}
	}
}
