/*
 * Loads a stage as a coroutine. It clears the current stage and UI, then keeps the map object
 * tagged "Map" if its name matches targetName or destroys it and waits before spawning the new
 * prefab. It then creates the player and the extras each mode needs, waits, signals that loading
 * is complete, and sets panels, camera, music and ambient effect from currentMode before entering
 * the ready state. It uses the partial class's shared fields (playerView, Hero, primaryUnit,
 * currentMode, modeHandler, stateMachine), so the map's EffectSpawner must be in playerView before
 * SetMode and the spawn points are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;
using UnityEngine.UI;


public partial class StageController : MonoBehaviour
{
	/// <summary>
	/// targetName is used both as the prefab name under Maps/Prefabs and as the name compared
	/// against the existing map. Because it yields, it only runs fully when started as a coroutine.
	/// </summary>
	public IEnumerator MoveTownToHunting(string targetName)
	{
		// The 64-bit tick count is truncated to int, so its low bits seed Unity's random generator
		// differently on each load. That seed later drives the 50/50 ambient effect choice.
		UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
		// Gravity and time scale are set here so every stage starts from these values, whatever
		// the previous stage left behind.
		Physics2D.gravity = new Vector2(0, -9.81f);
		Time.timeScale = 1.0f;

		// Ad Default On/Off
		BuffManager.DropRate.UpdateAdBuff();

		// Off BGM
		SoundManager.Instance.StopBGM();

		// LoadingPanel On
		UiPanel.Show("LoadingImagePanel");

		// InGameMenu Off
		UiPanel.Hide("FrontMenuPanel");

		// TrainingGroundPanel Off
		UiPanel.Hide("TrainingGroundPanel");

		// Event Loading Notify
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyLoadingStart");

		// Event Clear Map
		EventDispatcher.Instance.FireEvent(true, "EVENT_DestroyGObject");

		Reset();

		// UI Reset
		UIReset();

		// 기존 맵이 존재하는 경우, 이동할 맵과 같은 맵인지 체크
		var hasExistingObject = false;
		// Only one Map-tagged object is found and checked, even if several exist.
		var foundObject = GameObject.FindGameObjectWithTag("Map");

		if (null != foundObject)
		{
			var taggedName = foundObject.name;

			// Instantiated objects carry a "(Clone)" suffix. Stripping it lets "Lobby(Clone)"
			// match targetName "Lobby", since CompareTo returns 0 on equality.
			if (0 == taggedName.Replace("(Clone)", "").CompareTo(targetName))
				hasExistingObject = true;

			else
			{
				// The loop below polls every 0.6 s until no Map-tagged object remains, so the new
				// map is never spawned next to the old one.
				foundObject.GetComponent<EffectSpawner>().ForceDestroy();

				// 기존 맵이 존재하고, 이동할 맵과 다른 맵인 경우, 파괴 완료를 기다림
				while ((null != GameObject.FindGameObjectWithTag("Map")))
				{
					yield return new WaitForSeconds(0.6f);
				}
			}
		}

		// 이동할 맵을 인스턴스화
		// 기존 맵과 같은 맵인 경우, 기존 맵을 그대로 유지함
		if (hasExistingObject)
		{
			// 기존 캐릭터가 존재하는 경우, 파괴 완료를 기다림
			while ((null != GameObject.FindGameObjectWithTag("Player")))
			{
				// When the map is kept, playerView keeps its earlier value. The loop waits until
				// no Player-tagged object remains, so the Hero created below is the only one.
				yield return new WaitForSeconds(0.6f);
			}
		}
		else
		{
			// For example, targetName "Lobby" loads "Maps/Prefabs/Lobby", parented to the main
			// canvas.
			var spawnedObject = CacheManager.Instance.Instantiate("Maps/Prefabs/" + targetName, GameContext.MainCanvasObject);

			playerView = spawnedObject.GetComponent<EffectSpawner>();

			yield return new WaitForSeconds(0.2f);
		}

		// Map 정보를 통해, Game Mode 셋팅
		playerView.SetMode(currentMode);

		// Player Character 생성
		GameObject playerObject = null;
		// The player always uses this one prefab, whatever the mode.
		playerObject = CacheManager.Instance.Instantiate("Characters/Prefabs/Human_Male_Default", GameContext.MainCanvasObject);

		// Player Character 셋팅
		playerObject.transform.position = playerView.PlayerSpawnPoint.position;

		// Hero has to be assigned before the inventory's equip target is set and before InitPlayer
		// runs.
		Hero = playerObject.GetComponent<PlayerCharacter>();

		// Player Character 셋팅
		ItemInventory.Instance.EquipTarget = Hero;

		Hero.InitPlayer();

		#region #동물원 캐릭터 표시

		if (targetName.CompareTo("Lobby") == 0)
		{
			// 개발자 캐릭터의 장비 결정
			MonsterData it_model = null;

			// This only spawns when ItemInfos has an entry with key 0. That entry's Sound field
			// names the character prefab, and its Wander value is the uniform scale.
			if (GameDataTables.Instance.ItemInfos.TryGetValue(0, out it_model))
			{
				var developerCharacter = CacheManager.Instance.Instantiate("Characters/Prefabs/" + it_model.Sound, GameContext.MainCanvasObject);

				developerCharacter.transform.position = playerView.PlayerSpawnPoint.position;
				// The world position is set first. The local x is then moved by -2.0, so the
				// character stands 2 units to the left of the player's spawn point in the parent's
				// space.
				developerCharacter.transform.localPosition = new Vector3(developerCharacter.transform.localPosition.x - 2.0f,
											developerCharacter.transform.localPosition.y, developerCharacter.transform.localPosition.z);

				// 개발자 캐릭터 정보 보여주기
				var developer_info = developerCharacter.GetComponent<PlayerCharacter>();

				developer_info.InitDeveloper(null, it_model, Vector3.one * it_model.Wander);
			}
		}

		#endregion // 동물원 캐릭터 표시

		#region #타운 맵에 다른 유저들 배치
		// 타운맵 일때만 처리
		if (currentMode == EventKind.Lobby)
			CheckTownPlayers();
		#endregion

		#region #레이드 맵, 몬스터 리젠

		#region SC-3 레이드, 몬스터 리젠 요청
		if (IsRaidMode())
		{
			Send_Msg_C_Raid_EnterZone msg = new Send_Msg_C_Raid_EnterZone();
			// The zone id is fixed at 1, and the request goes out over the chat network
			// connection.
			msg.zone_id = 1;
			GameContext.ChatNetwork.Send(msg);
		}
		#endregion

		#endregion

		#region #빙하관문 게이지용 Statue 배치
		if (IsDefenseMode())
		{
			GameObject obj = CacheManager.Instance.Instantiate("InGameObjects/Prefabs/HiggsPosion", GameContext.MainCanvasObject);
			obj.transform.position = playerView.PlayStartPoint.position;

			// The defense object is kept in primaryUnit, separate from Hero.
			primaryUnit = obj.GetComponent<PlayerCharacter>();
			primaryUnit.InitDefenseObject();
		}
		#endregion

		#region #이벤트 몬스터 배치
		if (IsEventMode())
		{
			modeHandler.SpawnBoss(this, playerView.PlayStartPoint.position);
		}
		#endregion

		// The loading image stays up for one more second so the spawns above can settle.
		yield return new WaitForSeconds(1.0f);

		// Event On
		EventDispatcher.Instance.FireEvent(false, "EVENT_HideLoadingImage");
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyLoadingCompleted");

		GameObject effectObject = null;

		// Modes with no case get no panel, camera or music setup here. Lobby and Pvp follow
		// PlayerSpawnPoint and turn off auto play, while the other listed modes follow
		// PlayStartPoint.
		switch (currentMode)
		{
			case EventKind.Lobby:
				{
					UiPanel.Show("TopBarPanel");
					UiPanel.Show("DownMenuPanel");
					UiPanel.Show("PadPanel");

					Hero.SetAuto(false);

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayerSpawnPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Lobby");

					if (!GameContext.Options.LowQuality)
					{
						effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Flower", GameContext.MainCanvasObject);
						effectObject.GetComponent<TargetLabelFollower>().TargetObject = playerObject;
					}
				}
				break;
			case EventKind.Hunt: case EventKind.IceDungeon:
				{
					// TopBarPanel stays visible while in-game UI is open.
					if (!IsOpenUIInGame())
						UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Hide("PadPanel");

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayStartPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Hunt");

					if (!GameContext.Options.LowQuality)
					{
						// Range with int bounds excludes the upper bound, so it returns 0 or 1 and
						// each firefly prefab has an even chance.
						if (UnityEngine.Random.Range(0, 2) == 0)
							effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly", GameContext.MainCanvasObject);

						else
							effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly2", GameContext.MainCanvasObject);

						effectObject.GetComponent<TargetLabelFollower>().TargetObject = playerObject;
					}
				}
				break;
			case EventKind.Boss:
				{
					if (!IsOpenUIInGame())
						UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Hide("PadPanel");

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayStartPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Boss");

					if (!GameContext.Options.LowQuality)
					{
						if (UnityEngine.Random.Range(0, 2) == 0)
							effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly", GameContext.MainCanvasObject);

						else
							effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly2", GameContext.MainCanvasObject);

						effectObject.GetComponent<TargetLabelFollower>().TargetObject = playerObject;
					}
				}
				break;
			case EventKind.Legend:
				{
					if (!IsOpenUIInGame())
						UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Hide("PadPanel");

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayStartPoint.position);

					// Legend picks its music from IsSecretRoom and spawns no ambient effect.
					if (IsSecretRoom())
						SoundManager.Instance.PlayBGM("BGM_Halloween");

					else
						SoundManager.Instance.PlayBGM("BGM_Legend");
				}
				break;
			case EventKind.Pvp:
				{
					UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Show("PadPanel");

					Hero.SetAuto(false);

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayerSpawnPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Lobby");

					// Unlike the other modes, Pvp spawns its ambient effect even when LowQuality
					// is on.
					effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Flower", GameContext.MainCanvasObject);
					effectObject.GetComponent<TargetLabelFollower>().TargetObject = playerObject;
				}
				break;
			case EventKind.Raid:
				{
					if (!IsOpenUIInGame())
						UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Hide("PadPanel");

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayStartPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Hunt");

					if (!GameContext.Options.LowQuality)
					{
						effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly", GameContext.MainCanvasObject);
						effectObject.GetComponent<TargetLabelFollower>().TargetObject = playerObject;
					}
				}
				break;
			case EventKind.TrainingGround:
				{
					UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Hide("PadPanel");

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayStartPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Hunt");
				}
				break;
			case EventKind.Defense:
				{
					if (!IsOpenUIInGame())
						UiPanel.Hide("TopBarPanel");
					UiPanel.Hide("DownMenuPanel");
					UiPanel.Hide("PadPanel");

					EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", playerView.PlayStartPoint.position);

					SoundManager.Instance.PlayBGM("BGM_Hunt");

					if (!GameContext.Options.LowQuality)
					{
						effectObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Snow", GameContext.MainCanvasObject);
						effectObject.GetComponent<TargetLabelFollower>().TargetObject = playerObject;
					}
				}
				break;
			case EventKind.Event:
			case EventKind.RankDungeon:
			case EventKind.SecretRoom:
				{
					// These modes leave UI, camera and music setup entirely to the mode handler.
					modeHandler.OnLoadMap(this);
				}
				break;
		}

		// The front menu comes back here after being hidden at the start of loading, once the
		// mode-specific panels are settled.
		UiPanel.Show("FrontMenuPanel");  // 인게임 메뉴 On

		// The ready state is entered last, after the map, characters and mode objects all exist.
		stateMachine.ChangeState("eS_Ready");

		// The event buff is refreshed at the end of the load, matching the ad buff refresh at the
		// start.
		BuffManager.DropRate.UpdateEventBuff();
	}
}
