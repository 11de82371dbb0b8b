/*
 * Handles what happens when this character touches ladder, water, ice, item and projectile
 * triggers, knockback pushes, sprite and skill setup, and a full per-role Reset. Reset reads Role,
 * Data and LinkedUnit, so InitNetPlayer and InitDeveloper assign those first and then call it. It
 * sets role-specific stats into Stats2 and sets CurrentHp to BaseDamage in every role branch, then
 * clears the runtime timers and flags that Push, NetCheckSkillTrigger and ShowRandomTalk later
 * change. The remaining members route swings, skill picks, buffs and network messages through
 * GameContext.ClientHandler mode checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Every zone branch writes an animator parameter, so nothing runs without BodyAnimator. Each
    /// zone kind has its own flag: ladder needs AllowSwap, water needs AllowBlock, ice needs
    /// AllowSpecial. Leaving a ladder makes the body dynamic again so gravity applies.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider)
	{
		if (null == BodyAnimator) {
			return;
		}
		if (AllowSwap && IsTrigger(collider.gameObject, "ladder")) {
			Body.isKinematic = false;
			IsClimbing = false;
			BodyAnimator.SetBool("IsOnLadder", IsClimbing);
		}
		if (AllowBlock && IsTrigger(collider.gameObject, "water")) {
			IsSlowed = false;
			BodyAnimator.SetBool("IsInWater", IsSlowed);
			// Leaving water turns off the charge effect that entering water turns on; the
			// isPlaying check avoids stopping an effect that is already stopped.
			if (null != ChargeEffect && ChargeEffect.isPlaying) {
				ChargeEffect.Stop();
				ChargeEffect.gameObject.SetActive(false);
			}
		}
		if (AllowSpecial && IsTrigger(collider.gameObject, "ice")) {
			IsSmoothing = false;
			BodyAnimator.SetBool("IsOnIce", IsSmoothing);
		}
	}
	/// <summary>
	/// Items apply only for the locally owned character. A dead character hit by a projectile
	/// returns at once, which also skips the water splash below.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.CompareTag("Item") && IsOwnedByLocalPlayer) {
			collider.GetComponent<ItemPickup>().Apply(this);
		}
		if (collider.CompareTag("Projectile")) {
			if (IsDead) {
				return;
			}
			collider.GetComponent<SkillProjectile>().Clash(this);
		}
		if (AllowBlock && IsTrigger(collider.gameObject, "water")) {
			Vector2 splashpos = (Vector2)BodyTransform.position;
			// The splash sits on the top edge of the water collider at the body's x: a center y of
			// 2 and extents y of 1.5 give y = 3.5.
			splashpos.y = collider.bounds.center.y + collider.bounds.extents.y;
			CreateSplash(splashpos);
			if (null != ChargeEffect && !ChargeEffect.isPlaying) {
				ChargeEffect.gameObject.SetActive(true);
				ChargeEffect.Play();
			}
		}
	}	
	/// <summary>
	/// Only one push runs at a time: while IsDashing2 is set, further pushes are ignored until
	/// Reset clears it. The direction is the normalized offset from the pusher, so a pusher at
	/// (0,0) and this character at (3,4) give (0.6, 0.8). Horizontal velocity is scaled by the
	/// friction multiplier and vertical velocity is kept.
	/// </summary>
	public void Push(PlayerCharacter pusher)
	{
		if (IsDashing2) {
			return;
		}
		IsDashing2 = true;
		Body.velocity = new Vector2(Body.velocity.x * GetMultiplier(FrictionRatio), Body.velocity.y);
		DashOrigin = pusher.transform.localPosition;
		Offset = transform.localPosition - DashOrigin;
		Offset.Normalize();
		DashDirection.x = Offset.x;
		DashDirection.y = Offset.y;
		DashDistance = 36f;
		DashTimer = 1f;
    }
    public bool IsCompanionState {
      get {
        return Role == CharacterRole.COMPANION;
      }
    }

	/// <summary>
	/// Loads the sheet "Characters/" + name and gives each child renderer the sheet entry at a
	/// fixed index chosen by the renderer's name. Without reload, only renderers that already show
	/// a sprite are replaced, so empty slots stay empty. Renderers with any other name are skipped.
	/// If the index is past the end of the sheet, the renderer is cleared: with an 8-sprite sheet,
	/// Helm (index 8) gets null.
	/// </summary>
	private void _SetMonsterSprite(string name, bool reload=false)
	{
		string path = "Characters/" + name;
		Sprite[] sprite = ResourceLoader.Instance.LoadAll<Sprite>(path);
		// A null result leaves every renderer unchanged.
		if (sprite == null) {
			return;
		}

		int index = 0;
		SpriteRenderer[] renderers = ChildRoot.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++) {
			if (reload || null != renderers[i].sprite) {
				if (renderers[i].name.CompareTo("Legs") == 0) {
					index = 0;
				} else if (renderers[i].name.CompareTo("MainFoot") == 0) {
					index = 5;
				} else if (renderers[i].name.CompareTo("OffFoot") == 0) {
					index = 4;
				} else if (renderers[i].name.CompareTo("Body") == 0) {
					index = 1;
				} else if (renderers[i].name.CompareTo("Head") == 0) {
					index = 6;
				} else if (renderers[i].name.CompareTo("HurtFace") == 0) {
					index = 7;
				} else if (renderers[i].name.CompareTo("MainHand") == 0) {
					index = 2;
				} else if (renderers[i].name.CompareTo("OffHand") == 0) {
					index = 10;
				} else if (renderers[i].name.CompareTo("Helm") == 0) {
					index = 8;
				} else if (renderers[i].name.CompareTo("MainItem") == 0) {
					index = 3;
				} else if (renderers[i].name.CompareTo("OffItem") == 0) {
					index = 11;
				} else if (renderers[i].name.CompareTo("Shoulder") == 0) {
					index = 9;
				} else if(renderers[i].name.CompareTo("Back")==0) {
					index = 12;
				} else {
					continue;
				}

				if (index < sprite.Length) {
					renderers[i].sprite = sprite[index];
				} else {
					renderers[i].sprite = null;
				}
			}
		}
	}

	/// <summary>
	/// Leaves Skills holding at most one slot. If the table has no entry for the name, Skills stays
	/// empty. The new slot starts disabled with both timers at zero.
	/// </summary>
	private void SetSkill(string name)
	{
		Skills.Clear();

		CharacterStats skillInfo = null;
		skillInfo = GameDataTables.Instance.GetSkillInfoWithNoIndex(name);
		if (null != skillInfo) {
			SkillSlot se = new SkillSlot();
			se.Owner = this;
			se.Action = new SkillController();
			se.Unit = skillInfo;
			se.RecoveryTimer = 0f;
			se.Cooldown = 0f;
			se.IsEnabled = false;
			Skills.Add(se);
		}
	}

	/// <summary>
	/// Returns a GroundLayer collider that overlaps a FootRadius circle at the body position, or
	/// null when there is none.
	/// </summary>
	private Collider2D GetGround()
	{
		return Physics2D.OverlapCircle((Vector2)BodyTransform.position, FootRadius, GroundLayer);
	}

    /// <summary>
    /// Marking Stats.IsLocked after InitMirror is what makes IsNetReady report true for this
    /// mirror.
    /// </summary>
    public void NetInitMirror(long netid, MonsterData info)
	{
		InitMirror(info);
		Stats.IsActive = netid;
		Stats.IsLocked = true;
	}
	public bool ApplyDamage(float damage, float crirate = 0.0f)
	{
		return IsDead;
	}

	/// <summary>
	/// Only the local player's character refreshes equipment, skill, costume effect and weapon
	/// element effect, in that order.
	/// </summary>
	private void OnUpdateEquipState()
	{
		if (IsOwnedByLocalPlayer) {
			ItemInventory.Instance.SetEquipedItems(this);
			ItemInventory.Instance.SetSkill(this);
			UpdateCostumeEffect();
			SetWeaponElementEffect();
		}
	}

	public BuffManager2 BuffList
	{
		get { return Behavior; }
	}

	/// <summary>
	/// Stops and hides the water charge effect so it does not carry over into the reset character.
	/// </summary>
	private void Reset()
	{
		if (null != ChargeEffect && ChargeEffect.isPlaying) {
			ChargeEffect.Stop();
			ChargeEffect.gameObject.SetActive(false);
		}

		IsGrounded = CheckGround();

		ResetStat();

		// The body object is hidden for every role here; only the CHASER branch shows it again,
		// and only outside defense mode.
		if (null != BodyObject) {
			BodyObject.gameObject.SetActive(false);
		}
		// A local human draws at order 800. Other characters draw at NetPlayers.Count * 15, so 3
		// players give 45.
		if (Role == CharacterRole.HUMAN) {
			if (IsOwnedByLocalPlayer) {
				ShowMasterEffect(GameContext.Options.RewardStage);
				ChangeDirection(FacingDirection.RIGHT, true);
                ItemInventory.Instance.UpdateStat();
                ItemInventory.Instance.SetSkill(this);
                ItemInventory.Instance.SetEquipedItems(this);
				// Every role branch sets current HP to BaseDamage after its stats are set.
				CurrentHp = BaseDamage;

					SetOrderInLayer(800);
					// The orb panel is created once and kept across resets. It starts hidden,
					// follows this transform and is placed one unit off on each axis.
					if(null == ItemPanelObject)
					{
						ItemPanelObject = CacheManager.Instance.Instantiate("Effects/Prefabs/Orb", GameContext.MainCanvasObject);
						ItemPanelObject.GetComponent<CharacterView>().FollowTarget = gameObject.transform;
						ItemPanelObject.transform.localPosition = gameObject.transform.localPosition + Vector3.one;
						ItemPanelObject.SetActive(false);
						ItemPanelObject.GetComponent<CharacterView>().Init();
					}
                SetWeaponElementEffect();
            } else
			{
				// For a remote human, Stats.IsElite holds the texture id given to InitNetPlayer.
				ShowMasterEffect(Stats.IsElite);
				if (null != BurnEffect)
				{
					BurnEffect.SetActive(false);
				}
				ChangeDirection(FacingDirection.RIGHT, true);
				DefaultIgnoreCollision();
				UpdateEquipedItems();
				CurrentHp = BaseDamage;
				SetOrderInLayer(GameContext.ClientHandler.NetPlayers.Count * 15);
			}
			// TryGetValue writes default on a missing key, so if "Swing" is absent AttackData
			// stays null and all five lookups run again on the next reset.
			if (AttackData == null) {
				GameDataTables.Instance.SkillParamsByName.TryGetValue("Swing", out AttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("FireSwing", out BossTalk);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("IceSwing", out ExtraAttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonSwing", out ButtonCancel);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningSwing2", out ButtonYes);
			}
		}
		else if (Role == CharacterRole.MIRROR)
		{
			// A RewardStage of 500 or more picks the master costume sheet.
			if (500 <= GameContext.Options.RewardStage) {
				CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite>("Characters/Human_Male_Master");
			} else {
				CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite>("Characters/Human_Male");
			}
			IdleObject.SetActive(false);
			if (null != BurnEffect)
			{
				BurnEffect.SetActive(false);
			}
			ChangeDirection(FacingDirection.RIGHT, true);
			DefaultIgnoreCollision();
			// Copies every Stats2 entry by index, so LinkedUnit.Stats2 must be at least as long as
			// this character's list.
			if (null != LinkedUnit)
			{
				for (int i = 0; i < Stats2.Count; ++i)
				{
					Stats2[i] = LinkedUnit.Stats2[i];
				}
			}
			ItemInventory.Instance.SetEquipedItems(this);
			CurrentHp = BaseDamage;

			if (AttackData == null) {
				GameDataTables.Instance.SkillParamsByName.TryGetValue("Swing", out AttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("FireSwing", out BossTalk);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("IceSwing", out ExtraAttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonSwing", out ButtonCancel);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningSwing2", out ButtonYes);
			}

			SetOrderInLayer(GameContext.ClientHandler.NetPlayers.Count * 15);
		}
		else if (IsCompanionState)
		{
            ChangeDirection(FacingDirection.RIGHT, true);
            DefaultIgnoreCollision();
			// Only the listed indices are copied from LinkedUnit; every other Stats2 entry keeps
			// its current value.
			if (null != LinkedUnit)
			{
				Stats2[1] = LinkedUnit.Stats2[1];
				Stats2[22] = LinkedUnit.Stats2[22];
				Stats2[23] = LinkedUnit.Stats2[23];
				Stats2[24] = LinkedUnit.Stats2[24];
				Stats2[25] = LinkedUnit.Stats2[25];
				Stats2[2] = LinkedUnit.Stats2[2];
				Stats2[3] = LinkedUnit.Stats2[3];
				Stats2[4] = LinkedUnit.Stats2[4];
				Stats2[5] = LinkedUnit.Stats2[5];
				Stats2[6] = LinkedUnit.Stats2[6];
				Stats2[7] = LinkedUnit.Stats2[7];
				Stats2[35] = LinkedUnit.Stats2[35];
				Stats2[72] = LinkedUnit.Stats2[72];
				Stats2[36] = LinkedUnit.Stats2[36];
				Stats2[37] = LinkedUnit.Stats2[37];
				Stats2[38] = LinkedUnit.Stats2[38];
				Stats2[39] = LinkedUnit.Stats2[39];
				Stats2[17] = LinkedUnit.Stats2[17];
				Stats2[30] = LinkedUnit.Stats2[30];
				Stats2[45] = LinkedUnit.Stats2[45];
				Stats2[70] = LinkedUnit.Stats2[70];
				Stats2[46] = LinkedUnit.Stats2[46];
				Stats2[47] = LinkedUnit.Stats2[47];
				Stats2[48] = LinkedUnit.Stats2[48];
				Stats2[49] = LinkedUnit.Stats2[49];
				Stats2[50] = LinkedUnit.Stats2[50];
				Stats2[69] = LinkedUnit.Stats2[69];
			}
			CurrentHp = BaseDamage;
			DefaultProjectile();

			SetOrderInLayer(GameContext.ClientHandler.NetPlayers.Count * 15);
        }
		else if (Role == CharacterRole.BOSS)
		{
			ChangeDirection(FacingDirection.LEFT, true);
			DefaultIgnoreCollision();
			SetRandomSkill();

			// Modes are tested in order and the first match wins. Example: Data.Health 500 gives
			// 1000 in hunt, 1100 in ice, 1500 in boss mode (with double move speed), and a fixed
			// 100 in event mode.
			if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsRankDungeon())
			{
				Stats2[50] = Data.Health * 2.0f;
				Stats2[1] = Data.MoveSpeed;
			} else if (GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsTraniningGroundIceDungeon()) {
				Stats2[50] = Data.Health * 2.2f;
				Stats2[1] = Data.MoveSpeed;
			} else if (GameContext.ClientHandler.IsBossMode())
			{
				Stats2[50] = Data.Health * 3.0f;
				Stats2[1] = Data.MoveSpeed * 2f;
			}
			else if (GameContext.ClientHandler.IsLegendMode() || GameContext.ClientHandler.IsDefenseMode())
			{
				Stats2[50] = Data.Health * 2.0f;
				Stats2[1] = Data.MoveSpeed * 2f;
			}
			else if(GameContext.ClientHandler.IsEventMode())
			{
				Stats2[50] = 100f;
				Stats2[1] = Data.MoveSpeed;
			}

			else
			{
				Stats2[50] = Data.Health * 2.0f;
				Stats2[1] = Data.MoveSpeed;
			}
			Stats2[2] = Data.Sight;
			// Stores the reciprocal: a Hearing of 4 stores 0.25, and a zero Hearing gives infinity
			// under float division.
			Stats2[30] = 1f / Data.Hearing;
			Stats2[31] = Data.AttackRange;
			Stats2[32] = Data.AttackDamage;
			Stats2[34] = Data.SpawnWeight;
			if (GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[37] = 1f;
			}
			// Looked up on every reset; a missing Tooltip key leaves AttackData null.
			GameDataTables.Instance.SkillParamsByName.TryGetValue(Data.Tooltip, out AttackData);

			GameContext.ClientHandler.GiveStageBuff(this);

			CurrentHp = BaseDamage;
			BaseMoveSpeed = Data.Armor;
			SetOrderInLayer(780);
		}
		else if(Role == CharacterRole.CHASER)
		{
			ChangeDirection(FacingDirection.LEFT, true);
			DefaultIgnoreCollision();
			SetSkill();

			// The ice check that follows runs even in hunt mode, so a hunt ice dungeon ends at 0.6
			// times health rather than 1.1.
			if (GameContext.ClientHandler.IsHuntMode())
			{
				Stats2[50] = Data.Health * 1.1f;
				Stats2[1] = Data.MoveSpeed;
			}

			if (GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[50] = Data.Health * 0.6f;
				Stats2[1] = Data.MoveSpeed;
			}
			else if (!GameContext.ClientHandler.IsHuntMode())
			{
				Stats2[50] = Data.Health;
				Stats2[1] = Data.MoveSpeed;
			}

			Stats2[2] = Data.Sight;
			Stats2[30] = 1f / Data.Hearing;
			Stats2[31] = Data.AttackRange;
			Stats2[32] = Data.AttackDamage;
			Stats2[34] = Data.SpawnWeight;
			if (GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[37] = 1f;
			}
			GameDataTables.Instance.SkillParamsByName.TryGetValue(Data.Tooltip, out AttackData);

			GameContext.ClientHandler.GiveStageBuff(this);

			CurrentHp = BaseDamage;
			BaseMoveSpeed = Data.Armor;
			if (!GameContext.Options.IsDefenseMode)
			{
				BodyObject.gameObject.SetActive(true);
			}
			SetOrderInLayer(GameContext.ClientHandler.NetPlayers.Count * 15);
		}
		else if (Role == CharacterRole.DUMMY)
		{
			// Right after CurrentHp is set to BaseDamage, the HealthRate parameter becomes 1 for
			// any nonzero BaseDamage. Dummies skip facing, collision and skill setup.
			Stats2[50] = 100f;
			transform.localScale = Vector3.one * 2;
			CurrentHp = BaseDamage;
			BodyAnimator.SetFloat("HealthRate", CurrentHp/BaseDamage);
		}
		else
		{
			// Covers every role not matched above, including SUMMON from InitDeveloper. Minions
			// get no skills; the other roles get SetSkill.
			ChangeDirection(FacingDirection.LEFT, true);
			DefaultIgnoreCollision();
			if (Role == CharacterRole.MINION)
			{
				Skills.Clear();
			}
			else
			{
				SetSkill();
			}
			if (GameContext.ClientHandler.IsHuntMode())
			{
				Stats2[50] = Data.Health;
				Stats2[1] = Data.MoveSpeed;
			}

			// This chain always assigns both stats, so the hunt-mode values above are always
			// replaced here.
			if (GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsTraniningGroundIceDungeon())
			{
				Stats2[50] = Data.Health * 0.5f;
				Stats2[1] = Data.MoveSpeed;
			}
			else if (GameContext.ClientHandler.IsBossMode())
			{
                Stats2[50] = Data.Health * 0.5f;
                Stats2[1] = Data.MoveSpeed;
            }
			else
			{
				Stats2[50] = Data.Health;
				Stats2[1] = Data.MoveSpeed;
			}
			Stats2[2] = Data.Sight;
			Stats2[30] = 1f / Data.Hearing;
			Stats2[31] = Data.AttackRange;
			Stats2[32] = Data.AttackDamage;
			Stats2[34] = Data.SpawnWeight;
			if (GameContext.ClientHandler.IsIceDungeon())
			{
				Stats2[37] = 1f;
			}
			// In legend or rank mode, the attack is a random effect name for the weapon kind;
			// Random.Range with int bounds excludes the upper bound, so any array element can be
			// chosen.
			if ((GameContext.ClientHandler.IsLegendMode() || GameContext.ClientHandler.IsRankDungeon()))
			{
				string mission_skill = string.Empty;
				if(WeaponKind == WeaponKind2.BALL)
				{
					mission_skill = GameDataTables.Instance.TargetBallEffectNames[UnityEngine.Random.Range(0, GameDataTables.Instance.TargetBallEffectNames.Length)];
				}
				else if (WeaponKind == WeaponKind2.SWING)
				{
					mission_skill = GameDataTables.Instance.SwingEffectNames[UnityEngine.Random.Range(0, GameDataTables.Instance.SwingEffectNames.Length)];
				}
				else if (WeaponKind == WeaponKind2.ARROW)
				{
					mission_skill = GameDataTables.Instance.TargetArrowEffectNames[UnityEngine.Random.Range(0, GameDataTables.Instance.TargetArrowEffectNames.Length)];
				}

				GameDataTables.Instance.SkillParamsByName.TryGetValue(mission_skill, out AttackData);
			}
			else
			{
				GameDataTables.Instance.SkillParamsByName.TryGetValue(Data.Tooltip, out AttackData);
			}
			GameContext.ClientHandler.GiveStageBuff(this);

			CurrentHp = BaseDamage;
			BaseMoveSpeed = Data.Armor;
			if (Role == CharacterRole.ELITE)
			{
				// BossCount goes up on each reset of an ELITE character.
				GameContext.ClientHandler.BossCount++;
			}
			SetOrderInLayer(GameContext.ClientHandler.NetPlayers.Count * 15);
		}

		// From here on the steps apply to every role.
		HitFlashOrder = BaseMoveSpeed;
		MoveMultiplier = 1f;

		if (null != HitEffect)
		{
			HitEffect.Stop();
		}
		if (null != AuraEffect)
		{
			AuraEffect.SetActive(false);
		}
		if(null != DamageListener)
		{
			DamageListener.Init(this);
		}

		IsAuto = false;
		IsDashing = true;
		IsHitFlashing = false;
		IsDashing2 = false;
		DashDistance = 0f;
		DashTimer = 0f;
		IsRetreating = false;
		RetreatTimer = 0f;
		CurrentSkill = null;
		MoveSpeed = 0f;
		LastDamageDisplayTime = 0f;
		Behavior.Reset();
		Buffs.Reset();
		BaseSpeedA = 0f;
		BaseSpeedB = 0f;
		LaunchPosition = Vector3.zero;
		HitFlashStart = 0f;
		ScaleB = 1f;
		Cooldown3 = 0f;
		DamageNumbers.Clear();
		DamageHistory.Clear();
		FallSpeed = 0f;
		HpTracerInstance = null;
		HealTimer = 0f;
		IsScaling = false;
		IsDead = false;
		IsDying = false;
		Cooldown1 = 0f;
		Cooldown2 = 0f;
		CurrentProjectile = null;
		IsLocked = false;
		LifeTimer = 0f;
		ResetTimer = 0f;
		SkillIndex = 0;
		ComboIndex = 0;
		ShotIndex = 0;
		CastTimer = 0f;
		IsCasting = false;
		RecoverTimer = 0f;
		PhaseIndex = 0;

		ShowHP(true);
		// A disabled character gets inverted gravity. It casts 10 units down on the Ground layer
		// and converts the hit point into main canvas space. GroundHeight is that height plus a
		// random 1.5 to 1.9, since Range(15, 20) yields 15 to 19. With no hit, GroundHeight stays
		// 0.
		if (IsDisabled) {
			Body.gravityScale = -1;
			GroundHeight = 0;
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector2.down, 10.0f, 1 << LayerMask.NameToLayer("Ground"));
			if (hit.collider != null)
			{
				Vector3 lp = GameContext.MainCanvasObject.transform.InverseTransformPoint(hit.point.x, hit.point.y, 0);
				GroundHeight = lp.y + UnityEngine.Random.Range(15, 20) * 0.1f;
			}
		} else {
			Body.gravityScale = BaseGravity;
		}
		if (null != ChildRoot) {
			ChildRoot.gameObject.SetActive (true);
		}
		if (null != BodyAnimator) {
			BodyAnimator.enabled = true;
		}
		ExpGauge = GameContext.ClientHandler.SkullRate;
	}

	/// <summary>
	/// Nothing happens in the training ground or while Cooldown2 is above zero. Without
	/// immediately, a talk has a 1-in-40 chance, since Range(0, 40) returns 0 to 39.
	/// </summary>
	public void ShowRandomTalk(bool immediately = false)
	{
		if (GameContext.ClientHandler.IsTrainingGround()) {
			return;
		}

		if (0f < Cooldown2) {
			return;
		}

        if (!immediately && (0 != UnityEngine.Random.Range(0, 40)))
		{
			return;
		}

		// Any role that gets this far starts the 5 second cooldown and drops its previous bubble,
		// even roles that get no new bubble below.
		Cooldown2 = 5f;

		if (null != CurrentProjectile)
		{
			CurrentProjectile.Destroy();
		}

		if (Role == CharacterRole.BOSS)
		{
			GameObject go = CacheManager.Instance.Instantiate("InGameUI/Prefabs/Dialog", GameContext.LoadingImageObject);
			CurrentProjectile = go.GetComponent<SpeechBubble>();
			if (GameContext.ClientHandler.IsEventMode())
			{
				CurrentProjectile.Set(gameObject, GameContext.GetLocalizeString("#TALK_BOSS_EVENT"), 3f, true);
			}
			else
			{
				// Bosses pick one of 20 keys (0 to 19) and show it for 3 seconds.
				CurrentProjectile.Set(gameObject, GameContext.GetLocalizeString("#TALK_BOSS_" + UnityEngine.Random.Range(0, 20)), 3f, true);
			}
		}
		else if (Role == CharacterRole.ELITE || Role == CharacterRole.CHASER)
		{
			GameObject go = CacheManager.Instance.Instantiate("InGameUI/Prefabs/Dialog", GameContext.LoadingImageObject);
			CurrentProjectile = go.GetComponent<SpeechBubble>();
			// Elites and chasers pick one of 6 keys built from Data.Id and show it for 2 seconds.
			CurrentProjectile.Set(gameObject, GameContext.GetLocalizeString("#TALK_"+Data.Id+"_"+UnityEngine.Random.Range(0, 6)), 2f, true);
		}
	}

	public bool IsNetReady {
		get { return Stats.IsLocked; }
	}

	/// <summary>
	/// Role HUMAN and the 1.8 scale are set before Reset so that Reset takes the human branch.
	/// Reset shows the remote-human master effect from the texid stored in Stats.IsElite.
	/// </summary>
	public void InitNetPlayer(long netid, string nick, int texid)
	{
		Stats.Reset();
		Stats.IsActive = netid;
		Stats.Label = nick;
		Stats.IsElite = texid;
		Stats.Items.Clear();
		Stats.IsLocked = true;

		Role = CharacterRole.HUMAN;
		transform.localScale = Vector3.one * 1.8f;
		Reset();
	}

	/// <summary>
	/// In raid mode, a character that is neither locally owned nor ready to attack takes the
	/// network swing path. Every other case swings directly.
	/// </summary>
	public void OnSwing()
	{
		if (GameContext.ClientHandler.IsRaidMode()) {
			if (IsOwnedByLocalPlayer || IsReadyToAttack) {
				PostSwing ();
			} else {
				NetOnSwing ();
			}
		} else {
			PostSwing ();
		}
	}

	public bool IsRaidReady {
		get {
			return (GameContext.ClientHandler.IsRaidStarted && AllKilled); 
		}
	}

	/// <summary>
	/// Returns the lowest index whose slot has a Combatant and Unit, is ready and passes
	/// CheckSkillPuppet. Returns -1 while a skill delay is active, for special roles, or when no
	/// slot qualifies.
	/// </summary>
	public int GetReadiedSkill()
	{
		if (IsSkillDelay(false)) {
			return -1;
		}

		if (IsSpecialRole) {
			return -1;
		}

		for (int i = 0; i < SkillArray.Length; i++) {
			if (null == SkillArray [i]) {
				continue;
			}
			if (null == SkillArray [i].Combatant) {
				continue;
			}
			if (null == SkillArray [i].Unit) {
				continue;
			}

			if (SkillArray [i].IsReady) {
				if (CheckSkillPuppet(SkillArray [i])) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Reads and writes actionTimer; outside code can only read it.
	/// </summary>
	public float Health
	{
		get { return actionTimer; }
		private set { actionTimer = value; }
	}

	/// <summary>
	/// Sends only while the chat network is connected and the player is in a raid zone. It reuses
	/// the message object stored on Stats and fills in the net id and action before sending.
	/// </summary>
	void SendFireAction()
	{
		if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.IsInRaidZone) {
			Stats.FireActionMessage.net_id = Stats.IsActive;
			Stats.FireActionMessage.action = Stats.IsDefault;
			GameContext.ChatNetwork.Send(Stats.FireActionMessage);
		}
	}

	/// <summary>
	/// Example: base 4, Stats2[14] 0.25, HasteBonus 0.25 and multiplier 1 give (4 + 4 * 0.5) * 1 =
	/// 6. The setter changes only the base.
	/// </summary>
	public float MoveSpeed2
	{
		set { BaseMoveSpeed = value; }
		get { return (BaseMoveSpeed + BaseMoveSpeed * (Stats2[14] + Behavior.HasteBonus)) * MoveMultiplier; }
	}

	/// <summary>
	/// Link, data, SUMMON role and a scale from Wander on x and y are set before Reset. CoTip is
	/// stopped by name before it is started, so only one copy runs.
	/// </summary>
	public void InitDeveloper(PlayerCharacter myPlayer, MonsterData initialInfo2, Vector3 firePos)
	{
		LinkedUnit = myPlayer;
		Data = initialInfo2;
		Role = CharacterRole.SUMMON;
		transform.localScale = new Vector3(initialInfo2.Wander, initialInfo2.Wander, 1f);
		Reset();
		StopCoroutine("CoTip");
		StartCoroutine("CoTip");
	}

	/// <summary>
	/// Any change, on or off, calls StartAI and clears the touch position; setting the same value
	/// again does nothing.
	/// </summary>
	public void SetAuto(bool autoPlay)
	{
		if (IsAuto == autoPlay) {
			return;
		}

		IsAuto = autoPlay;
		if (null != DamageListener) {
			DamageListener.StartAI ();
		}
		GameContext.TouchPosition = Vector2.zero;
	}

	/// <summary>
	/// The slot at index must exist, because se.Unit is read without a null check on se. Time.time
	/// goes into both MoveSpeed and BaseSpeedA, and the skill's Radius becomes Cooldown1.
	/// </summary>
	private void NetCheckSkillTrigger(int index)
	{
		SkillSlot se = SkillArray [index];
		if (null == se.Unit) {
			return;
		}

		MoveSpeed = Time.time;
		CurrentSkill = se;
		se.RecoveryTimer = se.Distance;
		se.Cooldown = 1f;

		TriggerAction (se.Unit.Faction, true);
		BaseSpeedA = Time.time;

		Cooldown1 = se.Unit.Radius;
	}
	/// <summary>
	/// Buffs are ignored on a dead character. In a rank dungeon, buffs the handler marks as immune
	/// show a miss instead. In an ice dungeon, buff 11 is rejected with a miss while IsActionState
	/// holds. The buff level comes from the skill's Unit, or 0 without a skill.
	/// </summary>
	public void AddBuffForce(SkillSlot skillCommand, int buff, float rate, float duration, PlayerCharacter caster = null)
	{
		if (IsDead) {
			return;
		}

		if (GameContext.ClientHandler.IsRankDungeon ()
			&& GameContext.ClientHandler.IsBuffImmune(this, buff)
			) 
		{
			DisplayMiss (true);
			return;
		}
		if (GameContext.ClientHandler.IsIceDungeon() && IsActionState && buff == 11)
		{
			DisplayMiss(true);
			return;
		}

		if (null != skillCommand) {
			Behavior.AddBuff (skillCommand.Unit.Level, buff, rate, duration, caster);
		} else {
			Behavior.AddBuff (0, buff, rate, duration, caster);
		}
	}
}
