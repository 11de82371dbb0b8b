/*
 * A dropped item: it falls along an arc after it spawns, lands on ground, and is then applied to
 * the player, after which it removes itself. OnEnable clears the stored values and picks a handler
 * delegate from kind. This means the setters (SetWeapon, SetCnt, SetMoneyCnt, SetMaterial) only
 * stick when called after enable, and Play only after those, since Drop_start reads the grade.
 * FixedUpdate runs either the drop arc or the post-pickup countdown, and both share one timer.
 * Auto-eat kinds apply themselves on landing; the other kinds wait for an outside call to Apply.
 */
using UnityEngine;

public class ItemPickup : TagPrefabDestroyer
{
    public enum ItemKind : int
    {
        None = 0x0,
        Gold = 0x1,
        Weapon = 0x2,
        Armor = 0x3,
        Potion = 0x4,
        Key = 0x5,
        ExpUp = 0x6,
        GoldUp = 0x7,
        Gem = 0x8,
        Berserker = 0x9,
        Herb = 0xa,
        SubWeapon = 0xb,
        GoldPile = 0xc,
        EventItem = 0xd,
        Shard = 0xe,
        Material = 0xf,
    }

    /// <summary>
    /// Returns true when the pickup counts as consumed, which moves the item into its
    /// countdown-to-removal state.
    /// </summary>
    private delegate bool PickupHandler(PlayerCharacter player);

    public GameObject rootObject;
    public SpriteRenderer iconRenderer;
    public ItemPickup.ItemKind kind;
    /// <summary>
    /// Chosen from kind in OnEnable and not chosen again later, so changing kind afterwards (as
    /// SetMoneyCnt does) keeps the earlier handler; None gets no handler, so _Apply returns false.
    /// </summary>
    private ItemPickup.PickupHandler pickupHandler;
    /// <summary>
    /// Its meaning depends on kind: an amount, an item or material id, or a heal or buff factor. It
    /// is set by OnEnable defaults or by the setters.
    /// </summary>
    private float primaryValue;
    private float secondaryValue;
    /// <summary>
    /// Cached in Awake; MoveUp_run calls ForceDestroy on it to remove the item.
    /// </summary>
    private ResourceTimer resourceTimer;

    private Vector3 arcStart = Vector3.zero;
    private Vector3 arcEnd = Vector3.zero;
    /// <summary>
    /// Shared by both states: it counts up from 0 during the drop and counts down from 2.2 after a
    /// successful pickup.
    /// </summary>
    private float timer;
    private float arcDuration;

    private bool isDropping;
    private bool isMovingUp;
    private bool isApplied;
    private bool equipOnPickup;

    /// <summary>
    /// Heals by BaseDamage times primaryValue, which OnEnable sets to 0.3 for Potion; for example
    /// BaseDamage 100 heals 30. It uses the raw float because the int property would truncate 0.3
    /// to 0.
    /// </summary>
    private bool OnHPPosion(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            SoundManager.Instance.PlaySND("Potion", 0);
            player.AddHP(player.BaseDamage * this.primaryValue);
            EffectManager.Instance.Show("Effect_DotHeal", player.gameObject);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Loads the whole Items/Items sprite sheet on each call; an index past the end leaves the
    /// current sprite unchanged.
    /// </summary>
    public void SetRenderIndex(int index)
    {
        if (null != this.iconRenderer)
        {
            Sprite[] sprites = ResourceLoader.Instance.LoadAll<Sprite>("Items/Items");
            if (sprites != null && index < sprites.Length)
            {
                this.iconRenderer.sprite = sprites[index];
            }
        }
    }

    /// <summary>
    /// Casts toward zero, so fractional values lose their fraction: 2.9 becomes 2 and 0.05 becomes
    /// 0.
    /// </summary>
    private int SecondaryValue
    {
        get
        {
            return (int)this.secondaryValue;
        }
    }

    private int PrimaryValue
    {
        get
        {
            return (int)this.primaryValue;
        }
    }

    private bool OnHerb(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            SoundManager.Instance.PlaySND("Herb", 0);
            // Herb raises RunStats.Ammo by the stored count.
            GameContext.ClientHandler.RunStats.Ammo += this.PrimaryValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the item built from id and grade to the run. It returns true for the local player even
    /// when ApplyItem gives null, so the pickup is still consumed.
    /// </summary>
    private bool OnWeapon(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            ItemInventory.Item item = ItemInventory.Instance.ApplyItem(this.PrimaryValue, this.SecondaryValue);
            if (item != null)
            {
                if (item.IsWeapon())
                {
                    SoundManager.Instance.PlaySND("Weapon", 0f);
                }
                else if (item.IsSub())
                {
                    // Sub items in category 0x14 use the armor sound, and every other sub item
                    // uses the weapon sound.
                    if (item.GetCategory() == 0x14)
                    {
                        SoundManager.Instance.PlaySND("Armor", 0f);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySND("Weapon", 0f);
                    }
                }
                else
                {
                    SoundManager.Instance.PlaySND("Armor", 0f);
                }

                // stacks and flags grow together, one false flag for each added item, which keeps
                // their indices aligned.
                GameContext.ClientHandler.RunStats.stacks.Add(item);
                GameContext.ClientHandler.RunStats.flags.Add(false);
                if (this.equipOnPickup)
                {
                    GameContext.ClientHandler.RunStats.currentStack = item;
                }

                EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyEatItem");
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Auto-eat kinds report success at once without running a handler, because they apply
    /// themselves on landing in OnTriggerEnter2D.
    /// </summary>
    public bool Apply(PlayerCharacter player)
    {
        if (this.IsAutoEat())
        {
            return true;
        }

        return this._Apply(player);
    }

    public override void Awake()
    {
        base.Awake();
        this.resourceTimer = base.GetComponent<ResourceTimer>();
    }

    private void FixedUpdate()
    {
        // Only one state runs per physics step, and dropping takes precedence. Inside FixedUpdate,
        // Unity's Time.deltaTime is the fixed step.
        if (this.isDropping)
        {
            this.Drop_run();
        }
        else if (this.isMovingUp)
        {
            this.MoveUp_run();
        }
    }

    private bool _Apply(PlayerCharacter player)
    {
        // The guard means repeated calls, such as a landing and an outside Apply, run the handler
        // only once.
        if (this.isApplied)
        {
            return true;
        }

        // When the handler returns false, nothing changes and the pickup stays available for a
        // later attempt.
        if (this.pickupHandler != null && this.pickupHandler.Invoke(player))
        {
            this.isDropping = false;
            this.isMovingUp = true;
            // Starts the 2.2-second countdown that MoveUp_run counts down before removal.
            this.timer = 2.2f;
            this.isApplied = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Eleven kinds qualify. None, Potion, ExpUp, GoldUp and Berserker are the ones left out, so
    /// they depend on Apply.
    /// </summary>
    private bool IsAutoEat()
    {
        return this.kind == ItemPickup.ItemKind.Gold
            || this.kind == ItemPickup.ItemKind.Weapon
            || this.kind == ItemPickup.ItemKind.Armor
            || this.kind == ItemPickup.ItemKind.Key
            || this.kind == ItemPickup.ItemKind.Gem
            || this.kind == ItemPickup.ItemKind.Herb
            || this.kind == ItemPickup.ItemKind.SubWeapon
            || this.kind == ItemPickup.ItemKind.GoldPile
            || this.kind == ItemPickup.ItemKind.EventItem
            || this.kind == ItemPickup.ItemKind.Shard
            || this.kind == ItemPickup.ItemKind.Material;
    }

    /// <summary>
    /// Call this after OnEnable, which resets these fields, and before Play, since Drop_start reads
    /// the grade.
    /// </summary>
    public void SetWeapon(int itemId, int grade, bool equip)
    {
        this.primaryValue = itemId;
        this.secondaryValue = grade;
        this.equipOnPickup = equip;
    }

    /// <summary>
    /// It returns true even for a non-local player, so the item is consumed for everyone. Only the
    /// local owner gains Durability, and a zero amount adds nothing and plays no sound.
    /// </summary>
    private bool OnEventItem(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer && this.PrimaryValue != 0)
        {
            SoundManager.Instance.PlaySND("Money", 0f);
            GameContext.ClientHandler.RunStats.Durability += this.PrimaryValue;
        }

        return true;
    }

    private bool OnMaterial(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            SoundManager.Instance.PlaySND("Armor", 0f);
            ItemInventory.MaterialItem material = ItemInventory.Instance.CreateMeterial(this.PrimaryValue, this.SecondaryValue);
            if (material != null)
            {
                GameContext.ClientHandler.RunStats.AddMaterial(material);
            }

            return true;
        }

        return false;
    }

    private bool OnKey(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            SoundManager.Instance.PlaySND("Key", 0);
            GameContext.ClientHandler.RunStats.Capacity += this.PrimaryValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// moneyType is cast straight to ItemKind. The handler chosen in OnEnable stays as it was.
    /// </summary>
    public void SetMoneyCnt(int moneyType, int count)
    {
        this.kind = (ItemPickup.ItemKind)moneyType;
        this.SetCnt(count);
    }

    public void SetCnt(int count)
    {
        this.primaryValue = count;
        this.secondaryValue = 0f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // On landing the item stops falling and snaps to 0.5 above the arc end's height, then
        // auto-eat kinds apply to the client's player.
        if (other.CompareTag("Ground"))
        {
            this.isDropping = false;
            base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.arcEnd.y + 0.5f, base.transform.localPosition.z);
            if (this.IsAutoEat())
            {
                this._Apply(GameContext.ClientHandler.Player);
            }
        }
        else if (other.CompareTag("Wall"))
        {
            // Hitting a wall restarts the arc from the current position with the end x equal to
            // the start x, which cancels the sideways travel. The timer is not reset.
            this.arcStart = base.transform.localPosition;
            this.arcEnd.x = this.arcStart.x;
        }
    }

    private bool OnGem(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            SoundManager.Instance.PlaySND("Gem", 0);
            // Gem raises RunStats.Rank.
            GameContext.ClientHandler.RunStats.Rank += this.PrimaryValue;
            return true;
        }

        return false;
    }

    private bool OnExpUp(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            return true;
        }

        return false;
    }

    public void Drop_start()
    {
        if (this.kind == ItemPickup.ItemKind.Weapon
            || this.kind == ItemPickup.ItemKind.Armor
            || this.kind == ItemPickup.ItemKind.SubWeapon)
        {
            // The grade is truncated to an int. Grade 4 or higher shows rootObject, and lower
            // grades hide it.
            if (0x4 <= this.SecondaryValue)
            {
                this.rootObject.SetActive(true);
            }
            else
            {
                this.rootObject.SetActive(false);
            }
        }

        this.arcStart = base.transform.localPosition;
        this.arcEnd = base.transform.localPosition;
        // Casts 50 units straight down against the Ground layer only. With no hit, arcEnd stays at
        // the start position.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(base.transform.position.x, base.transform.position.y), Vector2.down, 50f, 1 << LayerMask.NameToLayer("Ground"));
        if (null != hit.collider)
        {
            GameObject playGround = GameObject.Find("PlayGround");
            // The hit point is converted into PlayGround's local space to match localPosition; x
            // and z are zeroed, and x is overwritten just below anyway.
            this.arcEnd = playGround.transform.InverseTransformPoint(hit.point.x, hit.point.y, 0f);
            this.arcEnd.x = this.arcEnd.z = 0f;
        }

        // The landing x lies within 5 units of the start on either side, and the duration lies
        // between 2 and 4 seconds.
        this.arcEnd.x = this.arcStart.x + Random.Range(-5f, 5f);
        this.arcDuration = Random.Range(2f, 4f);
        this.timer = 0f;
    }

    public void Drop_run()
    {
        this.timer += Time.deltaTime;
        // Progress is timer times 3 divided by arcDuration. For example, with duration 3 it
        // reaches 1 after 3 seconds, and with duration 2 after about 0.67 seconds. Falling
        // continues until the Ground trigger clears isDropping.
        base.transform.localPosition = TrajectoryMath.MathArcPosEx(this.arcStart, this.arcEnd, (this.timer * 3f) / this.arcDuration, this.arcDuration);
    }

    private bool OnShard(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            SoundManager.Instance.PlaySND("Herb", 0);
            // Shard raises RunStats.Range and reuses the herb sound.
            GameContext.ClientHandler.RunStats.Range += this.PrimaryValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gold and GoldPile share this handler, which adds to Durability; like OnEventItem it always
    /// returns true.
    /// </summary>
    private bool OnGold(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer && this.PrimaryValue != 0)
        {
            SoundManager.Instance.PlaySND("Money", 0f);
            GameContext.ClientHandler.RunStats.Durability += this.PrimaryValue;
        }

        return true;
    }

    private bool OnGoldUp(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gold plays the "Gold" animation, and every other kind plays "HPPosion".
    /// </summary>
    public void Play()
    {
        this.isDropping = true;
        this.Drop_start();
        if (this.kind == ItemPickup.ItemKind.Gold)
        {
            base.GetComponent<Animator>().Play("Gold");
        }
        else
        {
            base.GetComponent<Animator>().Play("HPPosion");
        }
    }

    private bool OnBerserker(PlayerCharacter player)
    {
        if (player.IsOwnedByLocalPlayer)
        {
            EffectManager.Instance.Show("Effect_Berserker", player.gameObject);
            // The buff gets 0xa together with primaryValue and secondaryValue, which default to
            // 0.05 and 10 for Berserker.
            player.AddBuff(null, 0xa, this.primaryValue, this.secondaryValue, null);
            return true;
        }

        return false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Clears per-use state so the object can be enabled again; values from the setters are
        // lost here.
        this.isApplied = false;
        this.primaryValue = 0f;
        this.secondaryValue = 0f;
        this.equipOnPickup = false;
        switch (this.kind)
        {
            case ItemPickup.ItemKind.Gold:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnGold);
                break;
            case ItemPickup.ItemKind.Weapon:
            case ItemPickup.ItemKind.Armor:
            case ItemPickup.ItemKind.SubWeapon:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnWeapon);
                break;
            case ItemPickup.ItemKind.Potion:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnHPPosion);
                this.primaryValue = 0.3f;
                break;
            case ItemPickup.ItemKind.Key:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnKey);
                break;
            case ItemPickup.ItemKind.ExpUp:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnExpUp);
                // ExpUp and GoldUp get default values, but their handlers only check local
                // ownership and do not read them.
                this.primaryValue = 2f;
                this.secondaryValue = 300f;
                break;
            case ItemPickup.ItemKind.GoldUp:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnGoldUp);
                this.primaryValue = 2f;
                this.secondaryValue = 300f;
                break;
            case ItemPickup.ItemKind.Gem:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnGem);
                break;
            case ItemPickup.ItemKind.Berserker:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnBerserker);
                this.primaryValue = 0.05f;
                this.secondaryValue = 10f;
                break;
            case ItemPickup.ItemKind.Herb:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnHerb);
                break;
            case ItemPickup.ItemKind.GoldPile:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnGold);
                break;
            case ItemPickup.ItemKind.EventItem:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnEventItem);
                break;
            case ItemPickup.ItemKind.Shard:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnShard);
                break;
            case ItemPickup.ItemKind.Material:
                this.pickupHandler = new ItemPickup.PickupHandler(this.OnMaterial);
                break;
        }
    }

    public void SetMaterial(int materialId, int count)
    {
        this.primaryValue = materialId;
        this.secondaryValue = count;
    }

    /// <summary>
    /// Runs only while isMovingUp. It does not move the transform; when the countdown ends it
    /// removes the item and shows the eat effect.
    /// </summary>
    public void MoveUp_run()
    {
        this.timer -= Time.deltaTime;
        if (this.timer <= 0f)
        {
            this.isMovingUp = false;
            this.resourceTimer.ForceDestroy();
            EffectManager.Instance.Show("Effect_EatItem", base.transform.localPosition);
            // Only GoldPile and EventItem show the amount as floating gold text.
            if (this.kind == ItemPickup.ItemKind.GoldPile
                || this.kind == ItemPickup.ItemKind.EventItem)
            {
                FloatingTextManager.Instance.ShowGold(this.PrimaryValue, base.transform.localPosition);
            }
        }
    }
}
