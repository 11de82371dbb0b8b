/*
 * Moves this object, the camera rig, toward the local player's character on each physics step,
 * shifted toward a living boss when one is found, then keeps it clear of the side walls and caps
 * its height. SearchTarget and SearchBoss run on a shared timer and fill the tracked objects and
 * transforms that FixedUpdate reads. Boss-spawn events set a delay that makes SearchTarget clear
 * the player target for a while, so the rig follows the boss alone. Mode-change and loading events
 * clear the tracked objects and zero the timer, so the next step searches at once.
 */
using UnityEngine;

public class TargetFollower : MonoBehaviour {
	public Camera ViewCamera; // maincamera
	private GameObject nearestTarget; // 가장 가까운 오브젝트
	private GameObject nearestBoss; // 가장 가까운 보스 오브젝트
	private Transform cachedTransform;
	private Transform targetTransform;
	private Transform bossTransform;

	public Vector3 targetOffset = Vector3.zero;
	Vector3 moveDelta = Vector3.zero;

	private float cameraSize = 320.0f;

	private bool isTargetOriented = false; // 타겟지향
	private bool isBattleFocus = false; // 전투포커스
	private float targetScreenCenter = 0.0f; // 타겟화면중심위치
	private float battleFocusShift = 0.0f; // 전투포커스화면중심시프트위치
	private float colliderWidth = 0;
	private float targetSearchDelay = 0.0f; // 다음 타겟 검색시간 여부
	private float bossSearchDelay = 0.0f; // 다음 보스 검색 여부

	private float searchTimer = 1.0f; // 위치 보정시간 여부
	private Vector3 tempPosition = Vector3.zero;
	private float wallCheckDistance = 9.0f;

	void Awake()
	{
		// Needs a BoxCollider2D on the same object; without one GetComponent returns null and
		// reading size throws.
		colliderWidth = GetComponent<BoxCollider2D>().size.x;
	}

	void Start ()
	{
		cachedTransform = gameObject.transform;
	}

	void FixedUpdate()
	{
		// In legend mode, when neither staying nor playing, the whole step is skipped, so the
		// timers stop counting down too.
		if( true == GameContext.ClientHandler.IsLegendMode() && false == GameContext.ClientHandler.IsStay() && false == GameContext.ClientHandler.IsPlaying() )
		{
			return;
		}

		targetSearchDelay -= Time.deltaTime;
		bossSearchDelay -= Time.deltaTime;
		searchTimer -= Time.deltaTime;

		if( searchTimer <= 0.0f )
		{
			// Rescans every 0.1 s while no player target is held, otherwise every 1 s.
			searchTimer = (null == nearestTarget)? 0.1f : 1.0f;
			SearchTarget();
			SearchBoss();
		}

		
		if( null != nearestTarget )
		{
			if( null != nearestBoss )
			{
				// The offset cancels out here, leaving the player-to-boss vector. Example: boss at
				// x=10, player at x=0, rig at 0 gives 10*0.3 + 0 - 0 = 3, so the rig aims 30% of
				// the way from player to boss.
				moveDelta = (bossTransform.localPosition+targetOffset) - (targetTransform.localPosition+targetOffset); // 타겟방향
				moveDelta = moveDelta*0.3f + (targetTransform.localPosition+targetOffset) - cachedTransform.localPosition;
				moveDelta.z = 0.0f;

				// Moving a fraction of the gap each step gives an eased approach; with deltaTime
				// 0.02 it closes 4% of the gap per step.
				cachedTransform.localPosition += moveDelta*Time.deltaTime*2.0f;
			}
			else
			{
				moveDelta = (targetTransform.localPosition+targetOffset) - cachedTransform.localPosition;
				moveDelta.z = 0.0f;
				// In hunt mode or the ice dungeon while not playing, or in boss mode before the
				// boss has spawned, only y follows the player and x stays fixed.
				if( (true == GameContext.ClientHandler.IsHuntMode() && false == GameContext.ClientHandler.IsPlaying()) || (true == GameContext.ClientHandler.IsIceDungeon() && false == GameContext.ClientHandler.IsPlaying())
				 || (true == GameContext.ClientHandler.IsBossMode() && false == GameContext.ClientHandler.IsBossSpawned)  ) 
				{
					moveDelta.x = 0.0f;
				}
				cachedTransform.localPosition += moveDelta*Time.deltaTime*4.0f;

			}
		}
		else if( null != nearestBoss )
		{
			moveDelta = (bossTransform.localPosition+targetOffset) - cachedTransform.localPosition;
			moveDelta.z = 0.0f;
			cachedTransform.localPosition += moveDelta*Time.deltaTime*4.0f;
		}

		// 왼쪽 계속충돌시 제자리 보정

		tempPosition = cachedTransform.position;
		
		// If the rig is moving left and the ray finds LeftWall closer than wallCheckDistance, x is
		// pushed back so the wall sits exactly that far away. Example: x=5 and a hit at 0 give 5-9
		// < 0, so x becomes 9. This check uses world position, while tracking uses localPosition.
		RaycastHit2D sch = Physics2D.Raycast(new Vector2(tempPosition.x, tempPosition.y), Vector2.left, wallCheckDistance, 1 << LayerMask.NameToLayer("Wall"));		
		if( null != sch.collider 
		 && moveDelta.x < 0.0f
				&& 0 == sch.collider.name.CompareTo("LeftWall"))
		{
			if(tempPosition.x - wallCheckDistance < sch.point.x )
			{
				tempPosition.x = sch.point.x + wallCheckDistance;
				cachedTransform.position = tempPosition;
			}
		}


		// Mirror of the left check. It starts from tempPosition, which the left check may already
		// have corrected.
		sch = Physics2D.Raycast(new Vector2(tempPosition.x, tempPosition.y), Vector2.right, wallCheckDistance, 1 << LayerMask.NameToLayer("Wall"));
		if( null != sch.collider 
		&& moveDelta.x > 0.0f
				&& 0 == sch.collider.name.CompareTo("RightWall"))
		{
			if(tempPosition.x + wallCheckDistance > sch.point.x )
			{
				tempPosition.x = sch.point.x - wallCheckDistance;
				cachedTransform.position = tempPosition;
			}
		}


		// 보정
		if( 3.45f < cachedTransform.localPosition.y )
		{
			// Caps local y at 3.45.
			tempPosition = cachedTransform.localPosition;
			tempPosition.y = 3.45f;
			cachedTransform.localPosition = tempPosition;

		}
	}

	void SearchTarget()
	{
		// While the delay is positive the player target is dropped, so FixedUpdate follows only
		// the boss, if there is one.
		if( 0.0f < targetSearchDelay )
		{
			nearestTarget = null;
			targetTransform = null;
			return;
		}
		targetSearchDelay = 0.0f;

		PlayerCharacter character = null;
		// Takes the first entry owned by the local player. If the list is non-empty but none is
		// owned, the previous target is kept.
		for (int i=0; i<GameContext.ClientHandler.ItemList.Count; i++)
		{
			character = GameContext.ClientHandler.ItemList[i];
			if( null != character && true==character.IsOwnedByLocalPlayer )
			{
				nearestTarget =  character.gameObject;
				targetTransform = nearestTarget.transform;
				break;
			}
		}

		if( GameContext.ClientHandler.ItemList.Count <= 0 )
		{
			// ERROR_CASE -> none target
			nearestTarget = null;
			targetTransform = null;
		}
	}

	void SearchBoss()
	{
		// In defense mode whatever boss was held before stays in place.
		if( true == GameContext.ClientHandler.IsDefenseMode() )
		{
			return;
		}

		if( 0.0f < bossSearchDelay )
		{
			nearestBoss = null;
			bossTransform = null;
			return;
		}

		PlayerCharacter character = null;
		for (int i=0; i<GameContext.ClientHandler.MonsterList.Count; i++)
		{
			character = GameContext.ClientHandler.MonsterList[i];
			// Takes the first living boss. Entries are not null-checked here, unlike in ItemList.
			if( false==character.IsDead && PlayerCharacter.CharacterRole.Boss == character.Role)
			{
				nearestBoss =  character.gameObject;
				bossTransform = nearestBoss.transform;
				return;
			}
		}

		// ERROR_CASE -> none target
		nearestBoss = null;
		bossTransform = null;
	}

	/// <summary>
	/// The size is always stored, but it reaches the camera's orthographicSize only when applyNow
	/// is true.
	/// </summary>
	public void SetPlayCameraSize(float size, bool applyNow = false)
	{
		if( true == applyNow )
		{
			cameraSize = size;
			ViewCamera.orthographicSize = cameraSize;
		}
		else
		{
			cameraSize = size;
		}
	}
	
	private void OnSetCameraTarget(object position)
	{
		// The payload must be a boxed Vector3, or the cast throws InvalidCastException. The rig
		// jumps there directly, with no easing.
		Vector3 targetPosition = (Vector3) position;
		gameObject.transform.localPosition = targetPosition;
	}

	private void OnStartPlayMode(object param)
	{
		// The event payload is ignored; play mode gets the same reset as lobby mode.
		OnStartLobbyMode();
	}
	
	private void OnStartLobbyMode()
	{
		nearestTarget = null;
		nearestBoss = null;
		isTargetOriented = false;
		isBattleFocus = false;
		targetScreenCenter = 0.0f;
		battleFocusShift = 0.0f;
		// Zeroing the timer forces a search on the next FixedUpdate. targetTransform is left set,
		// but it is only read while nearestTarget is non-null.
		searchTimer = 0.0f;
	}
	
    private void OnDestroy()
	{
	}

    private void OnEnable()
	{
        // Hunt, ice dungeon, boss and raid starts all share the lobby reset.
        EventDispatcher.Instance.AddListener("EVENT_StartPlayMode", new ValueCallback<object>(OnStartPlayMode));
		EventDispatcher.Instance.AddListener("EVENT_StartLobbyMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.AddListener("EVENT_StartHuntMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.AddListener("EVENT_StartIceDungeon", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.AddListener("EVENT_StartBossMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.AddListener("EVENT_StartRaidMode", new VoidCallback(OnStartLobbyMode));

		EventDispatcher.Instance.AddListener("EVENT_SetCameraTarget", new ValueCallback<object>(OnSetCameraTarget));
		EventDispatcher.Instance.AddListener("EVENT_NotifySpawnBoss", new ValueCallback<object>(OnNotifySpawnBoss));
		EventDispatcher.Instance.AddListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
    }

    private void OnDisable()
	{
        EventDispatcher.Instance.RemoveListener("EVENT_StartPlayMode", new ValueCallback<object>(OnStartPlayMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartLobbyMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartHuntMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartIceDungeon", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartBossMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartRaidMode", new VoidCallback(OnStartLobbyMode));

		EventDispatcher.Instance.RemoveListener("EVENT_SetCameraTarget", new ValueCallback<object>(OnSetCameraTarget));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifySpawnBoss", new ValueCallback<object>(OnNotifySpawnBoss));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
    }
	
	private void OnNotifySpawnBoss(object param)
	{
		// In boss mode the player target is suspended for 3 s, and in legend mode for 1.5 s. The
		// zeroed timer makes that take effect on the next step, and the 0.1 s rescans pick the
		// player up again once the delay runs out.
		if( true == GameContext.ClientHandler.IsBossMode() )
		{
			searchTimer = 0.0f;
			targetSearchDelay = 3.0f;
		}
		else if( true == GameContext.ClientHandler.IsLegendMode() )
		{
			searchTimer = 0.0f;
			targetSearchDelay = 1.5f;
		}
	}

	private void OnNotifyLoadingCompleted()
	{
		// The same reset as OnStartLobbyMode, run after loading finishes.
		nearestTarget = null;
		nearestBoss = null;
		isTargetOriented = false;
		isBattleFocus = false;
		targetScreenCenter = 0.0f;
		battleFocusShift = 0.0f;
		searchTimer = 0.0f;
	}
}
