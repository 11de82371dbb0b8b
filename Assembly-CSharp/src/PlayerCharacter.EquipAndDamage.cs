/*
 * Sets up equipment visuals, incoming damage, item drops, summoned skeletons and a few movement
 * helpers for one MonoBehaviour that serves players, monsters, bosses and summons, with behaviour
 * switched by Role. Damage flows from GetDamage, which fills a SkillProjectile from the attacker's
 * Stats2 values, to _ApplyDamage on the target, which lowers HP, records run statistics, applies
 * berserk buffs and hurt animations, and calls _Kill once HP reaches zero. DropItem rolls drops
 * against a weighted table, while _DropItemInLegendDungeon chooses by difficulty between fixed
 * drops, a random box result and DecideDropItem. Equipment setters load sprite sheets and index
 * them by the item's SocketCount. PresetData is a nested record whose alias properties and setup
 * methods all lead back to Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using MessageDef;

public partial class PlayerCharacter : MonoBehaviour
{
  /// <summary>
  /// Turns this character into a summon owned by _Owner and scales its stats from the slot data and
  /// the owner's Stats2. Skills are assigned before Reset() and the stat scaling comes after it.
  /// Slot 0 becomes the larger "king" variant when the owner's Stats2[143] is positive.
  /// </summary>
  public void InitPlayerSkeleton(PlayerCharacter _Owner, SkillSlot _Data, int _Index)
  {
    Stats.Reset();

    LinkedUnit = _Owner;
    Role = CharacterRole.Summon;
    ResetPlayerSkill();

    if (_Index == 0 && 0.0f < LinkedUnit.Stats2[143])
    {
      // With Grade2 = 10 the king's scale is 2.0 + 0.3 = 2.3; the regular skeleton below gets 1.8
      // + 0.3 = 2.1.
      transform.localScale = Vector3.one * (2.0f + _Data.Combatant.Grade2 * 0.03f);
      WeaponKind = WeaponKind2.Sword;
      _SetMonsterSprite("PlayerSkeletonKing", false);

      ItemInventory.SkillItem l_Skill = new ItemInventory.SkillItem();
      l_Skill.Data = GameDataTables.Instance.GetSkillInfoWithNoIndex("pullhit");
      SetSkill(0, l_Skill);

      // In the king branch pullhit already holds slot 0, so bloodgas goes to slot 1; the regular
      // branch puts it in slot 0.
      if (0.0f < LinkedUnit.Stats2[157])
      {
        l_Skill = new ItemInventory.SkillItem();
        l_Skill.Data = GameDataTables.Instance.GetSkillInfoWithNoIndex("bloodgas");
        SetSkill(1, l_Skill);
      }
    }
    else
    {
      transform.localScale = Vector3.one * (1.8f + _Data.Combatant.Grade2 * 0.03f);
      // The integer Random.Range excludes its upper bound, so this yields 0 or 1 and gives an even
      // sword/bow split.
      if (Random.Range(0, 2) == 0)
      {
        WeaponKind = WeaponKind2.Sword;
        _SetMonsterSprite("PlayerSkeleton0", false);
      }
      else
      {
        WeaponKind = WeaponKind2.Bow;
        _SetMonsterSprite("PlayerSkeleton1", false);
      }

      if (0.0f < LinkedUnit.Stats2[157])
      {
        ItemInventory.SkillItem l_Skill = new ItemInventory.SkillItem();
        l_Skill.Data = GameDataTables.Instance.GetSkillInfoWithNoIndex("bloodgas");
        SetSkill(0, l_Skill);
      }
    }

    Reset();

    // Example: PowerRate 1.2 and Reach 0.3 give 1.5, which the owner bonuses below may raise
    // further.
    float l_Multiplier = _Data.Unit.PowerRate + _Data.Reach;

    // Bit 0 of AttrFlags adds the magic bonus only if the owner is holding a staff.
    if (0 < (1 & _Data.Unit.AttrFlags) && _Owner.WeaponKind == WeaponKind2.Staff)
    {
      l_Multiplier += _Data.Unit.MagicBonus;
      if (0.0f < _Owner.Stats2[84])
        l_Multiplier += _Owner.Stats2[84];
    }

    if (0.0f < LinkedUnit.Stats2[157])
      l_Multiplier += LinkedUnit.Stats2[157];

    // Only the first positive stat in the order 1, 22, 23, 24, 25 is scaled. A skeleton with both
    // Stats2[1] and Stats2[22] set has only Stats2[1] multiplied.
    if (0.0f < Stats2[1])
      Stats2[1] *= l_Multiplier;
    else if (0.0f < Stats2[22])
      Stats2[22] *= l_Multiplier;
    else if (0.0f < Stats2[23])
      Stats2[23] *= l_Multiplier;
    else if (0.0f < Stats2[24])
      Stats2[24] *= l_Multiplier;
    else if (0.0f < Stats2[25])
      Stats2[25] *= l_Multiplier;

    Stats2[4] += _Owner.Stats2[20] * 0.0015f;

    // This runs after the element scaling, so the +2.0 reaches only Stats2[50]. A multiplier of
    // 1.5 becomes 3.5 for Stats2[50], and Stats2[1] is separately doubled by 2.1.
    if (_Index == 0 && 0.0f < LinkedUnit.Stats2[143])
    {
      Stats2[1] *= 2.1f;
      l_Multiplier += 2.0f;
    }

    if (0.0f < LinkedUnit.Stats2[170])
      l_Multiplier += LinkedUnit.Stats2[170];

    Stats2[50] *= l_Multiplier;

    // HP is seeded from BaseDamage after scaling, and LifeTimer sets how long the summon lasts.
    CurrentHp = BaseDamage;
    ComboIndex = _Index;
    LifeTimer = _Data.Unit.Duration + _Data.BaseSpeed;

    AddBuff(null, 7, 0.0f, 1.0f);
  }

  /// <summary>
  /// Picks loot by difficulty. Secret rooms use a random box, and every other room falls back to
  /// DecideDropItem(1, 9).
  /// </summary>
  private void _DropItemInLegendDungeon()
  {
    if (GameContext.ClientHandler.RoomKindProperty == StageController.Difficulty.STEP_5)
    {
      // STEP_5 grants the category-9 drop only when exactly 9 rooms are cleared and no (70, 4)
      // item is in the loot yet. STEP_6 grants it from 8 rooms on while fewer than two are held.
      if (GameContext.ClientHandler.RunStats.RoomsCleared.Count == 9 && GameContext.ClientHandler.GetItemCntInLoot(70, 4) == 0)
      {
        CreateDropItem(9, -1);
      }
      else
      {
        DecideDropItem(1, 9);
      }
    }
    else if (GameContext.ClientHandler.RoomKindProperty == StageController.Difficulty.STEP_6)
    {
      if (8 <= GameContext.ClientHandler.RunStats.RoomsCleared.Count && GameContext.ClientHandler.GetItemCntInLoot(70, 4) < 2)
      {
        CreateDropItem(9, -1);
      }
      else
      {
        DecideDropItem(1, 9);
      }
    }
    else if (GameContext.ClientHandler.IsSecretRoom() == true) //시크릿
    {
      // Box category 28 returns an entry whose Delay field selects the outcome kind, and whose
      // Group and Flags feed the drop call.
      WaveEntry l_Box = GameDataTables.Instance.GetRandomBoxResult(28);

      // 박스 카테고리에서 결과를 못얻어 왔다면 무시한다.
      if (null == l_Box)
      {
        return;
      }

      if (1 == l_Box.Delay) //Nothing
      {

      }
      else if (2 == l_Box.Delay) //Item
      {
        GameContext.ClientHandler.DropItemObj(l_Box.Group, l_Box.Flags, transform.localPosition + new Vector3(0f, 1f, 0f), false);
      }
      else if (3 == l_Box.Delay) //BoxMaterial
      {
        GameContext.ClientHandler.DropMaterial(transform.localPosition + new Vector3(0f, 1f, 0f), l_Box.Group, l_Box.Flags);
      }
      else if (4 == l_Box.Delay) //Category
      {
        // The box Group is converted to a drop type. Type 17 goes through ClientHandler.DropItem
        // with this character's Data, and every other type goes through CreateDropItem.
        int l_ItemType = GameDataTables.Instance.GetCategoryToDropType(l_Box.Group);
        if (17 == l_ItemType)
        {
          GameContext.ClientHandler.DropItem(Data, l_ItemType, l_Box.Flags, (transform.localPosition + new Vector3(0f, 1f, 0f)), false);
        }
        else
        {
          CreateDropItem(l_ItemType, -1);
        }
      }
    }
    else
    {
      DecideDropItem(1, 9);
    }
  }

  /// <summary>
  /// Returns whether this character is dead after the hit. In no-damage mode, players and bosses
  /// return false with nothing changed, and in the lobby the current IsDead is returned untouched.
  /// </summary>
  private bool _ApplyDamage(float _RawDamage, float _CriticalDamage, int _Type = 0, float _FromX = 0.0f, bool _Hide = false)
  {
    if (Role == CharacterRole.Player || Role == CharacterRole.Boss)
    {
      if (GameContext.ClientHandler.IsNoDamage() == true)
        return false;
    }

    if (GameContext.ClientHandler.IsLobby() == true)
    {
      return IsDead;
    }

    if (false == IsDead)
    {

      // The hit's X origin is multiplied by the facing sign, so the animator can tell a hit from
      // the front from one from behind.
      damageTimer = _FromX * ((int)Facing2);
      if (null != BodyAnimator)
        BodyAnimator.SetFloat("LastHitDirection", damageTimer);

      if (0.0f < _RawDamage + _CriticalDamage)
      {
        // Only hits on enemy roles count toward run totals and combo. A hidden hit still adds to
        // TotalDamage but cannot set a new MaxDamage.
        if (Role == CharacterRole.Boss || Role == CharacterRole.Monster || Role == CharacterRole.EliteMonster || Role == CharacterRole.MiniBoss)
        {
          GameContext.ClientHandler.RunStats.LastHitTime = Time.time;
          GameContext.ClientHandler.RunStats.TotalDamage += (int)(_RawDamage + _CriticalDamage);
          GameContext.ClientHandler.RunStats.ComboCount += 1; // Combo
          if (false == _Hide && GameContext.ClientHandler.RunStats.MaxDamage < (int)(_RawDamage + _CriticalDamage))
          {
            GameContext.ClientHandler.RunStats.MaxDamage = (int)(_RawDamage + _CriticalDamage);
          }
        }
      }

      // Immortal characters keep their HP but still get the hit counter, animations and knockback
      // below.
      if (Role != CharacterRole.Immortal)
        CurrentHp -= _RawDamage + _CriticalDamage;

      // SkillIndex counts hits taken and is not reset here. From the third hit on, a positive
      // Stats2[102] applies buff 17 for 3 s unless buff 17 or 18 is already active.
      SkillIndex += 1;
      if (3 <= SkillIndex && 0.0f < Stats2[102] && IsBuff(17) == false && IsBuff(18) == false && IsDead == false)
      {
        AddBuff(null, 17, Stats2[102], 3.0f);
      }

      // IsDying makes the berserk switch fire only once. Outside rank dungeons the threshold is
      // 40%, so with BaseDamage 1000 it fires once HP drops below 400.
      if (Role == CharacterRole.Boss && IsDying == false)
      {
        if (GameContext.ClientHandler.IsRankDungeon() == true && CurrentHp < BaseDamage * GameContext.ClientHandler.RankDungeonInfo.BerserkHpRate)
        {
          IsDying = true;
          EffectManager.Instance.Show("Effect_Berserker", gameObject);
          AddBuff(null, 10, 0.5f, 3600f);

          EffectManager.Instance.Show("Effect_Focus", gameObject);
          AddBuff(null, 14, 0.5f, 3600f);
        }
        else if (GameContext.ClientHandler.IsRankDungeon() == false && CurrentHp < BaseDamage * 0.4f)
        {
          IsDying = true;
          EffectManager.Instance.Show("Effect_Berserker", gameObject);
          AddBuff(null, 10, 0.5f, 3600f);

          EffectManager.Instance.Show("Effect_Focus", gameObject);
          AddBuff(null, 14, 0.5f, 3600f);
        }

      }

      if (null != BodyAnimator)
      {
        BodyAnimator.SetInteger("Health", (0 < CurrentHp ? 1 : 0));

        // For this role, CastTimer holds the HP fraction, and ShotIndex records which of the 0.7,
        // 0.5 and 0.3 thresholds have fired. ShotIndex rises by one per call, so a hit dropping HP
        // from 0.8 to 0.2 fires only the first explosion, and later hits fire the rest.
        if (Role == CharacterRole.Higgs)
        {
          CastTimer = CurrentHp / BaseDamage;

          BodyAnimator.SetFloat("HealthRate", CastTimer);
          if ((CastTimer <= 0.7f && ShotIndex == 0) || (CastTimer <= 0.5f && ShotIndex == 1) || (CastTimer <= 0.3f && ShotIndex == 2))
          {
            ShotIndex += 1;

            EffectManager.Instance.Show("Effect_HiggsPoisonExplosion", gameObject);
            SoundManager.Instance.PlaySND("HiggsPosionExplosion", 0f);
          }
        }
      }

      // A fatal hit goes to _Kill. Otherwise, any nonzero damage plays a hurt trigger chosen by
      // _Type, using the same codes GetDamage writes to AttackKind (1 fire, 2 ice, 3 shock, 4
      // poison).
      if (CurrentHp <= 0.0f)
      {
        _Kill(_FromX);
      }
      else if (_RawDamage + _CriticalDamage != 0.0f)
      {
        switch (_Type)
        {
        case 1:
          TriggerAction("TriggerHurtFire", false);
          break;
        case 2:
          TriggerAction("TriggerHurtIce", false);
          break;
        case 4:
          TriggerAction("TriggerHurtPoison", false);
          break;
        case 3:
          TriggerAction("TriggerHurtShock", false);
          break;
        default:
          TriggerAction("TriggerHurt", false);
          break;
        }

        if (null != HpTracerInstance)
        {
          HpTracerInstance.UpdateHP(CurrentHp, BaseDamage);
        }
      }

      // Cooldown3 is set after every hit and is longer when the hit was fatal.
      if (IsDead == true)
        Cooldown3 = 0.3f;
      else
        Cooldown3 = 0.2f;

      KnockbackDirection = new Vector2(_FromX, 0.0f);
    }

    return IsDead;
  }

  /// <summary>
  /// Maps the item's Tier to a category (1 staff, 2 sword, 3 bow), then loads that weapon's sprite
  /// sheet and five skill parameter sets into AttackData, BossTalk, ExtraAttackData, ButtonCancel
  /// and ButtonYes. TryGetValue leaves a field at its default when the name is absent.
  /// </summary>
  public void SetWeapon(ItemData _Equipment)
  {
    if (_Equipment != null)
    {
      Sprite[] l_Sprites = null;
      int l_Index = GameDataTables.Instance.GetItemIndexToCategory(_Equipment.Tier);
      int l_LocalIndex = _Equipment.SocketCount;

      if (l_Index == 1) //Staff
      {
        l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Staffs");
        WeaponKind = WeaponKind2.Staff;

        GameDataTables.Instance.SkillParamsByName.TryGetValue("VisionBall", out AttackData);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("FireBall", out BossTalk);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("IceBall", out ExtraAttackData);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonBall2", out ButtonCancel);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningBolt2", out ButtonYes);

        // Tier 10013 replaces the ExtraAttackData just loaded, so this lookup has to stay after
        // the default IceBall lookup.
        if (10013 == _Equipment.Tier)
        {
          GameDataTables.Instance.SkillParamsByName.TryGetValue("SnowBall", out ExtraAttackData);
        }
      }
      else if (l_Index == 2) //Sword
      {
        l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Swords");
        WeaponKind = WeaponKind2.Sword;

        GameDataTables.Instance.SkillParamsByName.TryGetValue("Swing", out AttackData);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("FireSwing", out BossTalk);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("IceSwing", out ExtraAttackData);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonSwing", out ButtonCancel);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningSwing2", out ButtonYes);
      }
      else if (l_Index == 3) //Bow
      {
        l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Bows");
        WeaponKind = WeaponKind2.Bow;

        GameDataTables.Instance.SkillParamsByName.TryGetValue("Arrow", out AttackData);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("FireArrow", out BossTalk);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("IceArrow", out ExtraAttackData);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonArrow", out ButtonCancel);
        GameDataTables.Instance.SkillParamsByName.TryGetValue("LightningArrow", out ButtonYes);
      }

      // For a category other than 1–3, l_Sprites stays null and the icon is cleared, while
      // WeaponKind and the skill fields keep their previous values.
      if (l_Sprites == null || l_LocalIndex < 0 || l_Sprites.Length <= l_LocalIndex)
      {
        ItemIconRenderer.sprite = null;
      }
      else
      {
        ItemIconRenderer.sprite = l_Sprites[l_LocalIndex];
      }
    }
    else
    {
      // Unequipping resets only AttackData, and the other four skill fields keep whatever the last
      // weapon set.
      WeaponKind = WeaponKind2.None;
      ItemIconRenderer.sprite = null;
      GameDataTables.Instance.SkillParamsByName.TryGetValue("Swing", out AttackData);
    }
  }

  /// <summary>
  /// The WeekDay value is used as a bit index into Buffs.
  /// </summary>
  public void SetState(WeekDay _GameState, bool _Value)
  {
    Buffs.Set((int)_GameState, _Value);
  }

  private bool IsSkillDelay(bool _Forced = false)
  {
    // A running AttackTimer blocks skills even when _Forced is true.
    if (0.0f < AttackTimer)
      return true;

    // The manual-skill delay applies only in auto-play when not forced, and a zero fSkillManual
    // turns it off.
    if (_Forced == false && IsAutoPlay == true)
    {
      // Treats MoveSpeed as a timestamp. With MoveSpeed 10 and fSkillManual 0.5, skills stay
      // blocked until Time.time reaches 11.5.
      if (0.0f < GameContext.Options.fSkillManual && (Time.time - (MoveSpeed + GameContext.Options.fSkillManual)) < 1.0f)
        return true;
    }

    return false;
  }

  /// <summary>
  /// Shows the current skill's localized line in a speech bubble for 2 s, first destroying any
  /// bubble still held in CurrentProjectile so only one exists at a time.
  /// </summary>
  public void ShowSkillTalk()
  {
    if (CurrentSkill != null)
    {
      Cooldown2 = 5.0f;

      if (null != CurrentProjectile)
      {
        CurrentProjectile.Destroy();
      }

      GameObject l_DialogObject = CacheManager.Instance.Instantiate("InGameUI/Prefabs/Dialog", GameContext.LoadingImageObject);
      CurrentProjectile = l_DialogObject.GetComponent<SpeechBubble>();
      CurrentProjectile.Set(gameObject, GameContext.GetLocalizeString(CurrentSkill.Unit.TalkKey), 2.0f, true);
    }
  }

  public void StartButtonClick()
  {
    // Starting a coroutine by name needs a ButtonClick coroutine method on this MonoBehaviour, and
    // it can only be stopped by that same name.
    StartCoroutine("ButtonClick");
  }

  /// <summary>
  /// With no boots, both renderers get the default costume sprites 5 and 4. Otherwise SocketCount
  /// indexes the main and off sheets, and an out-of-range index becomes 0.
  /// </summary>
  public void SetBoots(ItemData _Equipment)
  {
    int l_LocalIndex = 0;
    if (_Equipment == null)
    {
      BootRenderer.enabled = true;
      BootRenderer.sprite = CostumeSprites[5];
      HelmRenderer.enabled = true;
      HelmRenderer.sprite = CostumeSprites[4];
    }
    else
    {
      l_LocalIndex = _Equipment.SocketCount;

      Sprite[] l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Boots_main");
      if (l_LocalIndex < 0 || l_Sprites.Length <= l_LocalIndex)
      {
        l_LocalIndex = 0;
      }

      BootRenderer.enabled = true;
      BootRenderer.sprite = l_Sprites[l_LocalIndex];

      l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Boots_off");
      // Once l_LocalIndex has been reset to 0 for the first sheet, it stays 0 here as well.
      if (l_LocalIndex < 0 || l_Sprites.Length <= l_LocalIndex)
      {
        l_LocalIndex = 0;
      }

      HelmRenderer.enabled = true;
      HelmRenderer.sprite = l_Sprites[l_LocalIndex];
    }
  }

  public float Percent
  {
    get
    {
      return AttackTimer / MaxHp;
    }
  }

  /// <summary>
  /// While the Monday state bit is set, the reported scale is 72 times the transform scale.
  /// </summary>
  public Vector3 GetModelScale()
  {
    if (IsState(WeekDay.Monday))
    {
      return transform.localScale * 72.0f;
    }

    return transform.localScale;
  }

  /// <summary>
  /// Packs the four values into a Send_Msg_C_Hack message and sends it on the login connection.
  /// </summary>
  public void SendHack(int _Type, int _Value, float _Param1, float _Param2)
  {
    Send_Msg_C_Hack l_Msg = new Send_Msg_C_Hack();

    l_Msg.type = _Type;
    l_Msg.value = _Value;
    l_Msg.param1 = _Param1;
    l_Msg.param2 = _Param2;

    GameContext.LoginNetwork.Send(l_Msg);
  }


  /// <summary>
  /// Unity ignores collision per collider pair, so every collider on this object is paired with
  /// every collider on the other. Passing this object itself returns early.
  /// </summary>
  public void SetIgnoreCollision(GameObject _GameObject)
  {
    if (this.gameObject == _GameObject)
      return;

    Collider2D[] l_Collider = this.GetComponents<Collider2D>();
    Collider2D[] l_Other = _GameObject.GetComponents<Collider2D>();

    for (int l_Loop = 0; l_Loop < l_Collider.Length; l_Loop += 1)
    {
      for (int l_LoopTwo = 0; l_LoopTwo < l_Other.Length; l_LoopTwo += 1)
      {
        Physics2D.IgnoreCollision(l_Collider[l_Loop], l_Other[l_LoopTwo]);
      }
    }
  }

  /// <summary>
  /// Runs every frame to drain queued damage and heal numbers and to update the orb.
  /// </summary>
  void Update()
  {
    UpdateDisplayDamage();
    UpdateDisplayHeal();
    UpdateOrb();
  }

  /// <summary>
  /// The cape and head sprites are reset to costume defaults 6 and 7 on every call, whether or not
  /// a helm is given. Only the back renderer reflects the helm.
  /// </summary>
  public void SetHelm(ItemData _Equipment)
  {
    int l_LocalIndex = 0;
    CapeRenderer.sprite = CostumeSprites[6];
    HeadRenderer.sprite = CostumeSprites[7];
    if (_Equipment == null)
    {
      BackRenderer.enabled = true;
      BackRenderer.sprite = CostumeSprites[8];
    }
    else
    {
      l_LocalIndex = _Equipment.SocketCount;
      Sprite[] l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Helms");
      if (l_LocalIndex < 0 || l_Sprites.Length <= l_LocalIndex)
      {
        l_LocalIndex = 0;
      }

      BackRenderer.enabled = true;
      BackRenderer.sprite = l_Sprites[l_LocalIndex];
    }
  }

  /// <summary>
  /// Negative values are treated as reductions and positive ones are returned unchanged, so -0.2
  /// gives 0.8 and 0.3 gives 0.3. Mathf.Sign(0) is 1, so zero returns 0.
  /// </summary>
  private float GetMultiplier(float _Value)
  {
    if (Mathf.Sign(_Value) < 0.0f)
      return 1.0f + _Value;

    return _Value;
  }

  /// <summary>
  /// Starts a 0.5 s push toward _Target unless one is already running. The unit direction is stored
  /// in DashDirection, which Pull also writes.
  /// </summary>
  public void PushTo(Vector3 _Target, float _Speed = 1.5f)
  {
    if (IsDashing2)
      return;

    IsDashing2 = true;
    DashOrigin = transform.localPosition;

    Offset = _Target - transform.localPosition;
    Offset.Normalize();

    DashDirection.x = Offset.x;
    DashDirection.y = Offset.y;

    DashDistance = _Speed;
    DashTimer = 0.5f;
  }

  /// <summary>
  /// Each of the three checks is independent, so a collider matching several triggers sets several
  /// animator flags in one call. Without BodyAnimator nothing changes.
  /// </summary>
  private void _SetCommandAnimation_(Collider2D _Collider)
  {
    if (null == BodyAnimator)
    {
      return;
    }

    if (AllowSwap && IsTrigger(_Collider.gameObject, "{"))
    {
      Body.isKinematic = true;
      IsClimbing = true;
      BodyAnimator.SetBool("EVENT_NotifyUpdateLanguage", IsClimbing);
    }

    if (AllowBlock && IsTrigger(_Collider.gameObject, "attr_type_defense"))
    {
      IsSlowed = false;
      BodyAnimator.SetBool("IceBallExplosion", IsSlowed);
    }

    if (AllowSpecial && IsTrigger(_Collider.gameObject, "OnEventsLoaded:  "))
    {
      IsSmoothing = true;
      BodyAnimator.SetBool("attr_type_dotcritdamage", IsSmoothing);
    }
  }

  /// <summary>
  /// Bosses always drop type 10 first. Then each of DropCount rolls passes when a 0–100 roll is
  /// within (DropChance + inventory bonus + buff bonus) × 100; with 0.2 + 0.05 + 0 the chance is
  /// 25, so a roll of 30 is skipped.
  /// </summary>
  public void DropItem()
  {
    float l_MonsterRandom = 0.0f;
    float l_MonsterPercent = 0.0f;

    if (null == Data)
    {
      return;
    }

    if (Role == CharacterRole.Boss)
    {
      CreateDropItem(10, -1);
    }

    for (int l_Loop = 0; l_Loop < Data.DropCount; ++l_Loop)
    {
      l_MonsterRandom = Random.Range(0.0f, 100.0f);
      l_MonsterPercent = (Data.DropChance + ItemInventory.Instance.Stats[16] + BuffManager.DropRate.StatBonuses[16]) * 100.0f;

      if (l_MonsterPercent < l_MonsterRandom)
      {
        continue;
      }

      // In boss mode, a passing roll on a non-boss always drops type 0 and skips the weighted
      // table.
      if (true == GameContext.ClientHandler.IsBossMode() && Role != CharacterRole.Boss)
      {
        CreateDropItem(0, -1);
        continue;
      }

      // A positive FirstWeightScale changes the roll range by the scaled weight of entry 0.
      // Otherwise the full TotalWeight is used.
      if (0.0f < BuffManager.DropRate.FirstWeightScale)
      {
        l_MonsterRandom = Random.Range(0.0f, Data.DropTable.TotalWeight - (Data.DropTable.Weights[0] * BuffManager.DropRate.FirstWeightScale));
      }
      else
      {
        l_MonsterRandom = Random.Range(0.0f, Data.DropTable.TotalWeight);
      }

      // Walks the 18 weights, subtracting each one the roll exceeds, and drops the first entry the
      // roll fits into. With entry 0 scaled to 50 and entry 1 at 30, a roll of 65 becomes 15 and
      // picks entry 1. If no entry fits, nothing drops.
      for (int l_LoopTwo = 0; l_LoopTwo < 18; ++l_LoopTwo)
      {
        if (l_LoopTwo == 0)
        {
          if (Data.DropTable.Weights[l_LoopTwo] * BuffManager.DropRate.FirstWeightScale < l_MonsterRandom)
          {
            l_MonsterRandom -= Data.DropTable.Weights[l_LoopTwo] * BuffManager.DropRate.FirstWeightScale;
            continue;
          }
        }
        else if (Data.DropTable.Weights[l_LoopTwo] < l_MonsterRandom)
        {
          l_MonsterRandom -= Data.DropTable.Weights[l_LoopTwo];
          continue;
        }

        CreateDropItem(l_LoopTwo, -1);
        break;
      }
    }
  }

  public bool IsPlayer
  {
    get
    {
      return Role == CharacterRole.Player;
    }
  }

  private void CreateSplash(Vector2 _Position)
  {
    if (DustEffect != null)
    {
      // Each splash is a new instance, and it is destroyed by a coroutine after the particle
      // duration.
      ParticleSystem l_Splash = GameObject.Instantiate<ParticleSystem>(DustEffect) as ParticleSystem;
      l_Splash.transform.position = _Position;
      l_Splash.Play();
      StartCoroutine(DestroyAfter(l_Splash.duration));
    }
  }

  /// <summary>
  /// Being hit resets RecoverTimer for a locally owned character even when damage numbers are off.
  /// Direct numbers appear at once; the others are queued in DamageNumbers, with Scale holding the
  /// damage, Count the type and IsActive the critical flag, for UpdateDisplayDamage to show.
  /// </summary>
  private void ShowDamageDisplay(float _Damage, int _Type, bool _Critical, bool _Direct = false)
  {
    if (IsOwnedByLocalPlayer)
    {
      RecoverTimer = 0.0f;
    }

    if (false == IsShowDamageDisplay())
    {
      return;
    }

    if (false == IsDead)
    {
      if (true == _Direct)
      {
        FloatingTextManager.Instance.ShowDamage(_Damage, _Type, _Critical, transform.localPosition);
      }
      else
      {
        TimerState l_Damage = new TimerState();
        l_Damage.Scale = _Damage;
        l_Damage.Count = _Type;
        l_Damage.IsActive = _Critical;
        DamageNumbers.Add(l_Damage);
      }
    }
  }

  /// <summary>
  /// Like SetWeapon's sprite step, but it takes the category and item index directly, converting
  /// the item index through the data table. Any other category clears the icon.
  /// </summary>
  public void SetWeaponApperance(int _Index, int _LocalIndex)
  {
    int l_LocalIndex = GameDataTables.Instance.GetItemIndexToLocalIndex(_LocalIndex);
    Sprite[] l_Sprites = null;
    switch (_Index)
    {
    case 1:
      l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Staffs");
      break;
    case 2:
      l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Swords");
      break;
    case 3:
      l_Sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Bows");
      break;
    }

    if (l_Sprites != null && 0 <= l_LocalIndex && l_LocalIndex < l_Sprites.Length)
    {
      ItemIconRenderer.sprite = l_Sprites[l_LocalIndex];
    }
    else
    {
      ItemIconRenderer.sprite = null;
    }
  }

  public bool IsInputBlocked
  {
    get
    {
      return GameContext.ClientHandler.isStageCleared || !IsNetReady || !IsPlayer;
    }
  }

  /// <summary>
  /// Starts a 1 s pull toward the target's current position, unless a pull is already running. It
  /// shares Offset and DashDirection with PushTo.
  /// </summary>
  public void Pull(PlayerCharacter _Target)
  {
    if (IsRetreating)
    {
      return;
    }

    IsRetreating = true;

    RestPosition = _Target.transform.localPosition;

    Offset = RestPosition - transform.localPosition;
    Offset.Normalize();

    DashDirection.x = Offset.x;
    DashDirection.y = Offset.y;

    RetreatTimer = 1.0f;
  }

  /// <summary>
  /// Fills _Info from this character's stats. The element is chosen with the same 22, 23, 24, 25
  /// priority as the skeleton scaling, and it becomes the _Type code that _ApplyDamage uses for
  /// hurt animations.
  /// </summary>
  public void GetDamage(SkillProjectile _Info, bool _Left)
  {
    float l_Percent = 0.0f;

    if (0.0f < Stats2[22])
    {
      _Info.AttackKind = 1;
    }
    else if (0.0f < Stats2[23])
    {
      _Info.AttackKind = 2;
    }
    else if (0.0f < Stats2[24])
    {
      _Info.AttackKind = 4;
    }
    else if (0.0f < Stats2[25])
    {
      _Info.AttackKind = 3;
    }
    else
    {
      _Info.AttackKind = 0;
    }

    // With Stats2[1] = 100, DamageBonus 0.2, HeavyBonus 0.3 and Stats2[69] 0.1, the _Left path
    // gives 120 and the other path gives 160.
    if (_Left == true)
    {
      _Info.BaseDamage = Stats2[1] * (1.0f + Behavior.DamageBonus);
    }
    else
    {
      _Info.BaseDamage = Stats2[1] * (1.0f + Behavior.DamageBonus + Behavior.HeavyBonus + Stats2[69]);
    }

    _Info.BonusDamage = Stats2[32];
    _Info.Range = Stats2[31];
    _Info.ElapsedTime = Stats2[5] + Behavior.TimeBonus;

    _Info.CritChance = GetCritChance(_Left);
    // Event mode overrides the BonusDamage assigned above, so this must run after it.
    if (GameContext.ClientHandler.IsEventMode() == true)
    {
      _Info.BonusDamage = 1.0f;
    }

    if (_Left == true)
    {
      if (0.0f < Stats2[109])
      {
        _Info.critBonus = Stats2[67] + (Stats2[4] + Behavior.CritDamageBonus) * Stats2[109];
      }
      else
      {
        _Info.critBonus = Stats2[67];
      }
    }
    else
    {
      _Info.critBonus = Stats2[4] + Behavior.CritDamageBonus;
    }

    // Stats2[2] is the maximum random reduction as a fraction. With 0.1, a base of 100 lands
    // between 90 and 100 before the chance to double.
    _Info.BaseDamage -= Random.Range(0.0f, _Info.BaseDamage * Stats2[2]);

    l_Percent = Random.Range(0.0f, 1.0f);
    if (l_Percent < Stats2[130])
    {
      _Info.BaseDamage *= 2.0f;
    }

    // A DamageScale of zero or below leaves damage unscaled rather than zeroing it.
    if (0.0f < Behavior.DamageScale)
    {
      _Info.BaseDamage *= Behavior.DamageScale;
    }
  }

  /// <summary>
  /// Runs the three selection updates in this order: camera, grid radius, then colour.
  /// </summary>
  private void _CheckSelectedPlayer_()
  {
    _SetCameraTarget_();
    _ChangeGridRadius_();
    _ChangePlayerColor_();
  }

  public void RefreshBehavior()
  {
    Behavior.Refresh();
  }

  private float Percent_prop
  {
    get
    {
      return DamageStats.Value;
    }
  }

  public partial class PresetData
  {
    public long IsRepeatable;
    public long IsActive;
    public string Label = "Unknown HERO";
    public int IsElite;
    public int IsStackable;
    public int Group;
    public float Health;
    public int HasArmor;
    public int IsTradable;
    public int IsBound;
    public int Enabled;
    public int Damage;
    public List<int> Items = new List<int>();
    public bool IsLocked;
    public MessageDef.Send_Msg_C_Raid_UpdatePlayerInfo PlayerInfoMessage = new MessageDef.Send_Msg_C_Raid_UpdatePlayerInfo();
    public MessageDef.Send_Msg_C_Raid_UpdateHostPlayerInfo HostPlayerInfoMessage = new MessageDef.Send_Msg_C_Raid_UpdateHostPlayerInfo();
    public MessageDef.Send_Msg_C_Raid_UpdateObjectInfo ObjectInfoMessage = new MessageDef.Send_Msg_C_Raid_UpdateObjectInfo();
    public MessageDef.Send_Msg_C_Raid_FireAction FireActionMessage = new MessageDef.Send_Msg_C_Raid_FireAction();
    public Vector3 Position = Vector3.zero;
    public Vector3 TargetPosition = Vector3.zero;
    public int IsDefault;

    /// <summary>
    /// Restores the defaults. Items is cleared in place, so ItemIds still returns the same list.
    /// The four message objects and netOffset are not touched.
    /// </summary>
    public void Reset()
    {
      IsRepeatable = 0L;
      IsActive = 0L;
      Label = "Unknown HERO";
      IsElite = 0;
      IsStackable = 0;
      Group = 0;
      Health = 0.0f;
      HasArmor = 0;
      IsTradable = 0;
      IsBound = 0;
      Enabled = 0;
      Damage = 0;
      Items.Clear();
      IsLocked = false;
      Position = Vector3.zero;
      TargetPosition = Vector3.zero;
      IsDefault = 0;
    }

    // The names other pieces use for the fields above.
    public long NetId { get { return IsActive; } set { IsActive = value; } }
    public string Nickname { get { return Label; } set { Label = value; } }
    public int TableId { get { return IsElite; } set { IsElite = value; } }
    /// <summary>
    /// Rank reads the same IsElite field as TableId and cannot be set.
    /// </summary>
    public int Rank { get { return IsElite; } }
    public int Level { get { return Group; } set { Group = value; } }
    public List<int> ItemIds { get { return Items; } }
    public Vector3 netPosition { get { return Position; } set { Position = value; } }
    /// <summary>
    /// A plain field with no backing alias, and Reset leaves it as it is.
    /// </summary>
    public Vector3 netOffset;
    /// <summary>
    /// These four methods all just call Reset.
    /// </summary>
    public void Prepare() { Reset(); }
    public void Initialize() { Reset(); }
    public void Init() { Reset(); }
    public void Clear() { Reset(); }
  }
}
