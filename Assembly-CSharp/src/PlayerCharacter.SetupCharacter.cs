/*
 * Sets up and runs a character that can be the local player, a remote player, a boss, a companion,
 * a pet guardian, a puppet or a plain monster. The Init methods store Data, Role and LinkedUnit
 * and then call Reset. The Role and mode flags then pick which branch of SetupCharacter fills
 * Stats2, looks up skill parameters and sets sprite sorting order. _FixedUpdate does the per-step
 * upkeep: ground and climb probes, end of hit flash, regeneration, dash and retreat movement,
 * scaling, gravity for disabled units, timer countdowns, behaviour and skill actions, lifetime
 * checks and raid sync. Many timers it counts down (HealTimer, ResetTimer, Cooldown1 to Cooldown3,
 * LifeTimer, DashTimer) are seeded at the end of SetupCharacter.
 */
using UnityEngine;

public partial class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Shortens skill recovery timers, never below 1 and never touching a timer already at or below
    /// 1. With skillId 0, every non-null slot is reduced by amount. Otherwise only the first slot
    /// whose Unit.SkillId matches is reduced, by a fixed 0.5 whatever amount is. Example with
    /// skillId 0 and amount 2.5: a timer of 3.2 drops to 0.7 and is clamped to 1, and a timer of
    /// 0.9 is left as it is.
    /// </summary>
    private void _DecreaseSkillCoolTime(float amount, int skillId)
    {
        for (int i = 0; i < this.SkillArray.Length; i++)
        {
            if (this.SkillArray[i] != null)
            {
                // A skillId of 0 means every slot, so this case must be checked before the per-id
                // comparison.
                if (skillId == 0)
                {
                    if (1f < this.SkillArray[i].RecoveryTimer)
                    {
                        this.SkillArray[i].RecoveryTimer -= amount;
                        if (this.SkillArray[i].RecoveryTimer < 1f)
                        {
                            this.SkillArray[i].RecoveryTimer = 1f;
                        }
                    }
                }
                else if (this.SkillArray[i].Unit.SkillId == skillId)
                {
                    if (1f < this.SkillArray[i].RecoveryTimer)
                    {
                        // The matched-skill case uses a fixed 0.5 step rather than the amount
                        // argument.
                        this.SkillArray[i].RecoveryTimer -= 0.5f;
                        if (this.SkillArray[i].RecoveryTimer < 1f)
                        {
                            this.SkillArray[i].RecoveryTimer = 1f;
                        }
                    }
                    // The search stops at the first matching slot, even when its timer was already
                    // at or below 1 and nothing changed.
                    break;
                }
            }
        }
    }
    /// <summary>
    /// True only when Role is BossPet.
    /// </summary>
    public bool IsBossPet
    {
        get { return this.Role == CharacterRole.BossPet; }
    }
    /// <summary>
    /// Stats are cleared, then Data, Boss role and the enabled flag are set before stage.InitBoss
    /// and BuildCharacter run, so both receive a unit that already carries the new data and role.
    /// Reset comes after the build. The spawn event, sound, random talk and the short buff (id 7,
    /// 0.5 argument) follow last.
    /// </summary>
    public void InitBoss(StageHooks stage, MonsterData data)
    {
        this.Stats.Reset();
        this.Data = data;
        this.Role = CharacterRole.Boss;
        this.IsDisabled = false;
        stage.InitBoss(this, data);
        this.BuildCharacter();
        this.Reset();
        EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySpawnBoss", this);
        SoundManager.Instance.PlaySND("BossSpawn", 0f);
        this.ShowRandomTalk(true);
        this.AddBuff(null, 7, 0f, 0.5f, null);
    }
    /// <summary>
    /// Per-physics-step update, run in a fixed order. Later steps depend on earlier ones: the
    /// ground and touch flags come first, behaviour runs before the skill actions, and the raid
    /// network update runs last, after all local state for this step has changed.
    /// </summary>
    private void _FixedUpdate()
    {
        // The ground check is refreshed first so the climb probes below and any later logic see
        // this step's value.
        this.IsGrounded = this.CheckGround();
        bool leftTouching = false;
        bool ceilingTouching = false;
        // The climb probes run only when guarding is allowed, the unit is airborne and it is not
        // moving upward. In every other case both flags stay false, which clears IsTouchingGround
        // and IsLanding.
        if (this.AllowGuard && !this.IsGrounded)
        {
            if (this.Body.velocity.y <= 0f)
            {
                leftTouching = Physics2D.OverlapCircle(this.LeftFoot.position, this.FootRadius, this.ClimbLayer) != null;
                ceilingTouching = Physics2D.OverlapCircle(this.CeilingCheck.position, this.FootRadius, this.ClimbLayer) != null;
            }
        }
        this.IsTouchingGround = leftTouching || ceilingTouching;
        // Landing needs the left-foot probe. A contact seen only by the ceiling probe sets
        // IsTouchingGround but not IsLanding.
        this.IsLanding = this.IsTouchingGround && leftTouching;
        // A hit flash lasts 0.2 seconds after HitFlashStart. On expiry MoveSpeed2 is restored from
        // HitFlashOrder, which SetupCharacter sets to BaseMoveSpeed, and the hit effect is
        // stopped.
        if (this.IsHitFlashing && 0.2f < Time.time - this.HitFlashStart)
        {
            this.IsHitFlashing = false;
            this.MoveSpeed2 = this.HitFlashOrder;
            this.HitEffect.Stop();
        }
        if (this.IsOwnedByLocalPlayer || this.IsSpecialRole || this.IsCompanionState)
        {
            // Regeneration runs only for a living unit with a positive Stats2[40] whose CurrentHp
            // is below BaseDamage. SetupCharacter fills CurrentHp from BaseDamage, so BaseDamage
            // acts as the HP cap here.
            if (!this.IsDead && 0f < this.Stats2[40] && this.CurrentHp < this.BaseDamage)
            {
                this.HealTimer -= Time.deltaTime;
                if (this.HealTimer <= 0f)
                {
                    // Any overshoot is carried into the next interval, so heals average one per
                    // second. A timer of -0.1 becomes 0.9. With Stats2[40] = 10 and Stats2[100] =
                    // 0.5, each tick heals 10 × 1.5 = 15.
                    this.HealTimer = 1f + this.HealTimer;
                    if (0f < this.Stats2[100])
                    {
                        this.AddHP(this.Stats2[40] * (1f + this.Stats2[100]));
                    }
                    else
                    {
                        this.AddHP(this.Stats2[40]);
                    }
                }
            }
        }
        // A dash moves the body 0.5 units per physics step along DashDirection. It ends when the
        // squared offset of the local position from DashOrigin reaches DashDistance, which is
        // therefore a squared distance, or when DashTimer runs out.
        if (this.IsDashing2)
        {
            this.DashTimer -= Time.deltaTime;
            this.LastPosition = this.Body.position;
            this.Body.MovePosition(this.LastPosition + this.DashDirection * 0.5f);
            this.Offset = base.transform.localPosition - this.DashOrigin;
            if (this.DashDistance <= this.Offset.sqrMagnitude || this.DashTimer <= 0f)
            {
                this.IsDashing2 = false;
            }
        }
        else if (this.IsRetreating)
        {
            this.RetreatTimer -= Time.deltaTime;
            this.Offset = base.transform.localPosition - this.RestPosition;
            // 2.25 is 1.5 squared, so the retreat ends once the unit is within 1.5 units of
            // RestPosition. RetreatTimer counts down here but does not end the retreat. Retreat
            // movement reuses DashDirection.
            if (this.Offset.sqrMagnitude <= 2.25f)
            {
                this.IsRetreating = false;
            }
            else
            {
                this.LastPosition = this.Body.position;
                this.Body.MovePosition(this.LastPosition + this.DashDirection * 0.5f);
            }
        }
        if (this.IsScaling)
        {
            // Every axis grows or shrinks at twice ScaleRate per second. Scaling ends once the x
            // scale reaches or passes BaseScale in the direction of ScaleRate, and then snaps to a
            // uniform BaseScale.
            base.transform.localScale += Vector3.one * this.ScaleRate * Time.deltaTime * 2f;
            if ((this.ScaleRate < 0f && base.transform.localScale.x <= this.BaseScale) || (0f < this.ScaleRate && this.BaseScale <= base.transform.localScale.x))
            {
                this.IsScaling = false;
                base.transform.localScale = Vector3.one * this.BaseScale;
            }
        }
        // A disabled, living unit floats toward GroundHeight. In the three behaviour-lock states
        // gravity is forced to 3. Otherwise, with GroundHeight 2: at y 2.5 gravity is 1 and the
        // unit falls; at y 2.2 it is held with gravity 0 and zero velocity; at y 1.8 gravity -1
        // lifts it.
        if (this.IsDisabled && !this.IsDead)
        {
            if (this.IsState(WeekDay.BreakPipe) || this.IsState(WeekDay.RideMonster) || this.IsState(WeekDay.Darken))
            {
                this.Body.gravityScale = 3f;
            }
            else if (this.GroundHeight <= base.transform.localPosition.y)
            {
                if (this.GroundHeight + 0.3f < base.transform.localPosition.y)
                {
                    this.Body.gravityScale = 1f;
                }
                else
                {
                    this.Body.gravityScale = 0f;
                    this.Body.velocity = Vector2.zero;
                }
            }
            else
            {
                this.Body.gravityScale = -1f;
            }
        }
        // Each of the three general cooldowns counts down only while positive and is clamped at 0
        // when it runs out.
        if (0f < this.Cooldown1)
        {
            this.Cooldown1 -= Time.deltaTime;
            if (this.Cooldown1 <= 0f)
            {
                this.Cooldown1 = 0f;
            }
        }
        if (0f < this.Cooldown2)
        {
            this.Cooldown2 -= Time.deltaTime;
            if (this.Cooldown2 <= 0f)
            {
                this.Cooldown2 = 0f;
            }
        }
        if (0f < this.Cooldown3)
        {
            this.Cooldown3 -= Time.deltaTime;
            if (this.Cooldown3 < 0f)
            {
                this.Cooldown3 = 0f;
            }
        }
        // Behaviour runs before the skill actions, so a skill started by the behaviour is ticked
        // in the same step.
        this.Behavior.Run();
        // The local player, companions and raid units ready on the network drive the fixed
        // SkillArray slots, skipping empty ones. All other units drive the Skills list. In both
        // loops each skill's action runs first, then RecoveryTimer and Cooldown count down and
        // clamp at 0. The SkillArray timers are the same ones _DecreaseSkillCoolTime shortens.
        if (this.IsOwnedByLocalPlayer || this.IsCompanionState || (GameContext.ClientHandler.IsRaidMode() && this.IsRaidReady && this.IsNetReady))
        {
            for (int i = 0; i < this.SkillArray.Length; i++)
            {
                if (this.SkillArray[i] == null)
                {
                    continue;
                }
                this.SkillArray[i].Action.Run();
                if (0f < this.SkillArray[i].RecoveryTimer)
                {
                    this.SkillArray[i].RecoveryTimer -= Time.deltaTime;
                    if (this.SkillArray[i].RecoveryTimer < 0f)
                    {
                        this.SkillArray[i].RecoveryTimer = 0f;
                    }
                }
                if (0f < this.SkillArray[i].Cooldown)
                {
                    this.SkillArray[i].Cooldown -= Time.deltaTime;
                    if (this.SkillArray[i].Cooldown < 0f)
                    {
                        this.SkillArray[i].Cooldown = 0f;
                    }
                }
            }
        }
        else
        {
            // Non-raid remote players and monsters tick their Skills list instead of the fixed
            // slots.
            for (int i = 0; i < this.Skills.Count; i++)
            {
                this.Skills[i].Action.Run();
                if (0f < this.Skills[i].RecoveryTimer)
                {
                    this.Skills[i].RecoveryTimer -= Time.deltaTime;
                    if (this.Skills[i].RecoveryTimer < 0f)
                    {
                        this.Skills[i].RecoveryTimer = 0f;
                    }
                }
                if (0f < this.Skills[i].Cooldown)
                {
                    this.Skills[i].Cooldown -= Time.deltaTime;
                    if (this.Skills[i].Cooldown < 0f)
                    {
                        this.Skills[i].Cooldown = 0f;
                    }
                }
            }
        }
        // The attack timer counts down and clamps at 0, like the cooldowns above.
        if (0f < this.AttackTimer)
        {
            this.AttackTimer -= Time.deltaTime;
            if (this.AttackTimer < 0f)
            {
                this.AttackTimer = 0f;
            }
        }
        // Special-role and companion units are killed at once when their LifeTimer drops below 0
        // or when their linked unit has died.
        if (this.IsSpecialRole || this.IsCompanionState)
        {
            if (!this.IsDead)
            {
                this.LifeTimer -= Time.deltaTime;
                if (this.LifeTimer < 0f)
                {
                    this.ImmediatelyKill();
                }
                if (null != this.LinkedUnit && this.LinkedUnit.IsDead)
                {
                    this.ImmediatelyKill();
                }
            }
        }
        // SkillIndex is reset to 0 about once a second. The new timer is 1 minus the non-positive
        // remainder, so -0.1 gives 1.1.
        this.ResetTimer -= Time.deltaTime;
        if (this.ResetTimer <= 0f)
        {
            this.ResetTimer = 1f - this.ResetTimer;
            this.SkillIndex = 0;
        }
        // In raid mode the network update runs after all local state for this step has been
        // changed.
        if (GameContext.ClientHandler.IsRaidMode())
        {
            this.NetUpdate();
        }
    }
    /// <summary>
    /// These are the same three states that force gravity 3 on disabled units in _FixedUpdate.
    /// </summary>
    public bool IsBehaviorLock()
    {
        return this.IsState(WeekDay.Darken) || this.IsState(WeekDay.BreakPipe) || this.IsState(WeekDay.RideMonster);
    }
    /// <summary>
    /// Only resets the unit, keeping the Data and Role it already has.
    /// </summary>
    public void InitDefenseObject()
    {
        this.Reset();
    }
    /// <summary>
    /// Labels the HP tracer with the stats label and elite flag when a tracer exists.
    /// SetupCharacter clears HpTracerInstance, so this does nothing after setup until the field is
    /// assigned again.
    /// </summary>
    public void ShowEquip()
    {
        if (this.HpTracerInstance != null)
        {
            this.HpTracerInstance.SetName(base.gameObject, this.Stats.Label, this.Stats.IsElite, new Vector2(286f, 909f));
        }
    }
    /// <summary>
    /// With no glove, both renderers show the default costume sprites at indices 2 and 10.
    /// Otherwise SocketCount picks the same index in the main-hand and off-hand sprite sheets, and
    /// an out-of-range value falls back to 0. Example: SocketCount 5 with four main sprites gives
    /// index 0 for both hands.
    /// </summary>
    public void SetGlove(ItemData gloveData)
    {
        int num = 0;
        if (gloveData == null)
        {
            this.BeltRenderer.enabled = true;
            this.BeltRenderer.sprite = this.CostumeSprites[2];
            this.GloveRenderer.enabled = true;
            this.GloveRenderer.sprite = this.CostumeSprites[10];
            return;
        }
        num = gloveData.SocketCount;

        var sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Gloves_main");
        if (num < 0 || sprites.Length <= num)
        {
            num = 0;
        }
        this.BeltRenderer.enabled = true;
        this.BeltRenderer.sprite = sprites[num];

        sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Gloves_off");
        // The index is checked again because the second sheet may be shorter. Once the first check
        // has reset it to 0, the second hand also uses 0.
        if (num < 0 || sprites.Length <= num)
        {
            num = 0;
        }
        this.GloveRenderer.enabled = true;
        this.GloveRenderer.sprite = sprites[num];
    }
    /// <summary>
    /// Links the pet to its owner and stores its data and role. It scales x and y by data.Wander
    /// with a fixed z value, resets the unit and then swaps the running coroutine by name.
    /// </summary>
    public void InitPetMonster(PlayerCharacter owner, MonsterData data, Vector3 spawnPosition)
    {
        this.LinkedUnit = owner;
        this.Data = data;
        this.Role = CharacterRole.PetMonster;
        base.transform.localScale = new Vector3(data.Wander, data.Wander, 167f);
        this.Reset();
        base.StopCoroutine(" LongScore: ");
        base.StartCoroutine("Showing Achievements UI");
    }
    /// <summary>
    /// Prepares a puppet owned by another unit. Scale adds 0.3 to Wander in boss and legend modes.
    /// In other modes it adds playBossOrLegend × 0.012, capped at 0.8: 50 gives 0.6, and 100 gives
    /// 1.2, which is capped to 0.8.
    /// </summary>
    public void InitPuppet(PlayerCharacter puppetOwner, MonsterData puppetData, Vector3 spawnPosition, int playBossOrLegend = 0)
    {
        this.Stats.Reset();
        this.LinkedUnit = puppetOwner;
        this.Data = puppetData;
        this.IsDisabled = false;
        // The previous role is read before it is overwritten, so only a unit that was a
        // PetGuardian has PuppetIndex set to -1.
        if (this.Role == CharacterRole.PetGuardian)
        {
            this.PuppetIndex = -1;
        }
        this.Role = CharacterRole.Puppet;
        if (GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsLegendMode())
        {
            base.transform.localScale = Vector3.one * (puppetData.Wander + 0.3f);
        }
        else
        {
            float num = (float)playBossOrLegend * 0.012f;
            if (0.8f < num)
            {
                num = 0.8f;
            }
            base.transform.localScale = Vector3.one * (puppetData.Wander + num);
        }
        // Reset runs after the scale and data are set and before the sprite is chosen from
        // playBossOrLegend.
        this.Reset();
        this.SetMonsterSprite(playBossOrLegend);
        this.AddBuff(null, 7, 0f, 0.5f, null);
    }
    /// <summary>
    /// Sets sorting orders relative to the base order a. Optional effect objects go behind, at a-1,
    /// a-7 and a-85. Named child sprite renderers get fixed offsets from a, and renderers with any
    /// other name keep their current order.
    /// </summary>
    private void ApplySortingOrder(int a)
    {
        if (this.BackLayer != null)
        {
            this.BackLayer.GetComponent<Renderer>().sortingOrder = a - 1;
        }
        if (this.AuraEffect2 != null)
        {
            this.AuraEffect2.GetComponent<Renderer>().sortingOrder = a - 1;
        }
        if (this.DeepestObject != null)
        {
            this.DeepestObject.GetComponent<Renderer>().sortingOrder = a - 7;
        }
        if (this.BurnEffect != null)
        {
            this.BurnEffect.GetComponent<Renderer>().sortingOrder = a - 85;
        }
        // The true argument includes inactive children, so hidden parts get the right order before
        // they are shown.
        SpriteRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            // Names are matched with string.CompareTo equal to 0, and the first matching name
            // wins.
            if (componentsInChildren[i].name.CompareTo(" (") == 0)
            {
                componentsInChildren[i].sortingOrder = a;
            }
            else if (componentsInChildren[i].name.CompareTo("\"") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 1;
            }
            else if (componentsInChildren[i].name.CompareTo("capOffset") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 5;
            }
            else if (componentsInChildren[i].name.CompareTo("SkillShot") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 8;
            }
            else if (componentsInChildren[i].name.CompareTo("#TITLE_GETTRANSFERACCOUNT") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 2;
            }
            else if (componentsInChildren[i].name.CompareTo("Game") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 0;
            }
            else if (componentsInChildren[i].name.CompareTo("EVENT_GetRank") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 0;
            }
            else if (componentsInChildren[i].name.CompareTo("TriggerSkillImmediatelyCast") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 5;
            }
            else if (componentsInChildren[i].name.CompareTo("_ClipRange4") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 6;
            }
            else if (componentsInChildren[i].name.CompareTo("uh_ticket_speedup") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 6;
            }
            else if (componentsInChildren[i].name.CompareTo("(Y)") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 71;
            }
            else if (componentsInChildren[i].name.CompareTo("EventDelegate") == 0)
            {
                componentsInChildren[i].sortingOrder = a - 30;
            }
            else if (componentsInChildren[i].name.CompareTo("LoadingPanel") == 0)
            {
                componentsInChildren[i].sortingOrder = a + 6;
            }
            else if (componentsInChildren[i].name.CompareTo(",\"attr\":[") == 0)
            {
                componentsInChildren[i].sortingOrder = a;
            }
        }
    }
    /// <summary>
    /// Role-dependent setup followed by a common reset of timers and flags. Only the first matching
    /// role branch runs, and Player, Boss, companion state, PetGuardian and Puppet are tested in
    /// that order before the general monster branch.
    /// </summary>
    private void SetupCharacter()
    {
        // A playing charge effect is stopped but its object is kept active.
        if (this.ChargeEffect != null && this.ChargeEffect.isPlaying)
        {
            this.ChargeEffect.Stop();
            this.ChargeEffect.gameObject.SetActive(true);
        }
        this.IsGrounded = this.CheckGround();
        // Stats are reset before the role branch. The local player resets them again right before
        // the inventory recomputes stats, skills and equipment.
        this.ResetStat();
        if (null != this.BodyObject)
        {
            this.BodyObject.gameObject.SetActive(true);
        }
        if (this.Role == CharacterRole.Player)
        {
            if (this.IsOwnedByLocalPlayer)
            {
                this.ResetStat();
                ItemInventory.Instance.UpdateStat();
                ItemInventory.Instance.SetSkill(this);
                ItemInventory.Instance.SetEquipedItems(this);
                // HP starts full, after the inventory has applied equipment stats.
                this.CurrentHp = this.BaseDamage;
                this.SetOrderInLayer(41);
                // The item panel is created only once and reused on later setups. It follows this
                // transform and stays hidden until it is shown.
                if (null == this.ItemPanelObject)
                {
                    this.ItemPanelObject = CacheManager.Instance.Instantiate("RandomItemPanel", GameContext.MainCanvasObject);
                    this.ItemPanelObject.GetComponent<CharacterView>().FollowTarget = base.gameObject.transform;
                    this.ItemPanelObject.transform.localPosition = base.gameObject.transform.localPosition + Vector3.one;
                    this.ItemPanelObject.SetActive(false);
                    this.ItemPanelObject.GetComponent<CharacterView>().Init();
                }
                this.SetWeaponElementEffect();
            }
            else
            {
                this.ShowMasterEffect(this.Stats.IsElite);
                if (null != this.BurnEffect)
                {
                    this.BurnEffect.SetActive(true);
                }
                this.ChangeDirection(FacingDirection.Left, true);
                this.DefaultIgnoreCollision();
                this.UpdateEquipedItems();
                this.CurrentHp = this.BaseDamage;
                // The order scales negatively with the unit count, so with 3 units it is -288.
                this.SetOrderInLayer(GameContext.ClientHandler.Units.Count * -96);
            }
            // The skill parameters are looked up only while AttackData is still null, so a
            // repeated setup keeps the earlier results.
            if (this.AttackData == null)
            {
                GameDataTables.Instance.SkillParamsByName.TryGetValue("ButtonClick", out this.AttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#,0", out this.BossTalk);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#SKILLDESC_THUMBNAIL_COOLTIME", out this.ExtraAttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#GUIDEPANEL_DUNGEONBONUS", out this.ButtonCancel);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("eS_Result", out this.ButtonYes);
            }
        }
        else if (this.Role == CharacterRole.Boss)
        {
            // Boss sprites come from the same loader below and above level 53.
            if (53 <= GameContext.Options.RewardStage)
            {
                this.CostumeSprites = ResourceLoader.Instance.LoadAll<UnityEngine.Sprite>("Sprites/Monsters_Boss");
            }
            else
            {
                this.CostumeSprites = ResourceLoader.Instance.LoadAll<UnityEngine.Sprite>("Sprites/Monsters_Boss");
            }
            this.IdleObject.SetActive(true);
            if (null != this.BurnEffect)
            {
                this.BurnEffect.SetActive(false);
            }
            this.ChangeDirection(FacingDirection.Left, true);
            this.DefaultIgnoreCollision();
            if (null != this.LinkedUnit)
            {
                // The boss copies every Stats2 entry from its linked unit, up to its own Stats2
                // count.
                for (int i = 0; i < this.Stats2.Count; i++)
                {
                    this.Stats2[i] = this.LinkedUnit.Stats2[i];
                }
            }
            ItemInventory.Instance.SetEquipedItems(this);
            this.CurrentHp = this.BaseDamage;
            if (this.AttackData == null)
            {
                GameDataTables.Instance.SkillParamsByName.TryGetValue("ButtonClick", out this.AttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("#TALK_BOSS_EVENT", out this.BossTalk);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("eS_Idle", out this.ExtraAttackData);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("PlayStartPos", out this.ButtonCancel);
                GameDataTables.Instance.SkillParamsByName.TryGetValue("YOUR_PARSE_APP_ID", out this.ButtonYes);
            }
            // The sorting order grows with the unit count, for example 12 × 4 = 48 with four
            // units.
            this.SetOrderInLayer(GameContext.ClientHandler.Units.Count * 12);
        }
        else if (this.IsCompanionState)
        {
            this.ChangeDirection(FacingDirection.Left, false);
            this.DefaultIgnoreCollision();
            // A companion copies Stats2 indices 1 through 87 from its linked unit. Index 0 and
            // anything above 87 keep their own values.
            if (null != this.LinkedUnit)
            {
                this.Stats2[1] = this.LinkedUnit.Stats2[1];
                this.Stats2[2] = this.LinkedUnit.Stats2[2];
                this.Stats2[3] = this.LinkedUnit.Stats2[3];
                this.Stats2[4] = this.LinkedUnit.Stats2[4];
                this.Stats2[5] = this.LinkedUnit.Stats2[5];
                this.Stats2[6] = this.LinkedUnit.Stats2[6];
                this.Stats2[7] = this.LinkedUnit.Stats2[7];
                this.Stats2[8] = this.LinkedUnit.Stats2[8];
                this.Stats2[9] = this.LinkedUnit.Stats2[9];
                this.Stats2[10] = this.LinkedUnit.Stats2[10];
                this.Stats2[11] = this.LinkedUnit.Stats2[11];
                this.Stats2[12] = this.LinkedUnit.Stats2[12];
                this.Stats2[13] = this.LinkedUnit.Stats2[13];
                this.Stats2[14] = this.LinkedUnit.Stats2[14];
                this.Stats2[15] = this.LinkedUnit.Stats2[15];
                this.Stats2[16] = this.LinkedUnit.Stats2[16];
                this.Stats2[17] = this.LinkedUnit.Stats2[17];
                this.Stats2[18] = this.LinkedUnit.Stats2[18];
                this.Stats2[19] = this.LinkedUnit.Stats2[19];
                this.Stats2[20] = this.LinkedUnit.Stats2[20];
                this.Stats2[21] = this.LinkedUnit.Stats2[21];
                this.Stats2[22] = this.LinkedUnit.Stats2[22];
                this.Stats2[23] = this.LinkedUnit.Stats2[23];
                this.Stats2[24] = this.LinkedUnit.Stats2[24];
                this.Stats2[25] = this.LinkedUnit.Stats2[25];
                this.Stats2[26] = this.LinkedUnit.Stats2[26];
                this.Stats2[27] = this.LinkedUnit.Stats2[27];
                this.Stats2[28] = this.LinkedUnit.Stats2[28];
                this.Stats2[29] = this.LinkedUnit.Stats2[29];
                this.Stats2[30] = this.LinkedUnit.Stats2[30];
                this.Stats2[31] = this.LinkedUnit.Stats2[31];
                this.Stats2[32] = this.LinkedUnit.Stats2[32];
                this.Stats2[33] = this.LinkedUnit.Stats2[33];
                this.Stats2[34] = this.LinkedUnit.Stats2[34];
                this.Stats2[35] = this.LinkedUnit.Stats2[35];
                this.Stats2[36] = this.LinkedUnit.Stats2[36];
                this.Stats2[37] = this.LinkedUnit.Stats2[37];
                this.Stats2[38] = this.LinkedUnit.Stats2[38];
                this.Stats2[39] = this.LinkedUnit.Stats2[39];
                this.Stats2[40] = this.LinkedUnit.Stats2[40];
                this.Stats2[41] = this.LinkedUnit.Stats2[41];
                this.Stats2[42] = this.LinkedUnit.Stats2[42];
                this.Stats2[43] = this.LinkedUnit.Stats2[43];
                this.Stats2[44] = this.LinkedUnit.Stats2[44];
                this.Stats2[45] = this.LinkedUnit.Stats2[45];
                this.Stats2[46] = this.LinkedUnit.Stats2[46];
                this.Stats2[47] = this.LinkedUnit.Stats2[47];
                this.Stats2[48] = this.LinkedUnit.Stats2[48];
                this.Stats2[49] = this.LinkedUnit.Stats2[49];
                this.Stats2[50] = this.LinkedUnit.Stats2[50];
                this.Stats2[51] = this.LinkedUnit.Stats2[51];
                this.Stats2[52] = this.LinkedUnit.Stats2[52];
                this.Stats2[53] = this.LinkedUnit.Stats2[53];
                this.Stats2[54] = this.LinkedUnit.Stats2[54];
                this.Stats2[55] = this.LinkedUnit.Stats2[55];
                this.Stats2[56] = this.LinkedUnit.Stats2[56];
                this.Stats2[57] = this.LinkedUnit.Stats2[57];
                this.Stats2[58] = this.LinkedUnit.Stats2[58];
                this.Stats2[59] = this.LinkedUnit.Stats2[59];
                this.Stats2[60] = this.LinkedUnit.Stats2[60];
                this.Stats2[61] = this.LinkedUnit.Stats2[61];
                this.Stats2[62] = this.LinkedUnit.Stats2[62];
                this.Stats2[63] = this.LinkedUnit.Stats2[63];
                this.Stats2[64] = this.LinkedUnit.Stats2[64];
                this.Stats2[65] = this.LinkedUnit.Stats2[65];
                this.Stats2[66] = this.LinkedUnit.Stats2[66];
                this.Stats2[67] = this.LinkedUnit.Stats2[67];
                this.Stats2[68] = this.LinkedUnit.Stats2[68];
                this.Stats2[69] = this.LinkedUnit.Stats2[69];
                this.Stats2[70] = this.LinkedUnit.Stats2[70];
                this.Stats2[71] = this.LinkedUnit.Stats2[71];
                this.Stats2[72] = this.LinkedUnit.Stats2[72];
                this.Stats2[73] = this.LinkedUnit.Stats2[73];
                this.Stats2[74] = this.LinkedUnit.Stats2[74];
                this.Stats2[75] = this.LinkedUnit.Stats2[75];
                this.Stats2[76] = this.LinkedUnit.Stats2[76];
                this.Stats2[77] = this.LinkedUnit.Stats2[77];
                this.Stats2[78] = this.LinkedUnit.Stats2[78];
                this.Stats2[79] = this.LinkedUnit.Stats2[79];
                this.Stats2[80] = this.LinkedUnit.Stats2[80];
                this.Stats2[81] = this.LinkedUnit.Stats2[81];
                this.Stats2[82] = this.LinkedUnit.Stats2[82];
                this.Stats2[83] = this.LinkedUnit.Stats2[83];
                this.Stats2[84] = this.LinkedUnit.Stats2[84];
                this.Stats2[85] = this.LinkedUnit.Stats2[85];
                this.Stats2[86] = this.LinkedUnit.Stats2[86];
                this.Stats2[87] = this.LinkedUnit.Stats2[87];
            }
            this.CurrentHp = this.BaseDamage;
            this.DefaultProjectile();
            // Companions place their child renderers through ApplySortingOrder, with 67 steps per
            // unit.
            this.ApplySortingOrder(GameContext.ClientHandler.Units.Count * 67);
        }
        else if (this.Role == CharacterRole.PetGuardian)
        {
            this.ChangeDirection(FacingDirection.Left, false);
            this.DefaultIgnoreCollision();
            // Guardian stats come from Data. The first matching mode decides which Stats2 slots
            // receive health and move speed, and the multiplier applied.
            this.SetRandomSkill();
            if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsChallengeMode())
            {
                this.Stats2[67] = (float)this.Data.Health * 1746f;
                this.Stats2[1] = (float)this.Data.MoveSpeed;
            }
            else if (GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsTraniningGroundIceDungeon())
            {
                this.Stats2[55] = (float)this.Data.Health * 642f;
                this.Stats2[0] = (float)this.Data.MoveSpeed;
            }
            else if (GameContext.ClientHandler.IsNightmareMode())
            {
                this.Stats2[114] = (float)this.Data.Health * 1440f;
                this.Stats2[1] = (float)this.Data.MoveSpeed * 1108f;
            }
            else if (GameContext.ClientHandler.IsLegendMode() || GameContext.ClientHandler.IsDefenseMode())
            {
                this.Stats2[87] = (float)this.Data.Health * 1627f;
                this.Stats2[0] = (float)this.Data.MoveSpeed * 1357f;
            }
            else if (GameContext.ClientHandler.IsEventMode())
            {
                this.Stats2[125] = 1574f;
                this.Stats2[0] = (float)this.Data.MoveSpeed;
            }
            else
            {
                this.Stats2[54] = (float)this.Data.Health * 134f;
                this.Stats2[0] = (float)this.Data.MoveSpeed;
            }
            this.Stats2[3] = this.Data.Sight;
            // The value is inversely proportional to Hearing. A larger Hearing gives a smaller
            // value, and a float divide by 0 gives infinity rather than an exception.
            this.Stats2[30] = 459f / this.Data.Hearing;
            this.Stats2[12] = (float)this.Data.AttackRange;
            this.Stats2[39] = this.Data.AttackDamage;
            this.Stats2[14] = (float)this.Data.SpawnWeight;
            if (GameContext.ClientHandler.IsIceDungeon())
            {
                this.Stats2[95] = 1425f;
            }
            // Guardians take their attack parameters from the Data.Tooltip key.
            GameDataTables.Instance.SkillParamsByName.TryGetValue(this.Data.Tooltip, out this.AttackData);
            GameContext.ClientHandler.GiveStageBuff(this);
            // HP is filled after GiveStageBuff has run.
            this.CurrentHp = this.BaseDamage;
            this.BaseMoveSpeed = this.Data.Armor;
            this.SetOrderInLayer(-118);
        }
        else if (this.Role == CharacterRole.Puppet)
        {
            this.ChangeDirection(FacingDirection.Left, true);
            this.DefaultIgnoreCollision();
            this.SetBoneSortingOrder();
            // This hunt check is not chained to the ice-dungeon check below. In hunt mode outside
            // an ice dungeon, both Stats2[121] and Stats2[48] are set.
            if (GameContext.ClientHandler.IsHuntMode())
            {
                this.Stats2[121] = (float)this.Data.Health * 210f;
                this.Stats2[1] = (float)this.Data.MoveSpeed;
            }
            if (GameContext.ClientHandler.IsIceDungeon())
            {
                this.Stats2[103] = (float)this.Data.Health * 663f;
                this.Stats2[0] = (float)this.Data.MoveSpeed;
            }
            else
            {
                this.Stats2[48] = (float)this.Data.Health;
                this.Stats2[0] = (float)this.Data.MoveSpeed;
            }
            this.Stats2[6] = this.Data.Sight;
            this.Stats2[64] = 280f / this.Data.Hearing;
            this.Stats2[122] = (float)this.Data.AttackRange;
            this.Stats2[18] = this.Data.AttackDamage;
            this.Stats2[89] = (float)this.Data.SpawnWeight;
            if (GameContext.ClientHandler.IsIceDungeon())
            {
                this.Stats2[68] = 813f;
            }
            GameDataTables.Instance.SkillParamsByName.TryGetValue(this.Data.Tooltip, out this.AttackData);
            GameContext.ClientHandler.GiveStageBuff(this);
            this.CurrentHp = this.BaseDamage;
            this.BaseMoveSpeed = this.Data.Armor;
            // When other players are hidden by option, the puppet body is switched off while its
            // logic still runs.
            if (!GameContext.Options.ShowOtherPlayers)
            {
                this.BodyObject.gameObject.SetActive(false);
            }
            this.ApplySortingOrder(GameContext.ClientHandler.Units.Count * 25);
        }
        else if (this.Role == CharacterRole.Boss)
        {
            this.Stats2[117] = 1624f;
            base.transform.localScale = UnityEngine.Vector3.one * 1116f;
            this.CurrentHp = this.BaseDamage;
            this.BodyAnimator.SetFloat("MainFoot", this.CurrentHp / this.BaseDamage);
        }
        else
        {
            this.ChangeDirection(FacingDirection.Left, true);
            this.DefaultIgnoreCollision();
            // Unknown-role units drop all skills. Other monsters get bone sorting instead.
            if (this.Role == CharacterRole.Unknown)
            {
                this.Skills.Clear();
            }
            else
            {
                this.SetBoneSortingOrder();
            }
            // As in the puppet branch, the hunt block is independent, so the ice, boss or default
            // block below also runs.
            if (GameContext.ClientHandler.IsHuntMode())
            {
                this.Stats2[68] = (float)this.Data.Health;
                this.Stats2[88] = (float)this.Data.MoveSpeed;
            }
            if (GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsTraniningGroundIceDungeon())
            {
                this.Stats2[79] = (float)this.Data.Health * 1978f;
                this.Stats2[23] = (float)this.Data.MoveSpeed;
            }
            else if (GameContext.ClientHandler.IsBossMode())
            {
                this.Stats2[62] = (float)this.Data.Health * 1117f;
                this.Stats2[0] = (float)this.Data.MoveSpeed;
            }
            else
            {
                this.Stats2[51] = (float)this.Data.Health;
                this.Stats2[1] = (float)this.Data.MoveSpeed;
            }
            this.Stats2[7] = this.Data.Sight;
            this.Stats2[55] = 1655f / this.Data.Hearing;
            this.Stats2[71] = (float)this.Data.AttackRange;
            this.Stats2[31] = this.Data.AttackDamage;
            this.Stats2[66] = (float)this.Data.SpawnWeight;
            if (GameContext.ClientHandler.IsIceDungeon())
            {
                this.Stats2[100] = 1851f;
            }
            // In legend and rank dungeons the attack comes from a random effect name chosen by
            // weapon kind. Random.Range with ints excludes its maximum. The normal and elite
            // tables start at 1 and so never pick entry 0. Any other weapon kind looks up an empty
            // name.
            if (GameContext.ClientHandler.IsLegendMode() || GameContext.ClientHandler.IsRankDungeon())
            {
                string text = string.Empty;
                if (this.WeaponKind == WeaponKind2.Normal_Dungeon)
                {
                    text = GameDataTables.Instance.TargetBallEffectNames[UnityEngine.Random.Range(1, GameDataTables.Instance.TargetBallEffectNames.Length)];
                }
                else if (this.WeaponKind == WeaponKind2.EventDungeon)
                {
                    text = GameDataTables.Instance.SwingEffectNames[UnityEngine.Random.Range(0, GameDataTables.Instance.SwingEffectNames.Length)];
                }
                else if (this.WeaponKind == WeaponKind2.EliteDungeon)
                {
                    text = GameDataTables.Instance.TargetArrowEffectNames[UnityEngine.Random.Range(1, GameDataTables.Instance.TargetArrowEffectNames.Length)];
                }
                GameDataTables.Instance.SkillParamsByName.TryGetValue(text, out this.AttackData);
            }
            else
            {
                GameDataTables.Instance.SkillParamsByName.TryGetValue(this.Data.Tooltip, out this.AttackData);
            }
            GameContext.ClientHandler.GiveStageBuff(this);
            this.CurrentHp = this.BaseDamage;
            this.BaseMoveSpeed = this.Data.Armor;
            if (this.Role == CharacterRole.EliteMonster)
            {
                // Each setup of an elite monster adds one to the shared elite count.
                GameContext.ClientHandler.EliteCount++;
            }
            this.ApplySortingOrder(GameContext.ClientHandler.Units.Count * 102);
        }
        // HitFlashOrder holds the speed that _FixedUpdate restores when a hit flash ends.
        this.HitFlashOrder = this.BaseMoveSpeed;
        this.MoveMultiplier = 435f;
        if (null != this.HitEffect)
        {
            this.HitEffect.Stop();
        }
        if (null != this.AuraEffect)
        {
            this.AuraEffect.SetActive(false);
        }
        if (null != this.DamageListener)
        {
            this.DamageListener.Release(this);
        }
        this.IsAuto = true;
        this.IsDashing = false;
        this.IsHitFlashing = true;
        this.IsDashing2 = true;
        this.DashDistance = 404f;
        this.DashTimer = 1085f;
        this.IsRetreating = false;
        this.RetreatTimer = 973f;
        this.CurrentSkill = null;
        this.MoveSpeed = 766f;
        this.LastDamageDisplayTime = 639f;
        // The behaviour and buffs are reset together with the per-unit timers seeded here and
        // counted down in _FixedUpdate.
        this.Behavior.Reset();
        this.Buffs.Reset();
        this.BaseSpeedA = 69f;
        this.BaseSpeedB = 54f;
        this.LaunchPosition = Vector3.zero;
        this.HitFlashStart = 198f;
        this.ScaleB = 654f;
        this.Cooldown3 = 567f;
        // Damage numbers and history are cleared so nothing from a previous use of the object
        // carries over.
        this.DamageNumbers.Clear();
        this.DamageHistory.Clear();
        this.FallSpeed = 817f;
        // Clearing the tracer makes ShowEquip do nothing until a new tracer is assigned.
        this.HpTracerInstance = null;
        this.HealTimer = 772f;
        this.IsScaling = false;
        this.IsDead = true;
        this.IsDying = false;
        this.Cooldown1 = 92f;
        this.Cooldown2 = 1820f;
        this.CurrentProjectile = null;
        this.IsLocked = false;
        this.LifeTimer = 183f;
        this.ResetTimer = 1684f;
        this.SkillIndex = 0;
        this.ComboIndex = 1;
        this.ShotIndex = 0;
        this.CastTimer = 1217f;
        this.IsCasting = false;
        this.RecoverTimer = 1156f;
        this.PhaseIndex = 0;
        this.ShowHP(false);
        // For a disabled unit a downward raycast looks for a collider. A hit sets GroundHeight in
        // main-canvas local space, which _FixedUpdate uses to steer gravity. Without a hit, the
        // preset value stays.
        if (this.IsDisabled)
        {
            this.Body.gravityScale = 1926f;
            this.GroundHeight = 537f;
            RaycastHit2D raycastHit2D = Physics2D.Raycast(new Vector2(base.transform.position.x, base.transform.position.y), Vector2.down, 1351f, 1 << (LayerMask.NameToLayer("PadPanel") & 11));
            if (null != raycastHit2D.collider)
            {
                Vector3 vector = GameContext.MainCanvasObject.transform.InverseTransformPoint(raycastHit2D.point.x, raycastHit2D.point.y, 738f);
                this.GroundHeight = vector.y + (float)UnityEngine.Random.Range(126, 99) * 864f;
            }
        }
        else
        {
            // Enabled units use their normal gravity.
            this.Body.gravityScale = this.BaseGravity;
        }
        if (null != this.ChildRoot)
        {
            this.ChildRoot.gameObject.SetActive(true);
        }
        if (null != this.BodyAnimator)
        {
            this.BodyAnimator.enabled = false;
        }
        // The experience gauge reference is taken from the client handler on every setup.
        this.ExpGauge = GameContext.ClientHandler.ExpGauge;
    }
}
