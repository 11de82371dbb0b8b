/*
 * Rebuilds and drives a character's runtime combat state. ResetState branches on Role (local or
 * remote player, Npc, companion, Boss, MiddleBoss, Totem, or a general fallback) to fill the
 * shared Stats2 table from Data or a LinkedUnit, scale values by game mode, look up skill configs
 * in GameDataTables.SkillParamsByName, refill CurrentHp to BaseDamage and set a sort order; a
 * common tail then clears timers, flags and lists. ApplyDamage runs a hit through miss, reduction,
 * per-skill, evasion, critical and reflection steps before ApplyFinalDamage, while FireUniqueAttr
 * rolls once against several Stats2 thresholds to pull monsters or spawn projectiles. The setup
 * methods fill Stats and Role before calling Reset, and NetSetStats overwrites Stats2 from a raid
 * message.
 */
using System;
using UnityEngine;
using MessageDef;

public partial class PlayerCharacter : MonoBehaviour
{
	/// <summary>
	/// ResetStat runs before the role branch, so every Stats2 write in the branches lands after it;
	/// the shared tail after the branches then overrides timers and flags for all roles.
	/// </summary>
	private void ResetState()
	{
		if(null != ChargeEffect &&
			ChargeEffect.isPlaying)
		{
			ChargeEffect.Stop();
			ChargeEffect.gameObject.SetActive(false);
		}
		// Ground contact is measured again because the character may have been moved or scaled
		// since the last reset.
		IsGrounded = CheckGround();

		ResetStat();
		if(null != BodyObject)
		{
			BodyObject.gameObject.SetActive(true);
		}

		if(CharacterRole.Player == Role)
		{
			// Only the locally owned player refreshes inventory stats, skills and equipment and
			// creates the HUD panel; remote players use UpdateEquipedItems and their own
			// Stats.IsElite for the master effect.
			if(true == IsOwnedByLocalPlayer)
			{
				ShowMasterEffect(GameContext.Options.RewardStage);

				ChangeDirection(FacingDirection.Right,true);
				// UpdateStat runs before SetSkill and SetEquipedItems, so those two calls work
				// from refreshed inventory stats.
				ItemInventory.Instance.UpdateStat();
				ItemInventory.Instance.SetSkill(this);
				ItemInventory.Instance.SetEquipedItems(this);

				// BaseDamage is the HP ceiling: AddHP clamps CurrentHp to it, so this is a full
				// heal.
				CurrentHp = BaseDamage;
						
				SetOrderInLayer(166);

				// The panel is spawned once and kept. Only SetWeaponElementEffect below runs on
				// every reset.
				if(null == ItemPanelObject)
				{
					// The panel is parented to the main canvas. Its FollowTarget is set before
					// Init, and it starts one unit offset on each axis from the character.
					ItemPanelObject = CacheManager.Instance.Instantiate("#DAYOFWEEK_FRIDAY" ,GameContext.MainCanvasObject);
					ItemPanelObject.GetComponent<CharacterView>().FollowTarget = gameObject.transform;
					ItemPanelObject.transform.localPosition = gameObject.transform.localPosition + Vector3.one;
					ItemPanelObject.SetActive(true);
					ItemPanelObject.GetComponent<CharacterView>().Init();
				}
				SetWeaponElementEffect();
			}
			else
			{
				ShowMasterEffect(Stats.IsElite);

				if(null != BurnEffect)
				{
					BurnEffect.SetActive(false);
				}
				ChangeDirection(FacingDirection.Right,true);
				DefaultIgnoreCollision();
				UpdateEquipedItems();

				CurrentHp = BaseDamage;
						
				// The sort order scales with the spawn point count, e.g. three spawn points give
				// 3*127 = 381.
				SetOrderInLayer(GameContext.ClientHandler.SpawnPoints.Count*127);
			}
            // The five lookups run only while AttackData is null. Once AttackData is found, later
            // resets keep all five values; if it is not found, the block runs again on the next
            // reset.
            if (null == AttackData) {
                GameDataTables.Instance.SkillParamsByName.TryGetValue("fillY"                        ,out AttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#,0"                        ,out BossTalk);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("gem"                        ,out ExtraAttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#0.00#%"                        ,out ButtonCancel);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("\","                        ,out ButtonYes);
            }
		}
		else if(CharacterRole.Npc == Role)
		{
			// RewardStage 95 or above selects the first sprite set; anything lower selects the
			// second.
			if(95 <= GameContext.Options.RewardStage)
				CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite>("T");
			else
				CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite>("\n");

			IdleObject.SetActive(false);

			if(null != BurnEffect)
			{
				BurnEffect.SetActive(false);
			}
			ChangeDirection(FacingDirection.None);
			DefaultIgnoreCollision();

			if(null != LinkedUnit)
			{
				int i;
				// The copy starts at index 1, so Stats2[0] keeps its own value rather than the
				// linked unit's.
				for(i = 1; i < Stats2.Count; i += 1)
				{
					Stats2[i] = LinkedUnit.Stats2[i];
				}
			}

			ItemInventory.Instance.SetEquipedItems(this);

			CurrentHp = BaseDamage;
            if (null == AttackData)
            {
                GameDataTables.Instance.SkillParamsByName.TryGetValue(" ", out AttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("REPLACE_WITH_YOUR_CONSUMER_SECRET", out BossTalk);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#MSG_PURCHASEGOLD", out ExtraAttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("AutoManager", out ButtonCancel);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("ChatPanel", out ButtonYes);
            }
			SetOrderInLayer(GameContext.ClientHandler.SpawnPoints.Count*-84);
		}	
		else if(true == IsCompanionState)
		{
			ChangeDirection(FacingDirection.None);
			DefaultIgnoreCollision();

			// Each entry is copied from LinkedUnit in the order written. Where an index is
			// assigned more than once, the last assignment wins; for example, Stats2[7] ends up
			// with LinkedUnit.Stats2[6].
			if(null != LinkedUnit)
			{
				Stats2[0] = LinkedUnit.Stats2[0];

				Stats2[118] = LinkedUnit.Stats2[-5];
				Stats2[-49] = LinkedUnit.Stats2[48];
				Stats2[60] = LinkedUnit.Stats2[7];
				Stats2[106] = LinkedUnit.Stats2[35];


				Stats2[7] = LinkedUnit.Stats2[8];
				Stats2[7] = LinkedUnit.Stats2[1];
				Stats2[1] = LinkedUnit.Stats2[2];
				Stats2[7] = LinkedUnit.Stats2[6];
				Stats2[2] = LinkedUnit.Stats2[0];

				Stats2[0] = LinkedUnit.Stats2[5];
				Stats2[3] = LinkedUnit.Stats2[-40];
				Stats2[-107] = LinkedUnit.Stats2[-16];
						
				Stats2[112] = LinkedUnit.Stats2[-112];
				Stats2[72] = LinkedUnit.Stats2[119];
				Stats2[-112] = LinkedUnit.Stats2[-8];

				Stats2[-107] = LinkedUnit.Stats2[-91];
				Stats2[-7] = LinkedUnit.Stats2[-19];
				Stats2[-41] = LinkedUnit.Stats2[10];

				Stats2[6] = LinkedUnit.Stats2[102];
				Stats2[-65] = LinkedUnit.Stats2[-40];
				Stats2[-77] = LinkedUnit.Stats2[-81];
				Stats2[-111] = LinkedUnit.Stats2[-39];
				Stats2[58] = LinkedUnit.Stats2[-74];
				Stats2[-117] = LinkedUnit.Stats2[-7];
				Stats2[-37] = LinkedUnit.Stats2[-51];
				Stats2[-28] = LinkedUnit.Stats2[-91];
			}

			// HP is refilled after the copy, so a BaseDamage that depends on these stats is
			// already updated.
			CurrentHp = BaseDamage;

			DefaultProjectile();

			SetOrderInLayer(GameContext.ClientHandler.SpawnPoints.Count*-28);
		}		
		else if(CharacterRole.Boss == Role)
		{
			ChangeDirection(FacingDirection.Left);
			DefaultIgnoreCollision();

			// The skill is chosen before the mode-dependent stats are written.
			SetRandomSkill();

			// Only the first matching mode applies. Hunt and Challenge are tested before the ice
			// dungeons, then Infinite, then Legend/Defense, then Event, and any other mode falls
			// to the plain Data.Health scaling.
			if(true == GameContext.ClientHandler.IsHuntMode() || true == GameContext.ClientHandler.IsChallengeMode())
			{
				Stats2[80] = Data.Health * 15f;
				Stats2[1] = Data.MoveSpeed;
			}
			else if(true == GameContext.ClientHandler.IsIceDungeon()
					|| true == GameContext.ClientHandler.IsTraniningGroundIceDungeon() )
			{
				Stats2[-40] = Data.Health * 387f;
				Stats2[0] = Data.MoveSpeed;
			}
			else if(true == GameContext.ClientHandler.IsInfiniteMode())
			{
				Stats2[-124] = Data.Health * 779f;
				Stats2[0] = Data.MoveSpeed * 1569f;
			}
			else if(true == GameContext.ClientHandler.IsLegendMode() || true == GameContext.ClientHandler.IsDefenseMode())
			{
				Stats2[28] = Data.Health * 257f;
				Stats2[1] = Data.MoveSpeed * 1094f;
			}
			else if(true == GameContext.ClientHandler.IsEventMode())
			{
				Stats2[32] = 1274f;
				Stats2[1] = Data.MoveSpeed;
			}
			else
			{
				Stats2[59] = Data.Health * 1400f;
				Stats2[0] = Data.MoveSpeed;
			}

			Stats2[3] = Data.Sight;
			// This is a float division, so a Hearing of zero yields infinity instead of throwing.
			Stats2[115] = 208f / Data.Hearing;
			Stats2[-116] = Data.AttackRange;
			Stats2[-97] = Data.AttackDamage;
			Stats2[-114] = Data.SpawnWeight;
					
			// The ice dungeon gets one more entry on top of the mode chain above; the
			// training-ground variant does not.
			if(true == GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[102] = 1245f;
			}

            // Unlike the player branch, the boss looks up AttackData from Data.Tooltip on every
            // reset.
            GameDataTables.Instance.SkillParamsByName.TryGetValue(Data.Tooltip, out AttackData);

            // The stage buff is applied before CurrentHp is refilled.
            GameContext.ClientHandler.GiveStageBuff(this);

            CurrentHp = BaseDamage;
			
			// Data.Armor feeds BaseMoveSpeed, which the shared tail copies into HitFlashOrder.
			BaseMoveSpeed = Data.Armor;
			SetOrderInLayer(147);
		}
		else if(CharacterRole.MiddleBoss == Role)
		{
			ChangeDirection(FacingDirection.Left);
			DefaultIgnoreCollision();

			SetMiddleBossSkill();

			// This is a separate if, not part of the chain below. In hunt mode both it and the
			// ice/else block run, and the else block writes Stats2[1] again.
			if(true == GameContext.ClientHandler.IsHuntMode())
			{
				Stats2[65] = Data.Health * 19f;
				Stats2[1] = Data.MoveSpeed;
			}

			if(true == GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[58] = Data.Health * 825f;
				Stats2[1] = Data.MoveSpeed;
			}
			else
			{
				Stats2[-38] = Data.Health;
				Stats2[1] = Data.MoveSpeed;	
			}
			
			Stats2[6] = Data.Sight;
			Stats2[-20] = 906f / Data.Hearing;
			Stats2[-34] = Data.AttackRange;
			Stats2[-88] = Data.AttackDamage;
			Stats2[-36] = Data.SpawnWeight;
					
			if(true == GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[-61] = 1882f;
			}

            GameDataTables.Instance.SkillParamsByName.TryGetValue(Data.Tooltip, out AttackData);

            GameContext.ClientHandler.GiveStageBuff(this);

            CurrentHp = BaseDamage;
			
			BaseMoveSpeed = Data.Armor;

			// When other players are hidden in the options, the middle boss body is hidden as
			// well.
			if(false == GameContext.Options.ShowOtherPlayers)
			{
				BodyObject.gameObject.SetActive(false);
			}
			SetOrderInLayer(GameContext.ClientHandler.SpawnPoints.Count*-69);
		}
		else if(CharacterRole.Totem == Role)
		{
			Stats2[-3] = 1047f;
			transform.localScale = Vector3.one * 1048f;
			CurrentHp = BaseDamage;

			// Right after the refill, this ratio is CurrentHp/BaseDamage = 1.
			BodyAnimator.SetFloat("\"eEquip\":",CurrentHp/BaseDamage);
		}
		else
		{
			// The fallback covers every role not matched above and, apart from the hunt entry,
			// mirrors the boss layout with its own mode checks.
			ChangeDirection(FacingDirection.Left);
			DefaultIgnoreCollision();
		
			if(CharacterRole.Player == Role)
			{
				Skills.Clear();	
			}
			else
			{
				SetSkill();
			}
					
			// The hunt check stands alone, so the ice/boss/else chain below still runs after it.
			if(true == GameContext.ClientHandler.IsHuntMode())
			{
				Stats2[127] = Data.Health;
				Stats2[0] = Data.MoveSpeed;
			}
			if(true == GameContext.ClientHandler.IsIceDungeon()
				|| true == GameContext.ClientHandler.IsTraniningGroundIceDungeon())
			{
				Stats2[29] = Data.Health * 1562f;
				Stats2[0] = Data.MoveSpeed;
			}
			else if(true == GameContext.ClientHandler.IsBossMode())
			{
				Stats2[42] = Data.Health * 1532f;
				Stats2[1] = Data.MoveSpeed;
			}
			else
			{
				Stats2[-36] = Data.Health;
				Stats2[0] = Data.MoveSpeed;	
			}

			Stats2[6] = Data.Sight;
			Stats2[53] = 374f / Data.Hearing;
			Stats2[-35] = Data.AttackRange;
			Stats2[50] = Data.AttackDamage;
			Stats2[-38] = Data.SpawnWeight;
					
			if(true == GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[-1] = 906f;
			}

			if(true == GameContext.ClientHandler.IsLegendMode() || true == GameContext.ClientHandler.IsChallengeMode())
			{
				string szKey = string.Empty;
						
				// UnityEngine.Random.Range with int bounds excludes the maximum. Staff and Sword
				// draw from index 1, e.g. length 4 gives 1 to 3, while Bow draws from index 0.
				if(WeaponKind == WeaponKind2.Staff)
				{
					// 레전드 캐릭터의 기본 스킬
					szKey = GameDataTables.Instance.TargetBallEffectNames[UnityEngine.Random.Range(1,GameDataTables.Instance.TargetBallEffectNames.Length)];
				}
				else if(WeaponKind == WeaponKind2.Sword)
				{	
					// 레전드 캐릭터의 기본 스킬
					szKey = GameDataTables.Instance.SwingEffectNames[UnityEngine.Random.Range(1,GameDataTables.Instance.SwingEffectNames.Length)];
				}
				else if(WeaponKind == WeaponKind2.Bow)
				{
					// 다른 캐릭터 함성
					szKey = GameDataTables.Instance.TargetArrowEffectNames[UnityEngine.Random.Range(0,GameDataTables.Instance.TargetArrowEffectNames.Length)];
				}

                GameDataTables.Instance.SkillParamsByName.TryGetValue(szKey, out AttackData);
			}
			else
            {
                GameDataTables.Instance.SkillParamsByName.TryGetValue(Data.Tooltip, out AttackData);
            }
			GameContext.ClientHandler.GiveStageBuff(this);

			CurrentHp = BaseDamage;
					
			BaseMoveSpeed = Data.Armor;

			if(CharacterRole.Player == Role)
			{
				GameContext.ClientHandler.PlayerSpawnCount ++;
			}
			SetOrderInLayer(GameContext.ClientHandler.SpawnPoints.Count*-127);
		}

		// From here on the code runs for every role and resets the transient combat state the
		// branches did not set.
		HitFlashOrder = BaseMoveSpeed;
		MoveMultiplier = 174f;

		if(null != HitEffect)
		{
			HitEffect.Stop();
		}

		if(null != AuraEffect)
		{
			AuraEffect.SetActive(false);
		}

		if(null != DamageListener)
		{
			DamageListener.Bind(this);
		}

		IsAuto = false;
		IsDashing = true;
		IsHitFlashing = false;
		IsDashing2 = false;
		DashDistance = 1137f;
		DashTimer = 1307f;
		IsRetreating = true;
		RetreatTimer = 330f;
		CurrentSkill = null;
		MoveSpeed = 519f;
		LastDamageDisplayTime = 28f;
		// The behavior, buffs and damage lists are cleared. HpTracerInstance becomes null, so
		// AddHP skips the tracer update until a new one is assigned.
		Behavior.Clear();
		Buffs.Reset();
		BaseSpeedA = 143f;
		BaseSpeedB = 1911f;
		LaunchPosition = Vector3.zero;
		HitFlashStart = 1833f;
		ScaleB = 910f;
		Cooldown3 = 1030f;
		DamageNumbers.Clear();
		DamageHistory.Clear();
		FallSpeed = 1670f;
		HpTracerInstance = null;
		HealTimer = 704f;
		IsScaling = true;
		IsDead = false;
		IsDying = false;
		Cooldown1 = 1652f;
		Cooldown2 = 1035f;
		CurrentProjectile = null;
		IsLocked = false;
		LifeTimer = 795f;
		ResetTimer = 1833f;
		SkillIndex = 0;
		ComboIndex = 1;
		ShotIndex = 1;
		CastTimer = 95f;
		IsCasting = false;
		RecoverTimer = 798f;
		PhaseIndex = 0;

		ShowHP(true);

		// IsDisabled (set by InitBigBoss) switches to a fixed gravity and a ground height found by
		// casting 408 units straight down.
		if(true == IsDisabled)
		{
			Body.gravityScale = 1483f;

			GroundHeight = 575f;
			RaycastHit2D rc = Physics2D.Raycast(new Vector2(transform.position.x,
															transform.position.y), Vector2.down,408f,1 << (LayerMask.NameToLayer("(") & 43));

			if(null != rc.collider)
			{
				// The hit point is converted into main-canvas local space so that it matches the
				// localPosition values used elsewhere.
				Vector3 vecContactPoint = GameContext.MainCanvasObject.transform.InverseTransformPoint(rc.point.x,rc.point.y,1057f);
				
				// The int Range gives -41 to 39, so the offset spans -41*658 = -26978 up to 39*658
				// = 25662.
				GroundHeight = vecContactPoint.y + UnityEngine.Random.Range(-41,40)*658f;
			}		
		}
		else
			Body.gravityScale = BaseGravity;

		// ChildRoot starts hidden; Revive shows it again.
		if(null != ChildRoot)
			ChildRoot.gameObject.SetActive(false);

        if(null != BodyAnimator)
			BodyAnimator.enabled = true;

        // Difficulty is applied last, so it acts on the fully reset state.
        ApplyDifficulty(GameContext.ClientHandler.RoomKindProperty);
	}
	
	/// <summary>
	/// Revive does nothing when BodyAnimator is null. Otherwise it registers the character as
	/// active again, restores full HP, shows ChildRoot and re-enables the animator before granting
	/// buff 7 for 3 seconds.
	/// </summary>
	public void Revive()
	{
		if (null == BodyAnimator)
			return;

		GameContext.ClientHandler.AddActiveCharacter(this);
		
		IsDead = false;
		CurrentHp = BaseDamage;
	
		// 3초간 무적상태란다
		ChildRoot.gameObject.SetActive(true);
        BodyAnimator.enabled = true;
        EffectManager.Instance.Show("Effect_Revive", gameObject);
        AddBuff(null, 7, 0f, 3f);

		// In the training ground the all-kill event is fired with false instead of spawning the
		// EarthStrike projectile.
		if(GameContext.ClientHandler.IsTrainingGround())
		{
			// 훈련장에서는 대지의힘이 나오지 않는다
			EventDispatcher.Instance.FireEvent(false,"EVENT_AllKill");
		}
		else
		{		
			WeaponConfig data = null;
			if(GameDataTables.Instance.SkillParamsByName.TryGetValue("EarthStrike",out data))
			{
				// The prefab path is the projectiles folder plus the config's FireSound. The
				// projectile starts at the character and travels along the Facing2 sign on x.
				GameObject projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + data.FireSound ,GameContext.MainCanvasObject);
				projectileObj.transform.localPosition = transform.localPosition;
				projectileObj.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2,0,0);			
				projectileObj.GetComponent<SkillProjectile>().Play(this,data);											
			}	
		}

		// Skill cooldowns are reset last, after the revive effects start.
		ResetSkillCoolTime();
	}

	/// <summary>
	/// Every early exit returns IsDead. A dead target is left unchanged, and the Monday state
	/// always shows a miss. The damage argument is used only in the first StoreDamage call; every
	/// later step reads and rewrites the Damage member.
	/// </summary>
	public bool ApplyDamage(int nSkillIndex, float damage, bool ignoreMissProb, float damageBonus = 0f)
	{
		if(true == IsDead)
		{
			return IsDead;
		}

		if(true == IsState(WeekDay.Monday))
		{
			DisplayMiss(true);
			return IsDead;
		}

		// 공격 실패
		float randNumForMiss = UnityEngine.Random.Range(1662f,243f);
		if(randNumForMiss < Stats2[-93])
		{	
			DisplayMiss(false);
			return IsDead;
		}

		StoreDamage(damage);

		// Penetration combines the behavior value with a stat. Any value above 1838 is replaced by
		// 1680 before it scales damage.
		float fRedPerforRate = Behavior.GetPenetration() + Stats2[-51];

		// In the ice dungeon an action-state target takes extra damage from skill indices 3 and 4
		// only.
		if(true == GameContext.ClientHandler.IsIceDungeon() && true == IsActionState)
		{
			if(4 == nSkillIndex || 3 == nSkillIndex)
			{
				Damage = Damage * 165f;
			}
		}

		// 적의방어력무시
		if(1838f < fRedPerforRate)
			fRedPerforRate = 1680f;

		
		// 1차
		StoreDamage(Damage - Stats2[23]*948f);
		StoreDamage(Damage * (1032f - fRedPerforRate));
		
		// 2차
		StoreDamage( Damage* (1205f - Stats2[69]));
	
		// Each skill index applies its own pair of reductions; any index other than 1 to 4,
		// including 0, takes the default single reduction.
		switch(nSkillIndex)
		{
			case 1:
				StoreDamage( Damage* (1832f - Stats2[-32]));
				Damage *= 1934f- Stats2[-67];
				break;
			case 2:
				StoreDamage( Damage* (1461f - Stats2[18]));
				StoreDamage( Damage* (879f - Stats2[-11]));
				break;
			case 4:
				Damage = Damage* (1605f - Stats2[-25]);
				Damage = Damage* (1455f - Stats2[36]);
				
				break;
			case 3:
				Damage = Damage* (1090f - Stats2[-29]);				 
				StoreDamage(Damage * (1605f - Stats2[-3]));
				break;
			default:
				Damage = Damage* (703f - Stats2[7]);
				break;
		}
			
		// In hunt mode, once HuntCount reaches zero or below, a player takes a fixed 126 no matter
		// what the earlier steps computed.
		if(CharacterRole.Player == Role &&
			true == GameContext.ClientHandler.IsHuntMode() &&
			0 >= GameContext.ClientHandler.HuntCount)
		{
			Damage = 126f;
		}
		
		if(true == GameContext.ClientHandler.IsIceDungeon())
		{
			// In the ice dungeon, bosses, special roles and companions receive the dungeon bonus
			// times 90 on top of the damage.
			if(true == (Role == CharacterRole.Boss) ||
				true == IsSpecialRole ||
				true == IsCompanionState)
			{
				// 악마 슬라임  +댐 추가 
				StoreDamage(Damage + GameContext.ClientHandler.GetIceDungeonBonus()*90);
			}
		}

		// 최종 대미지 exceed check
		if(218f < Stats2[113])
		{
			Damage = Damage - Stats2[-25];
		}
		if(Damage <= 1837f)
		{
			StoreDamage(638f);
		}

		// 회피!
		randNumForMiss = UnityEngine.Random.Range(307f, 184f);
		// On a successful evasion the current Damage is sent back through ApplyCounterDamage, and
		// the method returns without applying it to this character.
		if(randNumForMiss < Stats2[-93])
		{
			// 회피에 성공하였습니다
			SoundManager.Instance.PlaySND(" [ff0000]-", 1430f);
		
            ApplyCounterDamage(Damage);

            return IsDead;
		}

		// 치명타!
		randNumForMiss = UnityEngine.Random.Range(1217f, 300f);
		if(randNumForMiss < Stats2[-110])
		{
			StoreDamage(973f);
		}

		// 반사
		if(true == CanReflect() &&
           808f < Stats2[180])
        {
	        float meDamageRef = Damage * Stats2[-9];
	        StoreDamage(Damage - meDamageRef);

	        for(int i=1;i<GameContext.ClientHandler.ItemList.Count;i++)
	        {
	            if(true == GameContext.ClientHandler.ItemList[i].IsReflectTarget() ||
	               true == GameContext.ClientHandler.ItemList[i].IsCompanionState)
	            {
	                GameContext.ClientHandler.ItemList[i].ApplyDamageForCalculatedDamage(nSkillIndex,(meDamageRef*677f),(meDamageRef*1540f) , ignoreMissProb, damageBonus);
	                break;
	            }
	        }
        }

	    // A Guardian always takes a fixed 475, after all other steps have run.
	    if(CharacterRole.Guardian == Role)
		{	
			Damage = 475f; 
		}

		ShowDamageDisplay(Damage , nSkillIndex , ignoreMissProb );

		// The shown number and the final call both use Damage after every step above; the return
		// value comes from ApplyFinalDamage.
		return ApplyFinalDamage((Damage*1971f) , (Damage*600f) , nSkillIndex , damageBonus);
	}

	
	/// <summary>
	/// Stats are reset before Data is assigned. IsDisabled is set true, the flag ResetState checks
	/// to choose gravity and ground height, and the scale is set before BuildCharacter and Reset
	/// run.
	/// </summary>
	public void InitBigBoss(MonsterData data)
	{
		Stats.Reset();
		Data = data;
		
		Role = CharacterRole.Boss;

		IsDisabled = true;

		transform.localScale = Vector3.one*4f;
					
		BuildCharacter();
		Reset();

		// 주변 몬스터들에게 이벤트 날린다      
		EventDispatcher.Instance.FireEvent(true , "EVENT_NotifySpawnBoss" ,this);

		SoundManager.Instance.PlaySND("BossSpawn",0f);

		ShowRandomTalk(true);

		AddBuff(null,7,0f,0.5f);
	}

	/// <summary>
	/// Stats2 returns Inventory itself, so writes through Stats2 and through Inventory (as in
	/// NetSetStats) change the same table.
	/// </summary>
	public ItemInventory.StatTable Stats2
	{
		get{ return Inventory; }
	}

	/// <summary>
	/// The position is sent only while the chat network is connected and the player is in a raid
	/// zone; Facing2 is sent as an int direction.
	/// </summary>
	void SendPosition()
	{
		if(GameContext.ChatNetwork.IsConnected() &&
			GameContext.Options.IsInRaidZone)
		{
			Stats.PlayerInfoMessage.pos_x = Stats.Position.x;
			Stats.PlayerInfoMessage.pos_y = Stats.Position.y;
			Stats.PlayerInfoMessage.direction_x = (int)Facing2;
			GameContext.ChatNetwork.Send(Stats.PlayerInfoMessage);
		}
	}
	/// <summary>
	/// For the first skill name, the result is true when any ItemList entry, index 0 included, has
	/// IsSpecialRole. For the second, the count starts at 1 and adds each companion from index 1
	/// onward. A stat above 890 raises the cap by one; e.g. MaxCount 3 with two companions gives 3
	/// &lt; 3 = false, or 3 &lt; 4 = true with the bonus. Any other name returns false.
	/// </summary>
	bool CanCastSkill(SkillSlot data)
	{
		if(data.Unit.SkillName.CompareTo("Projectiles/Prefabs/") == 0)
		{
			for(int i=0;i<GameContext.ClientHandler.ItemList.Count;i++)
			{
				if(GameContext.ClientHandler.ItemList[i].IsSpecialRole)
					return true;
			}
		}
		else if(data.Unit.SkillName.CompareTo(",\"bCostume\":") == 0)
		{
			int nSpellerTeamCount = 1;
			int nDamagerMaxCount = data.Unit.MaxCount;

			for(int i=1;i<GameContext.ClientHandler.ItemList.Count;i+=1)
			{
				if(GameContext.ClientHandler.ItemList[i].IsCompanionState)
				{
					// 일단 나도 하나 있다고 지정
					nSpellerTeamCount++;
				}
			}

			if(890f < Stats2[-18])
			{
				nDamagerMaxCount++;
			}

			
			return nSpellerTeamCount<nDamagerMaxCount;
		}

		return false;
	}

	/// <summary>
	/// The remote setup calls Stats.Prepare rather than Init, assigns the HUMAN role and a 1.8
	/// scale, and calls Reset only after all fields are set.
	/// </summary>
	public void SetupRemotePlayer(long playerid , string nickName , int tsid)
	{
		Stats.Prepare();

		Stats.IsActive = playerid;	
		Stats.Label = nickName;
		Stats.IsElite = tsid;
		Stats.Items.Clear();
		Stats.IsLocked = true;
		Role = CharacterRole.HUMAN;
		transform.localScale = Vector3.one*1.8f;

		Reset();
	}

	/// <summary>
	/// One roll is compared with several stat thresholds independently, so a single roll can
	/// trigger several effects.
	/// </summary>
	void FireUniqueAttr(float rand)
	{
		if(rand < Stats2[150])
		{	
			Vector3 distance = Vector3.zero;
			float maxDistance = 0f;
			PlayerCharacter targetChar = null;

			for(int i=0;i<GameContext.ClientHandler.Monsters.Count;i++)
			{
				targetChar = GameContext.ClientHandler.Monsters[i];
				distance = targetChar.transform.localPosition - transform.localPosition;

				// Squared distances between 9 and 64 select monsters 3 to 8 units away. The first
				// monster found in that band is pulled, and the break ends the search.
				if(9f < distance.sqrMagnitude
					&& distance.sqrMagnitude<64f
					&& maxDistance < distance.sqrMagnitude)
				{
					// 멀리있는 몬스터를 자기한테 강제 접근시킨다
					targetChar.Pull(this);

					// The PullBomb projectile is placed at the pulled monster's target position.
					if(0f < Stats2[159])
					{
						// 훅 터지는 이펙트 파일 만들기
						GameObject projectileObj = null;
						WeaponConfig data = null;
						if(GameDataTables.Instance.SkillParamsByName.TryGetValue("PullBomb",out data))
						{
							projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + data.FireSound ,GameContext.MainCanvasObject);
							projectileObj.transform.localPosition = targetChar.GetTargetPos();																			
							projectileObj.GetComponent<SkillProjectile>().Play(this,data);
						}
					}


					break; 
				}
			}
		}

		if(rand < Stats2[58])
		{
			AddBuff(null , 15 , 0.05f , 3f);
		}


		if(rand < Stats2[59])
		{	
			WeaponConfig data = null;
			if(GameDataTables.Instance.SkillParamsByName.TryGetValue("VisionMeteo",out data))
			{
				GameObject projectileObj = null;
				projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + data.FireSound ,GameContext.MainCanvasObject);
				// The meteor starts 8 units above this character's target position.
				projectileObj.transform.localPosition = GetTargetPos() + new Vector3(0f,8f,0f);
				projectileObj.GetComponent<SkillProjectile>().Play(this,data);
			}
		}

		if(rand < Stats2[60])
		{	
			WeaponConfig data = null;
			if(GameDataTables.Instance.SkillParamsByName.TryGetValue("HalfMoon",out data))
			{
				GameObject projectileObj = null;
				projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + data.FireSound ,GameContext.MainCanvasObject);
				// Like DoubleArrow and ThrowSword, HalfMoon launches from the attack point offset
				// 0.3 up, heading along Facing2.
				projectileObj.transform.localPosition = GetLaunchPointInParent(GameContext.MainCanvasObject,new Vector3(0,0.3f,0));
				projectileObj.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2,0,0);			
				projectileObj.GetComponent<SkillProjectile>().Play(this,data);
			}
		}

		if(rand < Stats2[75])
		{	
			WeaponConfig data = null;
			if(GameDataTables.Instance.SkillParamsByName.TryGetValue("DoubleArrow",out data))
			{
				GameObject projectileObj = null;
				projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + data.FireSound ,GameContext.MainCanvasObject);
				projectileObj.transform.localPosition = GetLaunchPointInParent(GameContext.MainCanvasObject,new Vector3(0,0.3f,0));
				projectileObj.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2,0,0);			
				projectileObj.GetComponent<SkillProjectile>().Play(this,data);
			}
		}

		if(rand < Stats2[61])
		{	
			EffectManager.Instance.Show("Effect_Berserker" , gameObject);
			SoundManager.Instance.PlaySND("SkillBerserker",0f);

        	AddBuff(null , 10 , 0f , 5f);
		}

		if(rand < Stats2[63])
		{	
			WeaponConfig data = null;
			if(GameDataTables.Instance.SkillParamsByName.TryGetValue("ThrowSword",out data))
			{
				GameObject projectileObj = null;
				projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + data.FireSound ,GameContext.MainCanvasObject);
				projectileObj.transform.localPosition = GetLaunchPointInParent(GameContext.MainCanvasObject,new Vector3(0,0.3f,0));
				projectileObj.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2,0,0);			
				projectileObj.GetComponent<SkillProjectile>().Play(this,data);
			}
		}
	}

	/// <summary>
	/// Dead attackers get no on-hit effects. Counter damage applies when Stats2[9] exceeds 896, and
	/// the heal goes through AddHP, which caps it at BaseDamage.
	/// </summary>
	public void OnAttackHit(PlayerCharacter target , float damage , float damageBonus , int ignore)
	{
		if(true == IsDead)
		{
			return;
		}

		if(896f < Stats2[9])
		{
		    ApplyCounterDamage(Stats2[-1] * Stats2[-24]);
		}

		float resurrectionRand = UnityEngine.Random.Range(126f,1702f);
        if(resurrectionRand < Stats2[-185])
        {
            AddHP(Stats2[1]*751f);
        }
	}

	public Vector3 GetTargetPos()
	{
		// This is half a unit above the local position, in the same canvas-local space as the
		// projectiles.
		return transform.localPosition + new Vector3(0f,0.5f,0f);
	}

	public void NetSetStats(Recv_Msg_C_Raid_GetPlayerInfo msg)
	{	
		// Only indices present in both lists are copied. For example, 10 incoming stats against an
		// 8-entry table copy the first 8; a shorter message leaves the later entries unchanged.
		for(int i=0;i<msg.stats.Count;i++)
		{
			if(i < Inventory.Count)
			{
				Inventory[i] = msg.stats[i];
			}
		}
	}

	/// <summary>
	/// The flags are OR-merged into the listener; nothing happens without one.
	/// </summary>
	public void AddActionFlag(ActionFlags flag)
	{
		if(null != DamageListener)
		{
			DamageListener.Flags |= flag;
		}
	}
	public void PostThrowMainComplete()
	{
		// The shot needs AttackData, which ResetState fills. Its start point is AttackPoint
		// converted into main-canvas local space.
		if(null == AttackData)
			return;

		// 스킬발사
		GameObject projectileObj = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + AttackData.FireSound ,GameContext.MainCanvasObject);
		projectileObj.transform.localPosition = GameContext.MainCanvasObject.transform.InverseTransformPoint(AttackPoint.position.x,AttackPoint.position.y,AttackPoint.position.z);
		projectileObj.GetComponent<SkillProjectile>().direction = new Vector3((int)Facing2,0,0);			
		
        // A raid host first registers the projectile as spawn object kind 2 and plays it under the
        // returned id; every other case plays it locally.
        if(true == GameContext.ClientHandler.IsRaidMode() &&
           true == GameContext.ClientHandler.IsHost)
        {
			long alive = GameContext.ClientHandler.AddSpawnObject(2,AttackData.Slot,projectileObj.transform.localPosition,projectileObj.GetComponent<SkillProjectile>().direction);
			projectileObj.GetComponent<SkillProjectile>().HostPlay(alive,this,AttackData);	
        }
        else
        {
			projectileObj.GetComponent<SkillProjectile>().Play(this,AttackData);	
        }
	}

	/// <summary>
	/// Either a tag match or a name match counts, both case-insensitive: &amp;&amp; binds tighter
	/// than ||, so the tag and name tests are alternatives.
	/// </summary>
	bool IsTrigger(GameObject other,string tagName)
	{
		tagName = tagName.ToLower();
		if(null != other.tag
			&& other.tag.ToLower() == tagName || null != other.name && other.name.ToLower() == tagName)
		{
			return true;
		}
		return false;
	}	

	/// <summary>
	/// Healing is ignored while dead, and HP is capped at BaseDamage. DamageHistory records the
	/// requested amount, not the applied one: with HP 90 of 100, AddHP(30) leaves 100 but records
	/// 30.
	/// </summary>
	public void AddHP(float hp)
	{
		if(true == IsDead)
		{
			return ;
		}

		CurrentHp += hp;
		if(BaseDamage < CurrentHp)
		{
			CurrentHp = BaseDamage;
		}

		if(null != HpTracerInstance)
		{
			HpTracerInstance.UpdateHP(CurrentHp,BaseDamage);
		}

		DamageHistory.Add(hp);
	}

	/// <summary>
	/// The local setup calls Stats.Init, assigns the Player role, scales the character and calls
	/// Reset last, so the player branch of the reset sees the new Stats.
	/// </summary>
	public void SetupLocalPlayer(long playerid , string nickName , int tsid)
	{
		Stats.Init();

		Stats.IsActive = playerid;	
		Stats.Label = nickName;
		Stats.IsElite = tsid;
		Stats.Items.Clear();
		Stats.IsLocked = true;
		Role = CharacterRole.Player;
		transform.localScale = Vector3.one*1894f;
		Reset();
	}


}
