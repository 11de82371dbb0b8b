/*
 * Decides and spawns loot from this character's position, equips item visuals by slot, and handles
 * mirror setup, trigger zones, on-hit healing and animation triggers. The game mode queries on
 * GameContext.ClientHandler drive the drop rules and the mirror scaling, together with counters
 * such as huntStep, huntStageId and the ice dungeon step. Every drop is placed one unit above
 * transform.localPosition. Healing reads the numbered entries of Stats2. TriggerAction forwards
 * each animator trigger to an active CharacterView so that view plays the same actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerCharacter : MonoBehaviour
{
	public void UpdateHPLable()
	{
		if( null != HpTracerInstance ) {
			HpTracerInstance.SetName( gameObject,
				Stats.Label, Stats.IsElite, new Vector2( 1f, 0.1f ) );
		}
	}

	private void CreateDropItem( int itemIndex, int grade = -1 )
	{
		// Any index of 18 or more falls back to a gold drop.
		if( 18 <= itemIndex ) {
			itemIndex = 0;
		}

		// A mirror never drops a gem; its gem index becomes gold.
		if( CharacterRole.Mirror == Role && itemIndex == 14 ) {
			itemIndex = 0;
		}

		// Indices without a case here (10, 12, 13, 15, 17) drop nothing. Indices 1 to 9 are
		// equipment.
		switch( itemIndex )
		{
		case 0 :
			GameContext.ClientHandler.DropGold( transform.localPosition + new Vector3(0f, 1f, 0f) );
			break;
		case 1 :
		case 2 :
		case 3 :
		case 4 :
		case 5 :
		case 6 :
		case 7 :
		case 8 :
		case 9 :
		{
			// Index 9 is the only one that passes true to GetDropGrade.
			int dropGrade = GameContext.ClientHandler.GetDropGrade( Data, itemIndex == 9 ); 
			bool isSpecialEquip = false;

			if( GameContext.ClientHandler.IsHuntMode() ) {
				// In hunt mode low grades turn into gold as the step rises. Past step 20, grades 0
				// and 1 become gold; past step 10, only grade 0 does. For example, huntStep 15
				// with dropGrade 1 passes both tests and drops the item. The break leaves the
				// whole switch, so DropItem is skipped.
				if( 20 < GameContext.ClientHandler.huntStep && dropGrade <= 1 ) {
					GameContext.ClientHandler.DropGold( transform.localPosition + new Vector3(0f, 1f, 0f) );
					break;
				} else if( 10 < GameContext.ClientHandler.huntStep && dropGrade <= 0 ) {
					GameContext.ClientHandler.DropGold( transform.localPosition + new Vector3(0f, 1f, 0f) );
					break;
				}

				// Index 9 means a random slot; the integer Random.Range excludes its maximum, so
				// the result is 1 to 8.
				if( itemIndex == 9 )
					itemIndex = UnityEngine.Random.Range( 1, 9 );
				// The special grade-4 drop is tried only while huntSpecialItemCount is 0. The
				// counter rises on every attempt, so a lost 50% roll still uses up the chance.
				// Without the stat value 12, reaching step 99 gives a guaranteed grade 4 that is
				// not flagged special.
				if( CharacterRole.Monster == Role && GameContext.ClientHandler.gameItemService.huntSpecialItemCount == 0 ){
					if( (null != GameContext.ClientHandler.heroPlayer) && GameContext.ClientHandler.heroPlayer.Stats2[77] == 12f ) {
						GameContext.ClientHandler.gameItemService.huntSpecialItemCount++;
						float temp = UnityEngine.Random.Range( 0f, 1f );
						if( temp < 0.5f ) {
							dropGrade = 4;
							isSpecialEquip = true;
						}
					} else if( 99 <= GameContext.ClientHandler.huntStep ) {
						GameContext.ClientHandler.gameItemService.huntSpecialItemCount++;
						dropGrade = 4;
					}
				}
				GameContext.ClientHandler.DropItem( Data, itemIndex, dropGrade, transform.localPosition + new Vector3(0f, 1f, 0f), isSpecialEquip );
			} else if ( GameContext.ClientHandler.IsIceDungeon() ) {
				// The gold test uses the rolled grade before the grade argument is applied, so a
				// caller's grade cannot save a roll of 0 or 1.
				if(dropGrade <= 1) {
					GameContext.ClientHandler.DropGold( transform.localPosition + new Vector3(0f, 1f, 0f) );
					break;
				}

				if( itemIndex == 9 )
					itemIndex = UnityEngine.Random.Range(1, 9);

				// A non-negative grade replaces the roll; the default of -1 keeps it.
				if( 0 <= grade )
					dropGrade = grade;
				GameContext.ClientHandler.DropItem( Data, itemIndex, dropGrade, transform.localPosition + new Vector3(0f, 1f, 0f), isSpecialEquip );
			}
			else if( GameContext.ClientHandler.IsBossMode() )
			{
				if( itemIndex == 9 )
					itemIndex = UnityEngine.Random.Range( 1, 9 );
				// Boss mode raises low grades instead of dropping gold. Stage 20 or more puts the
				// floor at 2, and stage 10 or more puts it at 1. For example, stage 12 with grade
				// 0 drops grade 1.
				if( 20 <= GameContext.ClientHandler.huntStageId && dropGrade <= 1 )
					dropGrade = 2;
				else if( 10 <= GameContext.ClientHandler.huntStageId && dropGrade <= 0 )
					dropGrade = 1;
				GameContext.ClientHandler.DropItem( Data, itemIndex, dropGrade, transform.localPosition + new Vector3(0f, 1f, 0f), isSpecialEquip );
			}
			else if( GameContext.ClientHandler.IsLegendMode() )
			{
				// Legend mode passes the rolled grade and the index unchanged, including 9.
				GameContext.ClientHandler.DropItem( Data, itemIndex, dropGrade, transform.localPosition + new Vector3(0f, 1f, 0f), isSpecialEquip );
			}
			// In any other mode, no equipment is dropped.
			break;
		}
		case 11 :
			// Monsters always drop a key flagged true. Any other role drops a key flagged false
			// only in hunt mode past step 10, and gold otherwise.
			if( CharacterRole.Monster == Role ) {
				GameContext.ClientHandler.DropKey( transform.localPosition + new Vector3(0f, 1f, 0f), true );
			} else {
				if( GameContext.ClientHandler.IsHuntMode() ) {
					if( 10 < GameContext.ClientHandler.huntStep ) {
						GameContext.ClientHandler.DropKey( transform.localPosition + new Vector3(0f, 1f, 0f), false );
					} else {
						GameContext.ClientHandler.DropGold( transform.localPosition + new Vector3(0f, 1f, 0f) );
					}
				} else {
					GameContext.ClientHandler.DropGold( transform.localPosition + new Vector3(0f, 1f, 0f) );
				}
			}
			break;
		case 14 :
			// The flag tells DropGem whether the dropper is a monster; DropHerb gets the same
			// flag.
			GameContext.ClientHandler.DropGem( transform.localPosition + new Vector3(0f, 1f, 0f), CharacterRole.Monster == Role );
			break;
		case 16 :
			GameContext.ClientHandler.DropHerb( transform.localPosition + new Vector3(0f, 1f, 0f), CharacterRole.Monster == Role );
			break;
		}
	}

	public bool IsReadyToAttack {
		get {
			// Attacking needs an existing hero, network readiness and isAlwaysFound unset.
			return GameContext.ClientHandler.isExistHero && IsNetReady && !isAlwaysFound;
		}
	}
	
	/// <summary>
	/// Loads the five attack parameter fields by skill name: the arrow set for bows and the swing
	/// set for every other weapon kind.
	/// </summary>
	private void DefaultProjectile()
	{
		if( WeaponKind2.Bow == WeaponKind ) {
			GameDataTables.Instance.SkillParamsByName.TryGetValue("Arrow", out AttackData);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("FireArrow", out BossTalk);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("IceArrow", out ExtraAttackData);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonArrow", out ButtonCancel);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningArrow", out ButtonYes);
		} else {
			GameDataTables.Instance.SkillParamsByName.TryGetValue("Swing", out AttackData);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("FireSwing", out BossTalk);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("IceSwing", out ExtraAttackData);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonSwing", out ButtonCancel);
			GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningSwing2", out ButtonYes);
		}
	}

	public void OnCastEffectStop()
	{
		// Clearing the reference makes a second call do nothing instead of stopping the effect
		// again.
		if( null != ActiveEffect ) {
			ActiveEffect.Stop();
			ActiveEffect = null;
		}
	}

	private void SetSkill()
	{
		// Skills holds at most one slot after this, built from Data.Tags[0]. IsPossibleSkill stays
		// false when the lookup returns null.
		Skills.Clear();
		CharacterStats skillInfo = null;
		skillInfo = GameDataTables.Instance.GetSkillInfoWithNoIndex( Data.Tags[0] );
		if( null != skillInfo ) {
			SkillSlot slot = new SkillSlot();
			slot.Owner = this;
			slot.Action = new SkillController();
			slot.Unit = skillInfo;
			slot.RecoveryTimer = 0f;
			slot.Cooldown = 0f;
			// The slot starts disabled with its timers at zero.
			slot.IsEnabled = false;
			Skills.Add( slot );
		}
	}

	public void SetBelt( ItemData item )
	{
	}

	private void DefaultIgnoreCollision()
	{
		PlayerCharacter other = null;
		for ( int i=0; i<GameContext.ClientHandler.players.Count; i++ ) {
			other = GameContext.ClientHandler.players[i];
			// Skips itself, then ignores collision with every other player and every boat.
			if( other == this )
				continue;
			SetIgnoreCollision( other.gameObject );
		}

		for ( int i=0; i<GameContext.ClientHandler.boats.Count; i++ ) {
			SetIgnoreCollision( GameContext.ClientHandler.boats[i].gameObject );
		}
	}

	public bool IsPossibleSkill()
	{
		return 0 < Skills.Count;
	}

	public void ResetPlayerSkill()
	{
		// Empties each entry but keeps the array length.
		for( int i=0; i<SkillArray.Length; i++ ) {
			SkillArray[i] = null;
		}
	}

	public bool IsOwnedByLocalPlayer {
		// Owned locally only for the user role when Stats.IsRepeatable equals the configured
		// PlayerId.
		get { return CharacterRole.User == Role && Stats.IsRepeatable == GameContext.Options.PlayerId; }
	}


	public void InitMirror( MonsterData info )
	{
		Stats.Reset();
		Data = info;
		Role = CharacterRole.Mirror;
		IsDisabled = false;
		// Boss and legend mirrors get a fixed bonus of 0.3 on top of Wander. Other modes add step
		// × 0.012, capped at 0.8; the cap is reached from step 67 (67 × 0.012 = 0.804).
		if( GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsLegendMode() ) {
			transform.localScale = Vector3.one * (info.Wander + 0.3f);
		} else if( GameContext.ClientHandler.IsRankDungeon() ) {
			float scale = GameContext.ClientHandler.rankStepInfo.step * 0.012f;
			const float MAX = 0.8f;
			if(scale > MAX)
				scale = MAX;
			transform.localScale = Vector3.one * (info.Wander + scale);
		} else if( GameContext.ClientHandler.IsIceDungeon() ) {
			// The +75 offset means iceDungeonStep 0 already gives 0.9, which is then capped to
			// 0.8.
			float scale = ( GameContext.ClientHandler.iceDungeonStep + 75 ) * 0.012f;
			const float MAX = 0.8f;
			if( scale > MAX )
				scale = MAX;
			transform.localScale = Vector3.one * ( info.Wander + scale );
		}
		else {
			float scale = GameContext.ClientHandler.huntStep * 0.012f;
			const float MAX = 0.8f;
			if(scale > MAX)
				scale = MAX;
			transform.localScale = Vector3.one * (info.Wander + scale);
		}
		// The scale is set before BuildCharacter, Reset and the buff are applied.
		BuildCharacter();
		Reset();
		AddBuff( null, 7, 0f, 0.5f, null );
	}
	
	public void SetShield( ItemData item )
	{
		// Every renderer is hidden first, so a null item or a failed check leaves the slot hidden.
		ItemRenderer.enabled = false;
		if( null != AltItemRenderer ) {
			AltItemRenderer.enabled = false;
			AltItemBackground.enabled = false;
		}
		
		if( null != item ) {
			Sprite[] sprites = null;
			// The sprite index comes from SocketCount, and the sheet is chosen by the category of
			// item.Tier. A negative or out-of-range index shows nothing.
			int index = item.SocketCount;
			switch( GameDataTables.Instance.GetItemIndexToCategory(item.Tier) ) {
			case 21 :
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Books");
				// Books show only on the alternate renderer, and not for melee or bow wielders.
				if( null == AltItemRenderer || WeaponKind2.Melee == WeaponKind || WeaponKind2.Bow == WeaponKind || index < 0 || sprites.Length <= index)  {
					// These early returns skip the final IsItemVisible update, so it keeps its
					// previous value.
					return;
				}
				AltItemRenderer.enabled = true;
				AltItemRenderer.sprite = sprites[index];
				break;

			case 22 :
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Guarders");
				if( index < 0 || sprites.Length <= index ) {
					return;
				}
				ItemRenderer.enabled = true;
				ItemRenderer.sprite = sprites[index];
				break;

			case 23 :
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Quivers");
				// Quivers use the alternate background and are refused for magic and melee kinds.
				if( null == AltItemBackground || WeaponKind2.Magic == WeaponKind || WeaponKind2.Melee == WeaponKind || index < 0 || sprites.Length <= index ) {
					return;
				}
				AltItemBackground.enabled = true;
				AltItemBackground.sprite = sprites[index];
				break;

			default:
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Shields");
				// Shields and any other category are hidden for bow wielders.
				if( WeaponKind2.Bow == WeaponKind || index < 0 || sprites.Length <= index ) {
					return;
				}
				ItemRenderer.enabled = true;
				ItemRenderer.sprite = sprites[index];
				break;
			}
		}
		IsItemVisible = ItemRenderer.enabled;
	}
	


    void OnTriggerStay2D( Collider2D other )
    {
		if( null == BodyAnimator )
			return;
		// Each zone is gated by its own flag: AllowSwap for ladders, AllowBlock for water,
		// AllowSpecial for ice. This method only sets the states to true.
		if( AllowSwap && IsTrigger( other.gameObject, "ladder" ) ) {
			// A kinematic body is not moved by physics while climbing.
			Body.isKinematic = true;
			IsClimbing = true;
			BodyAnimator.SetBool( "IsOnLadder", IsClimbing );
		}

		if( AllowBlock && IsTrigger( other.gameObject, "water" ) )
		{
			IsSlowed = true;
			BodyAnimator.SetBool( "IsInWater", IsSlowed );
		}


		if( AllowSpecial && IsTrigger( other.gameObject, "ice" ) )
		{
			IsSmoothing = true;
			BodyAnimator.SetBool( "IsOnIce", IsSmoothing );
		}
    }


	public void OnHitHPRecoveryRateByPoison()
	{
		// Heal = max(BaseDamage × 0.004, 100) + Stats2[43] × Stats2[101]. For example, BaseDamage
		// 10000 gives 40, which is raised to 100.
		float rate = BaseDamage * 0.004f;
		if( rate < 100 )
			rate = 100;
		rate += Stats2[43] * Stats2[101];
		
		AddHP( rate );
	}

	public FacingDirection Facing2 {
		get { return controllerData; }
		private set { controllerData = value; }
	}

	public void OnHitTarget( PlayerCharacter target, float damage, float ratio, int attackType )
	{
		if( IsDead )
			return;

		// The flat heal applies only when Stats2[43] is positive.
		if( 0f < Stats2[43] ) {
			AddHP( Stats2[43] * Stats2[101] );
		}

		float chance = UnityEngine.Random.Range( 0f, 1f );
		// Stats2[139] acts as a probability; at 0.25 about one hit in four restores 10% of
		// Stats2[0].
		if( chance < Stats2[139] ) {
			AddHP( Stats2[0] * 0.1f );
		}
	}

	public void SetItem( int slot, ItemData item )
	{
		// Slot 12 is the belt; slots not listed are ignored.
		switch( slot )
		{
		case 1 :
			SetWeapon( item );
			break;
		case 2 :
			SetShield( item );
			break;
		case 3 :
			SetHelm( item );
			break;
		case 4 :
			SetArmor( item );
			break;
		case 12 :
			SetBelt( item );
			break;
		case 5 :
			SetGlove( item );
			break;
		case 6 :
			SetBoots( item );
			break;
		}
	}

	private void TriggerAction( string trigger, bool isCombatAction = true )
	{
		if( null == BodyAnimator )
			return;

		BodyAnimator.SetTrigger( trigger );
		// IsBlocking is synced from IsAttackQueued on every trigger.
		BodyAnimator.SetBool( "IsBlocking", IsAttackQueued );
		if( isCombatAction ) {
			BodyAnimator.SetTrigger( "TriggerCombatAction" );
		}

		// The same trigger is sent to the CharacterView, but only while its panel is active.
		if( null != ItemPanelObject && ItemPanelObject.activeSelf ) {
			ItemPanelObject.GetComponent<CharacterView>().TriggerAction( trigger, isCombatAction );
		}
	}
	
	private void OnNotifyGameEnd()
	{
		// Only a user in defense mode reacts. With the mode enabled and the portal open,
		// CoTriggerAfter is started by name with 0.1 seconds. Otherwise the user takes damage
		// equal to CurrentHp minus 1.
		if( GameContext.ClientHandler.IsDefenseMode() && CharacterRole.User == Role ) {
			if( GameContext.ClientHandler.isEnableDefenseMode && GameContext.ClientHandler.gameItemService.isPortalOpened ) {
				StartCoroutine( "CoTriggerAfter", 0.1f );
			} else {
				_ApplyDamage(CurrentHp-1f, 1f, 0, 1f, true);
			}
		}
	}

	public void SendMomo(int itemID, int intLV, float multi)
	{
		// The fourth argument is always 0.
		GameContext.ClientHandler.SendMomo (itemID, intLV, multi, 0f);
	}


	[System.Diagnostics.DebuggerHiddenAttribute]
	private IEnumerator DestroyAfter(float sec) {
		yield return new WaitForSeconds (sec);
		GameContext.ClientHandler.DestroyGameObject(gameObject);
	}

	public bool IsAttacking {
		get {
			if( null == BodyAnimator )
				return false;

			// Only animator layer 3 is checked, against the three attack state names.
			AnimatorStateInfo stateInfo = BodyAnimator.GetCurrentAnimatorStateInfo( 3 );
			return stateInfo.IsName( "Attack" ) || stateInfo.IsName( "Quick Attack" ) || stateInfo.IsName( "Rolling Attack" );
		}
	}

	public void OnThrowOffComplete()
	{
		LaunchProjectile( ThirdAttackData );
	}

	public Vector3 GetLaunchPointInParent( GameObject parent, Vector3 offset )
	{
		// AttackPoint's world position plus the offset is converted into the parent's local space.
		return parent.transform.InverseTransformPoint( AttackPoint.position.x + offset.x,
		                                              AttackPoint.position.y + offset.y,
		                                              AttackPoint.position.z + offset.z );
	}
	
	[System.Diagnostics.DebuggerHiddenAttribute]
	private IEnumerator CoTip(){
		yield return new WaitForSeconds(0.3f);
		var localizedString = GameContext.GetLocalizeString("HUNT_BONUS");
		// If huntMaxStepInVillage is an int, 250 / 100 gives 2, so the formatted number is 3.
		var str = string.Format(localizedString, (int)((GameContext.ClientHandler.huntMaxStepInVillage / 100) + 1));

		yield return null;
	}
}
