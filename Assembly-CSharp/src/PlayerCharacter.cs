/*
 * Builds and drives how a Unity 2D character looks and sets it up: it scales and dresses bosses by
 * game mode, assembles body parts from sprite sheets, shows equipment and costumes, fills skill
 * slots and reacts to broadcast game events. Monster and item data flow into ResourceLoader sprite
 * arrays, which are indexed by fixed part numbers and written to named child SpriteRenderers. The
 * init methods must assign Data before BuildCharacter, because BuildCharacter reads it without a
 * null check. OnEnable subscribes the handlers further down, such as OnDestroyGObject and
 * OnNotifyBossDie, to the EventDispatcher and registers the character with the client handler.
 */
using UnityEngine;
using System.Collections;

//! @file CharCon.cs
//! @brief キャラクタ制御のソースファイル。\n
//! キャラクタ制御を行う。

[RequireComponent(typeof(Rigidbody2D))]
public partial class PlayerCharacter : MonoBehaviour {

	[Header("Character")]
	public Transform BodyTransform;
	public LayerMask GroundLayer;
	public Transform LeftFoot;
	public Transform CeilingCheck;
	public LayerMask ClimbLayer;
	public bool CanJump;
	public bool CanDash;
	public ParticleSystem DustEffect;
	public ParticleSystem ChargeEffect;
	public ParticleSystem LandEffect;
	public ParticleSystem HitEffect;
	//! 공격타입
	[Header("Weapon")]
	public WeaponKind2 WeaponKind;
	public bool IsItemVisible;
	public Transform AttackPoint;
	public Projectile2 PrimaryAttackData;
	public Projectile2 SecondaryAttackData;
	public Projectile2 ThirdAttackData;
	public Transform CastPoint;
	public BackgroundEffect AuraPrefab;
	public CharacterRole Role;
	public SpriteRenderer CapeRenderer;
	public SpriteRenderer HeadRenderer;
	public SpriteRenderer BackRenderer;
	public SpriteRenderer BodyArmorRenderer;
	public SpriteRenderer LegArmorRenderer;
	public SpriteRenderer ShoulderArmorRenderer;
	public SpriteRenderer BeltRenderer;
	public SpriteRenderer GloveRenderer;
	public SpriteRenderer BootRenderer;
	public SpriteRenderer HelmRenderer;
	public SpriteRenderer ItemIconRenderer;
	public SpriteRenderer ItemRenderer;
	public SpriteRenderer AltItemRenderer;
	public SpriteRenderer AltItemBackground;
	public bool IsDisabled;
	public Animator BodyAnimator;
	public GameObject AuraEffect;
	public GameObject BodyObject;
	public GameObject IdleObject;
	public GameObject BackLayer;
	public GameObject AuraEffect2;
	public GameObject DeepestObject;
	public GameObject BurnEffect;
	public GameObject PoisonEffect;

	/// <summary>
	/// Hidden from debugger variable windows only; it has no effect at runtime.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
	private float actionTimer;

	[HideInInspector]
	public bool IsDead;
	[System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
	private FacingDirection controllerData;
	private float damageTimer;
	private Rigidbody2D Body;
	private bool IsTouchingGround;
	private bool IsLanding;
	private bool IsClimbing;
	private bool IsSlowed;
	private bool IsSmoothing;
	/// <summary>
	/// Copied into an animator bool on every SetNPCMotion and SetCharacterMotion call, so the
	/// animator sees its value as of the last motion change.
	/// </summary>
	private bool IsAttackQueued;
	private bool IsCrouching;
	private bool JumpRequested;
	private bool isInvincible;
	private bool HasJumped;

	[HideInInspector]
	public int AttackPhase;

	private bool IsDashing;
	private float SmoothedVelocityX;
	private BackgroundEffect ActiveEffect;
	private float BaseSpeedA;
	private float BaseSpeedB;
	private float dashTime;
	private bool IsHitFlashing;
	private float HitFlashStart;
	private float HitFlashOrder;
	private bool IsDashing2;
	private float DashDistance;
	private float DashTimer;
	private bool IsRetreating;
	private float RetreatTimer;
	/// <summary>
	/// Exposed read-only through the Leader property.
	/// </summary>
	private PlayerCharacter LinkedUnit;
	/// <summary>
	/// May be null; UpdatePlayerInfo refreshes its name label only when one is present.
	/// </summary>
	private PlayerStatusBar HpTracerInstance;
	/// <summary>
	/// SetActionFlag writes to it only when it is set and does nothing otherwise.
	/// </summary>
	private EnemyBehaviour DamageListener;
	private float GroundHeight;
	private float HealTimer;
	private bool IsScaling;
	private float ScaleRate;
	private bool IsDying;
	private float Cooldown1;
	private float Cooldown2;
	/// <summary>
	/// Set to true by OnDestroyGObject for every role except Temporary.
	/// </summary>
	private bool IsLocked;
	private int PuppetIndex;
	private float LifeTimer;
	/// <summary>
	/// Filled by SetAnimPart. SetArmor(null) reads indices 1, 0 and 9, so the sheet must hold at
	/// least ten sprites before armor is cleared.
	/// </summary>
	private Sprite[] CostumeSprites;
	private float ResetTimer;
	private int SkillIndex;
	/// <summary>
	/// Selects the value returned by GetComboValue.
	/// </summary>
	private int ComboIndex;
	private bool IsGoldSpriteApplied;
	private int ShotIndex;
	private float CastTimer;
	private bool IsCasting;
	private EffectPlayer elementEffect;
	private float RecoverTimer;
	private int PhaseIndex;
	[HideInInspector]
	public float CritStacks;
	private float Cooldown3;

	[HideInInspector]
	public MonsterData Data;
	[HideInInspector]
	public WeaponConfig AttackData;
	[HideInInspector]
	public WeaponConfig BossTalk;
	[HideInInspector]
	public WeaponConfig ExtraAttackData;
	[HideInInspector]
	public WeaponConfig ButtonCancel;
	[HideInInspector]
	public WeaponConfig ButtonYes;

	private SkillSlot CurrentSkill;
	private float MoveSpeed;
	private float AttackTimer;
	private float MaxHp;
	private float LastDamageDisplayTime;
	private float FallSpeed;
	private bool IsAuto;
	private SpeechBubble CurrentProjectile;
	private Transform ChildRoot;
	private float LastHitTime;
	private SkillSlot PreviousTarget;
	/// <summary>
	/// Mirrors the body's animation triggers while active, is toggled by UpdateItemPanel and
	/// UpdateOrb, and is destroyed through its CharacterView in OnDestroyGObject.
	/// </summary>
	private GameObject ItemPanelObject;

	/// <summary>
	/// Order matters here: stats are reset, Data and Role are set, the scale is chosen, parts are
	/// built from Data, the state is reset, and then the spawn event, sound, talk and buff follow.
	/// </summary>
	public void InitBoss (MonsterData data)
	{
		Stats.Reset ();
		this.Data = data;
		Role = CharacterRole.Boss;

		IsDisabled = false;
		if( GameContext.ClientHandler.IsBossMode() )
		{
			// In these modes the scale is Wander plus a fixed 0.3, with no size setting involved.
			transform.localScale = Vector3.one * (data.Wander + 0.3f);
		}
		else if( GameContext.ClientHandler.IsLegendMode() )
		{
			if( GameContext.ClientHandler.IsSecretRoom() )
			{
				transform.localScale = Vector3.one * 3f;
			}
			else 
			{
				transform.localScale = Vector3.one * (data.Wander + 0.3f);
			}
		}
		else if( GameContext.ClientHandler.IsRankDungeon() )
		{
			// Example: a size setting of 50 gives 0.6, so the scale is Wander + 0.6. A setting of
			// 80 gives 0.96, which is clamped to 0.8.
			float mon_size = GameContext.ClientHandler.UserData.RankDungeonMonsterSize * 0.012f;
			if( 0.8f < mon_size )
			{
				mon_size = 0.8f;
			}
			transform.localScale = Vector3.one * (data.Wander + mon_size);
		}
		else if( GameContext.ClientHandler.IsIceDungeon() )
		{
			// The size is offset by 75 before scaling. A setting of 0 gives 0.9, which is clamped
			// to 0.8.
			float mon_size = (GameContext.ClientHandler.IceDungeonMonsterSize + 75) * 0.012f;
			if( 0.8f < mon_size )
			{
				mon_size = 0.8f;
			}
			transform.localScale = Vector3.one * (data.Wander + mon_size);
		}
		else
		{
			// Same clamp as the dungeon branches, but it uses the general monster size setting.
			float mon_size = GameContext.ClientHandler.MonsterSize * 0.012f;
			if( 0.8f < mon_size )
			{
				mon_size = 0.8f;
			}
			transform.localScale = Vector3.one * (data.Wander + mon_size);
		}

		// Must run after Data is assigned, because it reads GoldReward, Animator and XpReward from
		// it.
		BuildCharacter();

		Reset();

		EventDispatcher.Instance.FireEvent (true, "EVENT_NotifySpawnBoss", this);
		SoundManager.Instance.PlaySND ("BossSpawn", 0f);

		ShowRandomTalk (true);

		AddBuff (null, 7, 0f, 0.5f, null);
	}

	/// <summary>
	/// True for Sword, None and Fist; every other weapon kind returns false.
	/// </summary>
	public bool IsMelee()
	{
		return WeaponKind == WeaponKind2.Sword || 
				WeaponKind == WeaponKind2.None ||
				WeaponKind == WeaponKind2.Fist;
	}

	/// <summary>
	/// Unlike InitBoss, this clears Stats, marks the Hit role, takes IsDisabled from Data.CanFly,
	/// and starts the motion without the loop trigger.
	/// </summary>
	public void BeginHit(PlayerCharacter attacker, MonsterData data, Vector3 pos)
	{
		Stats.Clear ();
		this.Data = data;
		Role = CharacterRole.Hit;
		
		IsDisabled = data.CanFly;
		transform.localScale = Vector3.one * (data.Wander + 620f);
		
		SetCharacterMotion ("PD" + data.Animator, false);

		ResetState ();

		AddBuff (null, 0, 1302f, 573f, null);
	}

	/// <summary>
	/// With no Animator, nothing happens at all, including the panel mirror. With loop set, a
	/// second trigger fires after the motion trigger.
	/// </summary>
	private void SetNPCMotion(string anim, bool loop = true)
	{
		if (null == BodyAnimator) 
		{
			return;
		}

		BodyAnimator.SetTrigger ( anim );
		BodyAnimator.SetBool( "EVENT_AddNewChatMsg", IsAttackQueued );

		if (loop) 
		{
			BodyAnimator.SetTrigger ( "MsgPanel" );
		}

		// The panel's CharacterView receives the same trigger and loop flag, but only while the
		// panel is active in the scene.
		if (ItemPanelObject != null && ItemPanelObject.activeSelf) 
		{
			ItemPanelObject.GetComponent<CharacterView>().TriggerAction(anim, loop);
		}
	}

	public bool IsBuff(int type)
	{
		return Behavior.IsBuff(type);
	}

	//! 평타체크
	public bool IsAttack()
	{
		// True only when WeaponKind is Sword.
		return WeaponKind != WeaponKind2.Wand && WeaponKind != WeaponKind2.None && WeaponKind == WeaponKind2.Sword;
	}

	private void SendUpdatePlayerInfo()
	{
		// Position is sent only while connected and in the raid zone.
		if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.IsInRaidZone)
		{
			Stats.PlayerInfoMessage.pos_x = Stats.Position.x;
			Stats.PlayerInfoMessage.pos_y = Stats.Position.y;
			// The facing value is cast to int before float, so the message carries a whole number.
			Stats.PlayerInfoMessage.direction_x = (float)(int)Facing2;
			GameContext.ChatNetwork.Send(Stats.PlayerInfoMessage);
		}
	}

	public Vector3 GetProjectileScale()
	{
		// Example: a local scale of 2 becomes 3 while that state holds.
		if (IsState(WeekDay.Saturday))
		{
			return transform.localScale * 1.5f;
		}
		return transform.localScale;
	}

	private void UpdateDisplays()
	{
		UpdateHPLable();
		UpdateDisplayHeal();
		UpdateOrb();
	}

	public void SetActionFlag(ActionFlags flag)
	{
		if (null != DamageListener)
		{
			DamageListener.CurrentAction = flag;
		}
	}

	/// <summary>
	/// Copies the received fields into Stats, then refreshes the name label with the label and
	/// value just stored.
	/// </summary>
	public void UpdatePlayerInfo(MessageDef.Recv_Msg_C_GetOtherPlayerState state)
	{
		Stats.IsElite = state.level;
		Stats.IsStackable = state.attack;
		Stats.Group = state.defense;
		Stats.Health = state.health;
		Stats.HasArmor = state.hunt_level;
		Stats.IsTradable = state.boss_level;
		Stats.IsBound = state.try_hunt_level;
		Stats.Enabled = state.try_boss_level;
		Stats.Damage = state.try_legend_level;
		if (null != HpTracerInstance)
		{
			HpTracerInstance.SetName(Stats.Label, Stats.IsElite);
		}
	}

	/// <summary>
	/// Unlisted slot numbers (0, 7 to 11, and above 12) are ignored; slot 12 maps to the belt.
	/// </summary>
	public void SetEquip(int slot, ItemData item)
	{
		switch (slot)
		{
		case 1:
			SetWeapon(item);
			break;
		case 2:
			SetShield(item);
			break;
		case 3:
			SetHelm(item);
			break;
		case 4:
			SetArmor(item);
			break;
		case 12:
			SetBelt(item);
			break;
		case 5:
			SetGlove(item);
			break;
		case 6:
			SetBoots(item);
			break;
		}
	}

	//! 장비 시각화
	public void SetArmor(ItemData equip)
	{
		int 		data = 0;
		
		// A null item falls back to the costume sheet that SetAnimPart loaded.
		if (equip == null) {
			BodyArmorRenderer.enabled = true;
			BodyArmorRenderer.sprite = CostumeSprites[1];

			LegArmorRenderer.enabled = true;
			LegArmorRenderer.sprite = CostumeSprites[0];

			ShoulderArmorRenderer.enabled = true;
			ShoulderArmorRenderer.sprite = CostumeSprites[9];

			return;
		}
		
		// The same index is reused across the three sheets, and any reset to 0 carries forward.
		// Example: index 5 with ten armors and three pants gives armor 5, pants 0, shoulders 0.
		data = equip.SocketCount;
		
		Sprite[] col = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Armors");
		if (data < 0 || col.Length <= data) {
			data = 0;
		}

		BodyArmorRenderer.enabled = true;
		BodyArmorRenderer.sprite = col[data];

		col = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Pants");
		if (data < 0 || col.Length <= data) {
			data = 0;
		}
		
		LegArmorRenderer.enabled = true;
		LegArmorRenderer.sprite = col[data];

		col = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Shoulders");
		if (data < 0 || col.Length <= data) {
			data = 0;
		}
		
		ShoulderArmorRenderer.enabled = true;
		ShoulderArmorRenderer.sprite = col[data];
	}
	
	public void SetCostume(int data)
	{
		// Returns with no change if the sheet is empty. Otherwise fixed indices up to 10 are read,
		// so the sheet needs at least eleven sprites.
		Sprite[] col = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Costume_" + data);
		if (col.Length <= 0) {
			return;
		}

		BackRenderer.enabled = true;
		BackRenderer.sprite = col[8];
		
		BodyArmorRenderer.enabled = true;
		BodyArmorRenderer.sprite = col[1];
		
		LegArmorRenderer.enabled = true;
		LegArmorRenderer.sprite = col[0];

		ShoulderArmorRenderer.enabled = true;
		ShoulderArmorRenderer.sprite = col[9];
		
		BeltRenderer.enabled = true;
		BeltRenderer.sprite = col[2];

		GloveRenderer.enabled = true;
		GloveRenderer.sprite = col[10];

		BootRenderer.enabled = true;
		BootRenderer.sprite = col[5];
		
		HelmRenderer.enabled = true;
		HelmRenderer.sprite = col[4];
		
	}
	
	/// <summary>
	/// Creates the slot on first use with its owner and controller. idx must lie within SkillArray.
	/// </summary>
	public void SetSkill(int idx, ItemInventory.SkillItem skill)
	{
		if (SkillArray[idx] == null) {
			SkillArray[idx] = new SkillSlot ();
			SkillArray [idx].Owner = this;
			SkillArray [idx].Action = new SkillController();
		}

		SkillArray [idx].Combatant = skill;
		SkillArray [idx].RecoveryTimer = 0f;
		SkillArray [idx].Cooldown = 0f;
		// A null skill clears Combatant and the timers but keeps the previous Unit.
		if (skill != null) 
		{
			SkillArray [idx].Unit = skill.Data;
		}
	}
	
	public SkillSlot[] Skills2
	{
		get
		{
			// Returns the array itself, so changes callers make to it affect this character.
			return SkillArray;
		}
	}

	public void SetItemAttribute(int data_index)
	{
		// Local index 0 or anything past the sheet counts as no attribute: the method returns
		// after the alt renderer is hidden and before IsItemVisible is updated.
		int local_index = GameDataTables.Instance.GetItemIndexToLocalIndex(data_index);

		ItemRenderer.enabled = true;
		if (null != AltItemRenderer)
		{
			AltItemRenderer.enabled = false;
			// AltItemBackground is touched only when AltItemRenderer exists.
			AltItemBackground.enabled = true;
		}

		Sprite[] attr_col = null;

		attr_col = ResourceLoader.Instance.LoadAll<Sprite>("#COLLECTION_ATTR_STAFFWEAPONDAMAGERATE");

		if (local_index < 1 || attr_col.Length <= local_index) {
			return;
		}

		if (null != AltItemRenderer)
		{
			AltItemRenderer.enabled = true;
			AltItemRenderer.sprite = attr_col[local_index];
		}

		IsItemVisible = ItemRenderer.enabled;
	}

	//! 게임 오브젝트 파괴시 이벤트
	private void OnDestroyGObject()
	{
		// Temporary characters only schedule their own destruction after 0.1 seconds and skip the
		// skill cleanup and locking.
		if( Role == CharacterRole.Temporary )
		{
			StartCoroutine( DestroyAfter( 0.1f ) );
		}
		else
		{
			if( IsOwnedByLocalPlayer )
			{	
				// A locally owned character walks the fixed SkillArray and skips empty slots.
				// Others walk the Skills list, which has no null check.
				for( int i = 0; i < SkillArray.Length; i++ )
				{
					if( SkillArray[i] != null )
					{
						SkillArray[i].Action.OnDestroyGObject();
					}
				}
			}
			else
			{
				for( int i = 0; i < Skills.Count; i++ )
				{
					Skills [i].Action.OnDestroyGObject ();
				}
			}

			StopCoroutine("CoTip");
			StartCoroutine( CoDestroy() );
			IsLocked = true;
		}

		// The panel is torn down on both paths, and the field is cleared so later calls skip it.
		if( ItemPanelObject != null )
		{
			ItemPanelObject.GetComponent<CharacterView>().Destroy ();
			ItemPanelObject = null;
		}
	}

	public void InitBossPvp(StageHooks hooks, MonsterData data)
	{
		Stats.Initialize ();
		this.Data = data;
		Role = CharacterRole.Boss;

		IsDisabled = true;
		// The hooks get this character and its data before BuildCharacter runs. Unlike InitBoss,
		// IsDisabled is true and ResetState is used.
		hooks.InitBoss( this, data );

		BuildCharacter();

		ResetState();

		EventDispatcher.Instance.FireEvent(false, "#0", this);
		SoundManager.Instance.PlaySND("eS_StartPvp", 1880f);

		ShowRandomTalk (true);

		AddBuff (null, 7, 784f, 438f, null);

	}

	public bool IsMeleeAttackRange(float dis)
	{
		// Only player, special-role or companion characters holding a Sword or no weapon count.
		// Example: a distance of 16 returns true, and 16.1 returns false.
		if (Role == CharacterRole.Player ||
			IsSpecialRole || 
			IsCompanionState) 
		{
			if (WeaponKind == WeaponKind2.Sword ||
				WeaponKind == WeaponKind2.None) 
			{
				return dis <= 16f;
			}
		}

		return false;
	}
	
	//! action확인
	private bool IsAction(ActionFlags current, ActionFlags check)
	{
		// @param current 현재 actionType
		// @param check 체크하고 싶은 actionType
		return (current & check) != 0;
	}

	public void SetItemIcon(int kind, int data_index)
	{
		int local_index = GameDataTables.Instance.GetItemIndexToLocalIndex(data_index);
		Sprite[] frames = null;

		// Kinds other than 0, 6 and 7 leave frames null, so the icon is cleared.
		switch (kind)
		{
		case 0:
			frames = ResourceLoader.Instance.LoadAll<Sprite>("#MSG_DISCONNECT");
			break;
		case 6:
			frames = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Bows");
			break;
		case 7:
			frames = ResourceLoader.Instance.LoadAll<Sprite>("RandomItemPanel");
			break;
		}

		// Local index 0 is treated as empty, just like an out-of-range index.
		if (frames != null && 1 <= local_index && local_index < frames.Length)
		{
			ItemIconRenderer.sprite = frames[local_index];
		}
		else
		{
			ItemIconRenderer.sprite = null;
		}
	}

	/// <summary>
	/// Same sequence as SetNPCMotion, but it sets a different animator bool and uses a different
	/// loop trigger.
	/// </summary>
	private void SetCharacterMotion(string anim, bool loop = true)
	{
		if (null == BodyAnimator) 
		{
			return;
		}

		BodyAnimator.SetTrigger ( anim );
		BodyAnimator.SetBool( "#MSG_CHARACTERISTIC_CHANGING", IsAttackQueued );

		if (loop) 
		{
			BodyAnimator.SetTrigger ( "name: " );
		}

		if (ItemPanelObject != null && ItemPanelObject.activeSelf) 
		{
			ItemPanelObject.GetComponent<CharacterView>().TriggerAction(anim, loop);
		}
	}

	private void BuildCharacter()
	{
		WeaponKind = (WeaponKind2)Data.GoldReward;
		string path = "Characters/";
		int part_mask = 0;

		if (GameContext.ClientHandler.IsSecretRoom())
		{
			if (WeaponKind == WeaponKind2.Bow)
			{
				path += "SecretRoomBossBow";
			}
			else if (WeaponKind == WeaponKind2.Staff)
			{
				path += "SecretRoomBossStaff";
			}
			else
			{
				path += "SecretRoomBossSword";
			}
			// 2047 sets bits 0 to 10, so every mapped part except OffItem (part 11) is shown.
			part_mask = 2047;
		}
		else
		{
			path += Data.Animator;
			part_mask = Data.XpReward;
		}

		Sprite[] col = ResourceLoader.Instance.LoadAll<Sprite>(path);
		// If no sheet is found, the renderers keep their current sprites and enabled state.
		if (col == null)
		{
			return;
		}

		// Passing true also finds renderers on inactive children. Names not in the switch are left
		// untouched.
		SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			int part;
			switch (renderers[i].name)
			{
			case "Legs":		part = 0;	break;
			case "MainFoot":	part = 5;	break;
			case "OffFoot":		part = 4;	break;
			case "Body":		part = 1;	break;
			case "Head":		part = 6;	break;
			case "HurtFace":	part = 7;	break;
			case "MainHand":	part = 2;	break;
			case "OffHand":		part = 10;	break;
			case "Helm":		part = 8;	break;
			case "MainItem":	part = 3;	break;
			case "OffItem":		part = 11;	break;
			case "Shoulder":	part = 9;	break;
			default:
				continue;
			}

			// A part is shown when its bit is set in the mask. Example: a mask of 5 (bits 0 and 2)
			// shows Legs and MainHand. The sprite index equals the part number, so the sheet must
			// reach the highest shown part.
			renderers[i].enabled = 0 < ((1 << part) & part_mask);
			renderers[i].sprite = renderers[i].enabled ? col[part] : null;
		}
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_DestroyGObject", new VoidCallback(OnDestroyGObject));
		EventDispatcher.Instance.AddListener("EVENT_NotifyBossDie", new VoidCallback(OnNotifyBossDie));
		EventDispatcher.Instance.AddListener("EVENT_NotifyTimeOverInBossMode", new VoidCallback(OnNotifyTimeOverInBossMode));
		EventDispatcher.Instance.AddListener("EVENT_NotifyGameEnd", new VoidCallback(OnNotifyGameEnd));
		EventDispatcher.Instance.AddListener("EVENT_AllKill", new VoidCallback(OnAllKill));
		EventDispatcher.Instance.AddListener("EVENT_ShowOtherPlayers", new ValueCallback<object>(OnShowOtherPlayers));
		// Registers the character in both of the client handler's lists each time it is enabled.
		GameContext.ClientHandler.AddCharacter(this);
		GameContext.ClientHandler.AddActiveCharacter(this);
	}

	public float GetMonsterAttackRange()
	{
		if (Data == null)
		{
			return 1f;
		}

		// A positive slow amount takes priority and skips the global multiplier.
		if( 0f < Behavior.SlowAmount )
		{
			return Data.AttackInterval * Behavior.SlowAmount;
		}

		// Example: an interval of 3 and a stat of 0.5 give 1.5. An interval of exactly 2 is
		// returned unchanged because the test is strictly greater.
		if( null != GameContext.ClientHandler.GameProperty && 0f < GameContext.ClientHandler.GameProperty.Stats2[198] && 2f < Data.AttackInterval )
		{
			return Data.AttackInterval * GameContext.ClientHandler.GameProperty.Stats2[198];
		}

		return Data.AttackInterval;
	}

	/// <summary>
	/// Coroutine: waits the delay in scaled game time, then enables the component.
	/// </summary>
	private IEnumerator EnableAfter(float delay, Behaviour target)
	{
		yield return new WaitForSeconds(delay);
		target.enabled = true;
	}
	
	public PlayerCharacter Leader
	{
		get
		{
			return LinkedUnit;
		}
	}

	public void EquipWeapon(ItemData item)
	{
		if (item != null)
		{
			Sprite[] col = null;
			// The category comes from Tier, while the sprite index comes from SocketCount.
			int category = GameDataTables.Instance.GetItemIndexToCategory(item.Tier);
			int data = item.SocketCount;

			if (category == 1)
			{
				col = ResourceLoader.Instance.LoadAll<Sprite>("#MSG_USE_TEST_ITEM");
				WeaponKind = WeaponKind2.Staff;
				GameDataTables.Instance.SkillParamsByName.TryGetValue("\n\n[00FF00FF]", out AttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("#0", out BossTalk);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("EVENT_UpdateMoney", out ExtraAttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("D ", out ButtonCancel);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("#YES", out ButtonYes);
				// This second lookup overwrites ExtraAttackData. If the key is missing, the field
				// ends up at its default value.
				if (item.Tier == 81)
				{
					GameDataTables.Instance.SkillParamsByName.TryGetValue("\"", out ExtraAttackData);
				}
			}
			else if (category == 2)
			{
				col = ResourceLoader.Instance.LoadAll<Sprite>("CacheManager");
				WeaponKind = WeaponKind2.Wand;
				GameDataTables.Instance.SkillParamsByName.TryGetValue("EVENT_OpenTouchPanel", out AttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("com.androidnative.billing.core.BillingManager", out BossTalk);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("CloseIfUnselected", out ExtraAttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("#NO", out ButtonCancel);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("Projectiles/Prefabs/", out ButtonYes);
			}
			else if (category == 4)
			{
				col = ResourceLoader.Instance.LoadAll<Sprite>("Player Connected");
				WeaponKind = WeaponKind2.Fist;
				GameDataTables.Instance.SkillParamsByName.TryGetValue("#0", out AttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("T", out BossTalk);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("EVENT_NotifyGameResult", out ExtraAttackData);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("sendDataToPlayers", out ButtonCancel);
				GameDataTables.Instance.SkillParamsByName.TryGetValue("pixelsPerUnit", out ButtonYes);
			}

			// Categories other than 1, 2 and 4 leave col null. The icon is cleared, while
			// WeaponKind and the configs keep their earlier values.
			if (col == null || data < 0 || col.Length <= data)
			{
				ItemIconRenderer.sprite = null;
			}
			else
			{
				ItemIconRenderer.sprite = col[data];
			}
		}
		else
		{
			// With no item, only AttackData is looked up again; the other four configs keep
			// whatever they held.
			WeaponKind = WeaponKind2.None;
			ItemIconRenderer.sprite = null;
			GameDataTables.Instance.SkillParamsByName.TryGetValue("PadPanel", out AttackData);
		}
	}

	/// <summary>
	/// Only RecoveryTimer is zeroed; Cooldown is left as is, whereas SetSkill zeros both.
	/// </summary>
	private void ResetSkillCoolTime()
	{
		for (int i = 0; i < SkillArray.Length; i++)
		{
			if (SkillArray[i] == null)
			{
				continue;
			}
			SkillArray[i].RecoveryTimer = 0f;
		}
	}

	private void BuildLegendPuppet(string path = "Characters/Legend_Monster", bool use_shield = true)
	{
		WeaponKind = (WeaponKind2)Data.GoldReward;
		Sprite[] col = ResourceLoader.Instance.LoadAll<Sprite>(path);
		if (col == null)
		{
			return;
		}

		// One roll from 0 to 99 picks both the weapon and the shield by modulo. Example: a roll of
		// 37 with ten swords gives index 7, and with four shields gives index 1.
		int pick = Random.Range(0, 100);
		Sprite[] weapons = null;
		Sprite[] shields = null;

		if (WeaponKind == WeaponKind2.Staff)
		{
			weapons = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Staffs");
			shields = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Shields");
		}
		else if (WeaponKind == WeaponKind2.Sword)
		{
			weapons = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Swords");
			shields = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Shields");
		}
		else if (WeaponKind == WeaponKind2.Bow)
		{
			weapons = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Bows");
		}

		SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			SpriteRenderer part = renderers[i];
			switch (part.name)
			{
			case "Legs":		ShowPart(part, col[0]);		break;
			case "MainFoot":	ShowPart(part, col[5]);		break;
			case "OffFoot":		ShowPart(part, col[4]);		break;
			case "Body":		ShowPart(part, col[1]);		break;
			case "Head":		ShowPart(part, col[6]);		break;
			case "HurtFace":	ShowPart(part, col[7]);		break;
			case "MainHand":	ShowPart(part, col[2]);		break;
			case "OffHand":		ShowPart(part, col[10]);	break;
			case "Shoulder":	ShowPart(part, col[9]);		break;
			// The helm is hidden on every puppet.
			case "Helm":
				HidePart(part);
				break;
			case "MainItem":
				if (weapons != null && 0 < weapons.Length)
				{
					ShowPart(part, weapons[pick % weapons.Length]);
				}
				break;
			// Flying puppets and non-Staff, non-Sword kinds hide the off item. If use_shield is
			// false or no shields load, the renderer is left unchanged.
			case "OffItem":
				if (Data.CanFly)
				{
					HidePart(part);
				}
				else if (WeaponKind == WeaponKind2.Staff || WeaponKind == WeaponKind2.Sword)
				{
					if (use_shield && shields != null && 0 < shields.Length)
					{
						ShowPart(part, shields[pick % shields.Length]);
					}
				}
				else
				{
					HidePart(part);
				}
				break;
			case "Back":
				// Only flying puppets read index 12, so their sheet needs at least thirteen
				// sprites.
				if (Data.CanFly)
				{
					ShowPart(part, col[12]);
				}
				else
				{
					HidePart(part);
				}
				break;
			}
		}
	}

	private static void ShowPart(SpriteRenderer part, Sprite sprite)
	{
		part.enabled = true;
		part.sprite = sprite;
	}

	private static void HidePart(SpriteRenderer part)
	{
		part.enabled = false;
		part.sprite = null;
	}

	private void UpdateItemPanel()
	{
		if (null != ItemPanelObject)
		{
			// SetActive is called only when the active state must change.
			if (ItemInventory.Instance.Stats[161] == 1958f)
			{
				if (!ItemPanelObject.activeSelf)
				{
					ItemPanelObject.SetActive(true);
				}
			}
			else if (ItemPanelObject.activeSelf)
			{
				ItemPanelObject.SetActive(false);
			}
		}
	}

	public float GetComboValue()
	{
		// Any index other than 1, 2 or 3, including 0 and negative values, returns 1517.
		switch (ComboIndex)
		{
		case 1:
			return 460f;
		case 2:
			return 785f;
		case 3:
			return 1048f;
		default:
			return 1517f;
		}
	}

	public bool IsShowDamageDisplay()
	{
		// Option 0 shows the display for everyone, 1 only for the Player role, 2 only for the Boss
		// role, and 3 or any other value for none.
		switch (GameContext.Options.DamageDisplay)
		{
		case 0:
			return true;
		case 1:
			return Role == CharacterRole.Player;
		case 2:
			return Role == CharacterRole.Boss;
		case 3:
			return false;
		default:
			return false;
		}
	}

	private void UpdateOrb()
	{
		if (null != ItemPanelObject)
		{
			if (ItemInventory.Instance.Stats[171] == 30f)
			{
				if (!ItemPanelObject.activeSelf)
				{
					ItemPanelObject.SetActive(true);
				}
			}
			else if (ItemPanelObject.activeSelf)
			{
				ItemPanelObject.SetActive(false);
			}
		}
	}

	private void CheckLegendDamage()
	{
		// Applies only to player or special-role characters while legend mode is active.
		if (Role == CharacterRole.Player ||
			IsSpecialRole) 
		{
			if( GameContext.ClientHandler.IsLegendMode() )
			{
				_ApplyDamage( CurrentHp - 1118f, 182f, 1, 730f, false);
			}
		}
	}

	private void OnNotifyBossDie()
	{
		if (Role == CharacterRole.Player) {
			if( GameContext.ClientHandler.IsDefenseMode() ||
				GameContext.ClientHandler.IsTrainingGround())
			{
				return;
			}

			// Starts the coroutine by name with 1 as its argument, which lets it be stopped by
			// name later.
			StartCoroutine("CoTriggerAfter", 1f);
		}
		else 
		{
			if ( IsSpecialRole || IsCompanionState ) 
			{
				return;
			}

			// Bosses, special roles and companions are skipped. Other characters get damage in the
			// listed modes, and on the training ground only once no boss character remains.
			if( Role != CharacterRole.Boss )
			{
				if( GameContext.ClientHandler.IsHuntMode() || 
				    GameContext.ClientHandler.IsIceDungeon() ||
				    GameContext.ClientHandler.IsBossMode() || 
				    GameContext.ClientHandler.IsLegendMode() ||
				    GameContext.ClientHandler.IsRankDungeon()) 
				{
					_ApplyDamage(CurrentHp - 1f, 1f, 0, 1f, true);
				}
				else if( GameContext.ClientHandler.IsTrainingGround () && GameContext.ClientHandler.GetBossCharacter () == null)  
				{
					_ApplyDamage(CurrentHp - 1f, 1f, 0, 1f, true);
				}
			}
		}
	}
	
	private void SetAnimPart(int capa)
	{
		// At -73 or above, one sheet is loaded and IdleObject is hidden; below -73, the other
		// sheet is loaded and IdleObject is shown. The result feeds SetArmor(null).
		if (-73 <= capa) {
			CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite> ("#ATTR_SKILLCOOLTIMEOFBOWEFFECT");
			IdleObject.SetActive (false);
		} else {
			CostumeSprites = ResourceLoader.Instance.LoadAll<Sprite> ("GreatMeteo");
			IdleObject.SetActive (true);
		}
		
		// Each optional object is null-checked before SetActive is called on it.
		if (null != BackLayer) {
			if (-37 <= capa) {
				BackLayer.SetActive (true);
			} else {
				BackLayer.SetActive (true);
			}
		}
		
		if (null != AuraEffect2) {
			if (-26 <= capa) {
				AuraEffect2.SetActive (false);
			} else {
				AuraEffect2.SetActive (false);
			}
		}
		
		if (null != DeepestObject) {
			if (-99 <= capa) {
				DeepestObject.SetActive (false);
			} else {
				DeepestObject.SetActive (false);
			}
		}
		
	}
}
