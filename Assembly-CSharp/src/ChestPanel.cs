/*
 * Runs the chest-opening screen. OnParam takes the chest kind, the open mode and a mode-specific
 * payload. It rolls the items locally and, except for server and event kinds, reports them in an
 * open-chest message. Update then polls ClientHandler.ChestItemIds every frame; once keys arrive
 * they are copied onto the rolled items and CoOpen plays the animation. Server and event kinds
 * instead wait for EVENT_OpenRandomBox. OnOpenChest reveals the result, and the button handlers
 * show details, open the remaining slots, pay for another batch or close the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChestPanel : UiPanel
{
    public Animator                 ChestAnimator;
    public GameObject               ClosedChestObject;
    public GameObject               OpenedChestObject;
    public GameObject               ItemDetailPanel;
    public UISprite                 ItemIconSprite;
    public UISprite                 ItemIconTint;
    public UILabel                ItemNameLabel;
    public UISprite                 ChestBodySprite;
    public UISprite                 ChestCapClosedSprite;
    public UISprite                 ChestCapOpenSprite;
    public GameObject               CostPanelObject;
    public UILabel                ActionButtonLabel;
    public GameObject               ActionButtonObject;
    public UISprite                 CostIconSprite;
    public UILabel                CostLabel;

    /// <summary>
    /// Reveal slots used only in Multiple mode. Each holds one rolled item and reports through Busy
    /// whether it has been opened.
    /// </summary>
    public ItemDetailPanel2[]       ItemSlots;
    public GameObject               LegendEffectObject;

    /// <summary>
    /// Item shown in Single and Repeat modes. Single receives it from the caller and Repeat rolls
    /// it.
    /// </summary>
    ItemInventory.Item              m_cItem = null;
    /// <summary>
    /// Chest kind set in OnParam. It decides the roll, the price of another batch, the sprites and
    /// whether opening is event driven.
    /// </summary>
    ItemSlot.SlotKind               m_eChestType = ItemSlot.SlotKind.Chest_ForMakeWeapon;
    OpenMode                        m_eOpenItemType = OpenMode.Single;
    /// <summary>
    /// Grade override for Repeat rolls; -1 keeps each chest kind's default grade in GetRandomItem.
    /// </summary>
    int                             iRandomBoxType = -1;
    /// <summary>
    /// Minimum number of legend slots guaranteed in Multiple mode; 0 guarantees none.
    /// </summary>
    int                             m_iItemLen = 0;
    int                             m_iOneMoreCostType = 0;         //  0: gold, 1: gem, 2: key
    /// <summary>
    /// True for server and event chest kinds. These send no local open message and skip the local
    /// AddItem, and opening waits for EVENT_OpenRandomBox instead of polled item keys.
    /// </summary>
    bool                            m_bOnEventOpenChest = false;
    /// <summary>
    /// Price of another batch, read in the currency chosen by m_iOneMoreCostType; SetOneMoreCost
    /// sets both.
    /// </summary>
    ProtectedInt                    m_cParam = new ProtectedInt(0);

    /// <summary>
    /// Single shows one given item, Repeat rolls one item, and Multiple fills every reveal slot.
    /// </summary>
    public enum OpenMode
    {
        None = 0,
        Single = 1,
        Repeat = 2,
        Multiple = 3,
    }

    //--------------------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
    }

    //--------------------------------------------------------------------------------------
    void OnEnable()
    {
        // Registered on each enable and removed in OnDisable, so a hidden panel does not react.
        // The chest is reset to its closed, idle look every time the panel is shown.
        EventDispatcher.Instance.AddListener( "EVENT_OpenRandomBox", new VoidCallback( OnOpenRandomBox ) );
        ChestAnimator.Play( "Chest_Idle" );
        ClosedChestObject.SetActive( true );
        OpenedChestObject.SetActive( false );
        ItemDetailPanel.SetActive( false );
        SetItemsActive( false );
    }

    //--------------------------------------------------------------------------------------
    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener( "EVENT_OpenRandomBox", new VoidCallback( OnOpenRandomBox ) );
    }

    //--------------------------------------------------------------------------------------
    [System.Diagnostics.DebuggerHiddenAttribute()]
    private IEnumerator CoOpen()
    {
        // Short pauses come before the sound and before the open trigger. The closed chest is
        // shown and the slots are hidden first, so the animation starts from a clean state.
        yield return new WaitForSeconds( 0.2f );
        SoundManager.Instance.PlaySND( "RandomItem", 0f );
        yield return new WaitForSeconds( 0.1f );

        ClosedChestObject.SetActive( true );
        OpenedChestObject.SetActive( false );
        ItemDetailPanel.SetActive( false );
        ChestAnimator.SetTrigger( "OpenTrigger" );
        SetItemsActive( false );
    }

    //--------------------------------------------------------------------------------------
    void CheckOpenChestStart()
    {
        // Update calls this every frame while the chest is not event driven, so it returns until
        // the server's item keys arrive.
        if ( GameContext.ClientHandler.ChestItemIds.Count <= 0 )
            return;

        // Single and Repeat take the first key. Multiple reads one key per slot and needs at least
        // ItemSlots.Length keys.
        if ( m_eOpenItemType == OpenMode.Single || m_eOpenItemType == OpenMode.Repeat )
            m_cItem.Key = GameContext.ClientHandler.ChestItemIds[0];
        else if ( m_eOpenItemType == OpenMode.Multiple )
            for ( int i = 0; i < ItemSlots.Length; ++i )
                ItemSlots[i].item.Key = GameContext.ClientHandler.ChestItemIds[i];

        // Clearing the list means each batch of keys starts the animation only once.
        GameContext.ClientHandler.ChestItemIds.Clear();

        StartCoroutine( "CoOpen" );
    }

    //--------------------------------------------------------------------------------------
    private void OnOpenRandomBox()
    {
        // The event is ignored unless OnParam marked this chest as server or event driven.
        if (m_bOnEventOpenChest)
        {
            StartCoroutine("CoOpen");
        }
    }

    //--------------------------------------------------------------------------------------
    void Update()
    {
        // Key polling runs only for chests that sent their own open message.
        if (m_bOnEventOpenChest)
        {
            
        }
        else
        {
            CheckOpenChestStart();
        }
    }

    //--------------------------------------------------------------------------------------
    ItemInventory.Item GetRandomItem( int iGradeMax = -1 )
    {
        // A non-negative iGradeMax replaces the kind's default grade, which is 0 for make chests
        // and 2 for gem and event chests. For example, Chest_ByGem_Weapon rolls at grade 2 with -1
        // and at grade 4 with 4. Skill chests ignore the grade, and any kind not listed returns
        // null.
        int iGrade = 0;

        switch ( m_eChestType )
        {
            case ItemSlot.SlotKind.Chest_ForMakeWeapon:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 0;
                    return ItemInventory.Instance.GetRandomWeapon( iGrade, 4, false );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Weapon:
            case ItemSlot.SlotKind.RBT_Weapon_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomWeapon( iGrade, 4, true );
                }

            case ItemSlot.SlotKind.RBT_Weapon_Ticket:
                {
                    // Holding ticket 2 forces grade 4, overriding both the default and any
                    // requested grade.
                    if ( GameContext.Options.HasTicket( 2 ) )
                        iGrade = 4;
                    else
                        iGrade = iGradeMax >= 0 ? iGradeMax : 2;

                    return ItemInventory.Instance.GetRandomWeapon( iGrade, 4, true );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Stuff:
            case ItemSlot.SlotKind.RBT_Accessories_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 1, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Sword:
            case ItemSlot.SlotKind.RBT_Necklace_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 2, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Bow:
            case ItemSlot.SlotKind.RBT_Ring_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 3, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ForMakeArmor:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 0;
                    return ItemInventory.Instance.GetRandomProtectiveGear( iGrade, 4, false );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Armor:
            case ItemSlot.SlotKind.RBT_ProtectiveGear_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomProtectiveGear( iGrade, 4, true );
                }

            case ItemSlot.SlotKind.RBT_ProtectiveGear_Ticket:
                {
                    if ( GameContext.Options.HasTicket( 2 ) )
                        iGrade = 4;
                    else
                        iGrade = iGradeMax >= 0 ? iGradeMax : 2;

                    return ItemInventory.Instance.GetRandomProtectiveGear( iGrade, 4, true );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Helm:
            case ItemSlot.SlotKind.RBT_Bracelet_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 30, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Mantle:
            case ItemSlot.SlotKind.RBT_Earrings_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 40, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Glove:
            case ItemSlot.SlotKind.RBT_Belt_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 50, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Boots:
            case ItemSlot.SlotKind.RBT_Shoes_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomItemByGem( 60, iGrade, 4 );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Shield:
            case ItemSlot.SlotKind.RBT_Gauntlets_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomSub( iGrade, 4, false );
                }

            case ItemSlot.SlotKind.Chest_ByGem_Skill:
            case ItemSlot.SlotKind.RBT_Skill_EventItem:
                {
                    return ItemInventory.Instance.GetRandomSkill( 0.6f );
                }

            case ItemSlot.SlotKind.RBT_Composition:
                // No roll happens here; the item the panel already holds is returned as is.
                return m_cItem;

            case ItemSlot.SlotKind.RBT_COSTUME_RANDOM:
            case ItemSlot.SlotKind.RBT_Costume_EventItem:
                {
                    iGrade = iGradeMax >= 0 ? iGradeMax : 2;
                    return ItemInventory.Instance.GetRandomCostume( iGrade, 4 );
                }

            case ItemSlot.SlotKind.RBT_KEY_RANDOM:
                {
                    return ItemInventory.Instance.GetItemByKey( 1, 4 );
                }

            case ItemSlot.SlotKind.RBT_HIGH_WEAPON:
                {
                    return ItemInventory.Instance.GetRandomHighWeapon( 2, 4 );
                }

            case ItemSlot.SlotKind.RBT_HIGH_PROTECTIVEGEAR:
                {
                    return ItemInventory.Instance.GetRandomHighProtectiveGear( 1, 4 );
                }
        }
        return null;
    }

    //--------------------------------------------------------------------------------------
    void SetOneMoreCost()
    {
        // Kinds not listed keep the cost type and price from the previous call, because OnParam
        // does not reset these fields.
        switch ( m_eChestType )
        {
            case ItemSlot.SlotKind.Chest_ForMakeWeapon:
            case ItemSlot.SlotKind.Chest_ForMakeArmor:
                {
                    m_iOneMoreCostType = 0;
                    m_cParam.Value = 50000;
                }
            break;

            case ItemSlot.SlotKind.Chest_ByGem_Weapon:
            case ItemSlot.SlotKind.Chest_ByGem_Armor:
                {
                    m_iOneMoreCostType = 1;
                    m_cParam.Value = 2000;
                }
            break;

            case ItemSlot.SlotKind.Chest_ByGem_Stuff:
            case ItemSlot.SlotKind.Chest_ByGem_Sword:
            case ItemSlot.SlotKind.Chest_ByGem_Bow:
                {
                    m_iOneMoreCostType = 1;
                    m_cParam.Value = 3000;
                }
            break;

            case ItemSlot.SlotKind.Chest_ByGem_Helm:
            case ItemSlot.SlotKind.Chest_ByGem_Mantle:
            case ItemSlot.SlotKind.Chest_ByGem_Glove:
            case ItemSlot.SlotKind.Chest_ByGem_Boots:
            case ItemSlot.SlotKind.Chest_ByGem_Shield:
                {
                    m_iOneMoreCostType = 1;
                    m_cParam.Value = 3000;
                }
                break;

            case ItemSlot.SlotKind.RBT_KEY_RANDOM:
                {
                    m_iOneMoreCostType = 2;
                    m_cParam.Value = 100;
                }
                break;

            case ItemSlot.SlotKind.RBT_HIGH_WEAPON:
            case ItemSlot.SlotKind.RBT_HIGH_PROTECTIVEGEAR:
                {
                    m_iOneMoreCostType = 0;
                    m_cParam.Value = 1000000;
                }
            break;
        }

        // Sets the icon, colour and amount text for the chosen currency. The "#,0" format groups
        // thousands, so 50000 shows as 50,000 under a comma-grouping culture. Any other type
        // leaves the label unchanged.
        if ( m_iOneMoreCostType == 0 )
        {
            CostIconSprite.SpriteName = "gold";
            CostLabel.Color = GameDataTables.GoldColor;
            CostLabel.Text = m_cParam.Value.ToString( "#,0" );
        }
        else if ( m_iOneMoreCostType == 1 )
        {
            CostIconSprite.SpriteName = "gem";
            CostLabel.Color = GameDataTables.BlueColor;
            CostLabel.Text = m_cParam.Value.ToString( "#,0" );
        }
        else if ( m_iOneMoreCostType == 2 )
        {
            CostIconSprite.SpriteName = "key";
            CostLabel.Color = GameDataTables.DefaultColor;
            CostLabel.Text = m_cParam.Value.ToString( "#,0" );
        }
    }

    //--------------------------------------------------------------------------------------
    void UpdateChest()
    {
        // Chooses the chest sprites by kind. The checks run in order, so skill and composition
        // kinds match before the ranges. The ranges compare enum values and depend on SlotKind's
        // declaration order. Because && binds tighter than ||, each pair of bounds forms one
        // range.
        if ( m_eChestType == ItemSlot.SlotKind.Chest_ByGem_Skill ||
            m_eChestType == ItemSlot.SlotKind.RBT_Skill_EventItem ||
            m_eChestType == ItemSlot.SlotKind.RBT_Skill_EventItem2 ||
            m_eChestType == ItemSlot.SlotKind.RBT_Skill_Server )
        {
            ChestBodySprite.SpriteName = "chest_skill_body";
            ChestCapClosedSprite.SpriteName = "chest_skill_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_skill_cap_open";
        }
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_Composition )
        {
            ChestBodySprite.SpriteName = "chest_composition_body";
            ChestCapClosedSprite.SpriteName = "chest_composition_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_composition_cap_open";
        }
        else if ( m_eChestType >= ItemSlot.SlotKind.Chest_ByGem_Weapon &&
            m_eChestType <= ItemSlot.SlotKind.Chest_ByGem_Bow ||
            m_eChestType >= ItemSlot.SlotKind.RBT_Weapon_EventItem &&
            m_eChestType <= ItemSlot.SlotKind.RBT_Ring_EventItem ||
            m_eChestType == ItemSlot.SlotKind.RBT_Weapon_Ticket || 
            m_eChestType == ItemSlot.SlotKind.RBT_Weapon_Server )
        {
            ChestBodySprite.SpriteName = "chest_weapon_body";
            ChestCapClosedSprite.SpriteName = "chest_weapon_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_weapon_cap_open";
        }
        else if ( m_eChestType >= ItemSlot.SlotKind.Chest_ByGem_Armor &&
            m_eChestType <= ItemSlot.SlotKind.Chest_ByGem_Shield ||
            m_eChestType >= ItemSlot.SlotKind.RBT_ProtectiveGear_EventItem &&
            m_eChestType <= ItemSlot.SlotKind.RBT_Gauntlets_EventItem ||
            m_eChestType == ItemSlot.SlotKind.RBT_ProtectiveGear_Ticket ||
            m_eChestType == ItemSlot.SlotKind.RBT_ProtectiveGear_Server )
        {
            ChestBodySprite.SpriteName = "chest_protectivegear_body";
            ChestCapClosedSprite.SpriteName = "chest_protectivegear_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_protectivegear_cap_open";
        }
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_TROPHY_RANDOM ||
            m_eChestType == ItemSlot.SlotKind.RBT_TROPHY_EVENTITEM )
        {
            ChestBodySprite.SpriteName = "chest_trophy_body";
            ChestCapClosedSprite.SpriteName = "chest_trophy_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_trophy_cap_open";
        }
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_COSTUME_RANDOM ||
            m_eChestType == ItemSlot.SlotKind.RBT_Costume_EventItem ||
            m_eChestType == ItemSlot.SlotKind.RBT_Costume_Server )
        {
            ChestBodySprite.SpriteName = "chest_costume_body";
            ChestCapClosedSprite.SpriteName = "chest_costume_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_costume_cap_open";
        }
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_KEY_RANDOM ||
            m_eChestType == ItemSlot.SlotKind.RBT_HIGH_WEAPON ||
            m_eChestType == ItemSlot.SlotKind.RBT_HIGH_PROTECTIVEGEAR )
        {
            ChestBodySprite.SpriteName = "chest_key_body";
            ChestCapClosedSprite.SpriteName = "chest_key_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_key_cap_open";
        }            
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_Halloween ||
            m_eChestType == ItemSlot.SlotKind.RBT_Halloween_EventItem )
        {
            ChestBodySprite.SpriteName = "chest_halloween_body";
            ChestCapClosedSprite.SpriteName = "chest_halloween_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_halloween_cap_open";
        }
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_Christmas )
        {
            ChestBodySprite.SpriteName = "chest_christmas_body";
            ChestCapClosedSprite.SpriteName = "chest_christmas_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_christmas_cap_open";
        }
        else if ( m_eChestType == ItemSlot.SlotKind.RBT_Costume_RandomHero )
        {
            ChestBodySprite.SpriteName = "chest_hero_body";
            ChestCapClosedSprite.SpriteName = "chest_hero_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_hero_cap_open";
        }
        else
        {
            // Any kind not matched above uses the default chest look.
            ChestBodySprite.SpriteName = "chest_default_body";
            ChestCapClosedSprite.SpriteName = "chest_default_cap_close";
            ChestCapOpenSprite.SpriteName = "chest_default_cap_open";
        }
    }

    //--------------------------------------------------------------------------------------
    public override void OnParam( object oParam0, object oParam1, object oParam2 )
    {        
        // oParam0 and oParam1 must be a boxed SlotKind and a boxed OpenMode, or the casts throw.
        // Per-call state is reset before the payload is read, and the cost label is prepared while
        // the cost panel stays hidden.
        m_eChestType = (ItemSlot.SlotKind)oParam0;
        m_eOpenItemType = (OpenMode)oParam1;
        iRandomBoxType = -1;
        m_iItemLen = 0;
        ActionButtonLabel.Text = GameContext.GetLocalizeString( "#BTNNAME_ALLOPEN" );
        CostPanelObject.SetActive( false );
        SetOneMoreCost();
        ActionButtonObject.SetActive( false );
        m_bOnEventOpenChest = false;

        // Single expects an Item in oParam2, Repeat an optional int grade, and Multiple an
        // optional int legend minimum. A null payload keeps the -1 and 0 defaults.
        if ( m_eOpenItemType == OpenMode.Single )
        {
            m_cItem = (ItemInventory.Item)oParam2;
        }
        else if ( m_eOpenItemType == OpenMode.Repeat )
        {
            if ( oParam2 != null )
                iRandomBoxType = (int)oParam2;

            // Repeat rolls a fresh item through the same per-kind rules used for every chest.
            m_cItem = GetRandomItem( iRandomBoxType );
        }
        else if ( m_eOpenItemType == OpenMode.Multiple )
        {
            if ( oParam2 != null )
                m_iItemLen = (int)oParam2;

            int iFameCount = 0;
            // Every slot is first rolled at its default grade, and the legends among them are
            // counted.
            for ( int i = 0; i < ItemSlots.Length; ++i )
            {
                ItemSlots[i].Init( GetRandomItem( -1 ) );
                if ( ItemSlots[i].IsLegend() )
                    ++iFameCount;
            }

            // Tops up the legend minimum. Walking back from the last slot, each non-legend slot is
            // rerolled at grade 4 and counted without checking IsLegend again. For example, with
            // 10 slots, no legends rolled and m_iItemLen 2, the last two slots are rerolled.
            if ( iFameCount < m_iItemLen )
            {
                for ( int i = ItemSlots.Length - 1; i >= 0; --i )
                {
                    if ( !ItemSlots[i].IsLegend() )
                    {
                        ++iFameCount;
                        ItemSlots[i].Init( GetRandomItem( 4 ) );
                    }

                    if ( iFameCount >= m_iItemLen )
                        break;
                }
            }
        }
        
        // Server and event kinds send nothing here and only set the flag; the chest then opens on
        // EVENT_OpenRandomBox.
        if ( m_eChestType == ItemSlot.SlotKind.RBT_Weapon_Server ||
                 m_eChestType == ItemSlot.SlotKind.RBT_ProtectiveGear_Server ||
                 m_eChestType == ItemSlot.SlotKind.RBT_Skill_Server ||
                 m_eChestType == ItemSlot.SlotKind.RBT_Costume_Server ||
                 m_eChestType == ItemSlot.SlotKind.RBT_TROPHY_RANDOM ||
                 m_eChestType == ItemSlot.SlotKind.RBT_Halloween ||
                 m_eChestType == ItemSlot.SlotKind.RBT_Halloween_EventItem ||
                 m_eChestType == ItemSlot.SlotKind.RBT_Christmas ||
                 m_eChestType == ItemSlot.SlotKind.RBT_Costume_RandomHero )
        {
            m_bOnEventOpenChest = true;
        }
        else if ( m_eOpenItemType == OpenMode.Single || m_eOpenItemType == OpenMode.Repeat )
        {
            MessageDef.Send_Msg_C_OpenChest.EquipmentInfo cEquip = null;
            MessageDef.Send_Msg_C_OpenChest cNewbox = new MessageDef.Send_Msg_C_OpenChest();
            cNewbox.type = (int)m_eChestType;

            // Inventory items are reported with their grade and all attribute data. Anything else
            // goes as skill_info carrying only the index.
            if ( m_cItem.IsInventoryItem )
            {
                cEquip = new MessageDef.Send_Msg_C_OpenChest.EquipmentInfo();
                cEquip.index = m_cItem.Index;
                cEquip.grade = (int)m_cItem.Grade;
                cEquip.main_attr = m_cItem.GetMainAttrBinary();
                cEquip.attr = m_cItem.GetAttrBinary();
                cEquip.legend_attr = m_cItem.GetLegendAttrBinary();
                cEquip.main_attr_type = m_cItem.GetMainAttrType();
                cEquip.main_attr_value = m_cItem.GetMainAttrValue();        
                
                cNewbox.equipment_list.Add( cEquip );
            }
            else
            {
                cNewbox.skill_info = new MessageDef.Send_Msg_C_OpenChest.SkillInfo();
                cNewbox.skill_info.index = m_cItem.Index;
            }

            GameContext.LoginNetwork.Send( cNewbox );
        }
        else if ( m_eOpenItemType == OpenMode.Multiple )
        {
            MessageDef.Send_Msg_C_OpenChest.EquipmentInfo cEquip = null;
            MessageDef.Send_Msg_C_OpenChest cNewbox = new MessageDef.Send_Msg_C_OpenChest();
            cNewbox.type = (int)m_eChestType;

            for ( int i = 0; i < ItemSlots.Length; ++i )
            {
                cEquip = new MessageDef.Send_Msg_C_OpenChest.EquipmentInfo();

                // Slots of grade 1 or lower are sent with index 0 instead of their own index.
                if ( ItemSlots[i].item.Grade <= 1 )
                    cEquip.index = 0;
                else
                    cEquip.index = ItemSlots[i].item.Index;

                cEquip.grade = (int)ItemSlots[i].item.Grade;
                cEquip.main_attr = ItemSlots[i].item.GetMainAttrBinary();
                cEquip.attr = ItemSlots[i].item.GetAttrBinary();
                cEquip.legend_attr = ItemSlots[i].item.GetLegendAttrBinary();
                cEquip.main_attr_type = ItemSlots[i].item.GetMainAttrType();
                cEquip.main_attr_value = ItemSlots[i].item.GetMainAttrValue();

                cNewbox.equipment_list.Add( cEquip );
            }

            GameContext.LoginNetwork.Send( cNewbox );
        }

        // Sprites are chosen last, once m_eChestType is set, whatever the mode.
        UpdateChest();
    }

    //--------------------------------------------------------------------------------------
    bool ChestByGem()
    {
        // Only the balance is checked here; the gems are deducted after confirmation in
        // OnAskResult. Returns false only when the balance is short or the price is not positive.
        if ( GameContext.Options.GemBalance >= m_cParam.Value && m_cParam.Value > 0 )
        {
            MessagePopup.SimpleYesNoMsg( "#MSG_ASK_OPENCHEST_GEM", new MessagePopup.ChoiceCallback( OnAskResult ) );
        }
        else
        {
            MessagePopup.SimpleMsg( "#MSG_CHECK_GEM", true );
            return false;
        }
        return true;
    }
    
    //--------------------------------------------------------------------------------------
    void OnAskResult( int iSelBtn )
    {
        // Only button 1 pays. The gems are deducted, the money display is refreshed, and the panel
        // is replaced by RandomItemPanel with the same kind and mode.
        if ( iSelBtn == 1 )
        {
            GameContext.Options.GemBalance -= m_cParam.Value;

            EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
            this.Hide();
            UiPanel.Show( "RandomItemPanel", m_eChestType, m_eOpenItemType, 3 );
        }
    }

    //--------------------------------------------------------------------------------------
    bool ChestByGold()
    {
        // Unlike gems, gold is deducted at once, with no confirmation, before RandomItemPanel is
        // shown.
        if ( GameContext.Options.CoinCount >= m_cParam.Value && m_cParam.Value > 0 )
        {
            GameContext.Options.CoinCount -= m_cParam.Value;

            EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
            this.Hide();
            UiPanel.Show( "RandomItemPanel", m_eChestType, m_eOpenItemType, 0 );
        }
        else
        {
            MessagePopup.SimpleMsg( "#MSG_CHECK_GOLD", true );
            return false;
        }
        return true;
    }

    //--------------------------------------------------------------------------------------
    bool ChestByKey()
    {
        // Keys follow the gold path: they are deducted at once, with a separate shortage message.
        if ( GameContext.Options.KeyCount >= m_cParam.Value && m_cParam.Value > 0 )
        {
            GameContext.Options.KeyCount -= m_cParam.Value;

            EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
            this.Hide();
            UiPanel.Show( "RandomItemPanel", m_eChestType, m_eOpenItemType, 0 );
        }
        else
        {
            MessagePopup.SimpleMsg( "#MSG_NEEDKEY", true );
            return false;
        }
        return true;
    }

    //--------------------------------------------------------------------------------------
    public void OnClickOneMoreBtn()
    {
        SoundManager.Instance.PlaySND( "ButtonClick", 0f );

        // The full-inventory check runs before the mode check, so any mode can show this message.
        // Only Multiple continues, and it needs at least 10 free slots.
        if ( ItemInventory.Instance.IsFull() )
        {
            MessagePopup.SimpleMsg( "#MSG_INVENTORY_IS_FULL", true );
            return;
        }

        if ( m_eOpenItemType != OpenMode.Multiple )
            return;

        if ( ItemInventory.Instance.GetEmptyCnt() < 10 )
        {
            MessagePopup.SimpleMsg( "#MSG_INVENTORY_IS_FULL", true );
            return;
        }

        // Dispatches on the currency chosen by SetOneMoreCost; any other type does nothing.
        if ( m_iOneMoreCostType == 0 )
        {
            ChestByGold();
        }
        else if ( m_iOneMoreCostType == 1 )
        {
            ChestByGem();
        }
        else if ( m_iOneMoreCostType == 2 )
        {
            ChestByKey();
        }
    }

    //--------------------------------------------------------------------------------------
    public void OnOpenChest()
    {
        // In Single and Repeat the opened-chest tween restarts from the beginning. The reward is
        // then presented according to its category.
        if ( m_eOpenItemType == OpenMode.Single || m_eOpenItemType == OpenMode.Repeat )
        {
            OpenedChestObject.SetActive( true );
            
            OpenedChestObject.GetComponent<UIPlayTween>().resetOnPlay = true;
            OpenedChestObject.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
            OpenedChestObject.GetComponent<UIPlayTween>().Play(true);

            // Event-driven chests skip the local add and save.
            if ( !m_bOnEventOpenChest )
            {
                ItemInventory.Instance.AddItem( m_cItem, false );
                GameContext.Options.SaveGameInfo();
            }

            if ( m_cItem.IsInventoryItem )
            {
                GameObject oAtlas = ResourceLoader.Instance.Load<GameObject>( "Atlas/Atlas_Items", true );
                // If the atlas fails to load, the sprite keeps its current atlas.
                if ( ( null != oAtlas ) )
                    ItemIconSprite.Atlas = oAtlas.GetComponent<UIAtlas>();
                
                // The grade colour tints both the icon frame and the name label.
                ItemIconTint.Color = GameDataTables.Instance.GetGradeColor( m_cItem.Grade );
                ItemIconSprite.SpriteName = m_cItem.DisplayName;

                ItemIconSprite.Color = m_cItem.GetIconColor();
                ItemNameLabel.Color = ItemIconTint.Color;
                ItemNameLabel.Text = m_cItem.GetDisplayName();
                
                ItemDetailPanel.GetComponent<ItemDetailPanel>().SetInfo( m_cItem, false );
            }
            else if ( m_cItem.IsStackable2 )
            {
                GameObject oAtlas = ResourceLoader.Instance.Load<GameObject>( "Atlas/Atlas_Items", true );
                if ( ( null != oAtlas ) )
                    ItemIconSprite.Atlas = oAtlas.GetComponent<UIAtlas>();

                ItemIconTint.Color = GameDataTables.Instance.GetGradeColor( m_cItem.Grade );
                ItemIconSprite.SpriteName = m_cItem.DisplayName;
                ItemIconSprite.Color = m_cItem.GetIconColor();
                ItemNameLabel.Color = ItemIconTint.Color;
                // Stackable rewards show their amount as "+ count" instead of a name, and open no
                // detail panel.
                ItemNameLabel.Text = "+ " + m_cItem.Durability.ToString( "#,0" );
            }
            else if ( m_cItem.IsRepairable )
            {
                GameObject oAtlas = ResourceLoader.Instance.Load<GameObject>( "Atlas/Atlas_Icons", true );
                if ( ( null != oAtlas ) )
                    ItemIconSprite.Atlas = oAtlas.GetComponent<UIAtlas>();

                // A fixed grade-4 tint is used; the item's own grade plays no part for this
                // category.
                ItemIconTint.Color = GameDataTables.Instance.GetGradeColor( 4 );

                SetEtcItemDesc();
            }
            else if ( m_cItem.IsTradeable )
            {
                GameObject oAtlas = ResourceLoader.Instance.Load<GameObject>( "Atlas/Atlas_Skills", true );
                if ( ( null != oAtlas ) )
                    ItemIconSprite.Atlas = oAtlas.GetComponent<UIAtlas>();

                // Tradeable items use the skill atlas with a white tint and do get a detail panel.
                ItemIconTint.Color = Color.white;
                ItemIconSprite.SpriteName = m_cItem.DisplayName;
                ItemIconSprite.Color = m_cItem.GetIconColor();
                ItemNameLabel.Color = ItemIconTint.Color;
                ItemNameLabel.Text = m_cItem.GetDisplayName();

                ItemDetailPanel.GetComponent<ItemDetailPanel>().SetInfo( m_cItem, false );
            }
        }
        else if ( m_eOpenItemType == OpenMode.Multiple )
        {
            // Multiple mode shows and animates every slot and lets each slot apply its item. The
            // cost panel appears half a second later through CoAllOpenBtn.
            SetItemsActive( true );
            SetItemsPlayTween();
            StartCoroutine("CoAllOpenBtn");

            for ( int i = 0; i < ItemSlots.Length; i++ )
            {
                ItemSlots[i].Apply();
            }
        }        
    }

    //--------------------------------------------------------------------------------------
    void SetEtcItemDesc()
    {
        // The cast requires m_cItem to be a CurrencyItem, or it throws. BaseLevel selects the
        // reward icon, and Durability is shown as the amount.
        ItemInventory.CurrencyItem oBox = (ItemInventory.CurrencyItem)m_cItem;
        
        ItemIconSprite.SpriteName = GameDataTables.Instance.GetIconNameWithRewardType( oBox.BaseLevel );
        ItemNameLabel.Color = ItemIconTint.Color;
        ItemNameLabel.Text = "+ " + oBox.Durability.ToString( "#,0" );
    }

    //--------------------------------------------------------------------------------------
    void SetItemsActive( bool bActive )
    {
        for ( int i = 0; i < ItemSlots.Length; i++ )
        {
            ItemSlots[i].gameObject.SetActive( bActive );
        }
    }

    //--------------------------------------------------------------------------------------
    private bool IsAllOpened()
    {
        // Busy marks a slot as opened; an empty slot array counts as all opened.
        for ( int i = 0; i < ItemSlots.Length; i++ )
        {
            if ( !ItemSlots[i].Busy )
                return false;
        }
        return true;
    }

    //--------------------------------------------------------------------------------------
    public void OnClickAllOpenItemBtn()
    {
        // The first press opens every unopened slot and turns the action button into Close. A
        // press once all are open sorts the inventory, notifies listeners and hides the panel.
        if ( m_eOpenItemType != OpenMode.Multiple )
            return;

        SoundManager.Instance.PlaySND( "ButtonClick", 0f );

        if ( !IsAllOpened() )
        {
            for ( int i = 0; i < ItemSlots.Length; i++ )
            {
                if ( false == ItemSlots[i].Busy )
                {
                    ItemSlots[i].OnOpen();
                }
            }

            ActionButtonLabel.Text = GameContext.GetLocalizeString( "#BTNNAME_CLOSE" );
            ActionButtonObject.SetActive( true );       
        }
        else
        {
            ItemInventory.Instance.SortItem();
            
            EventDispatcher.Instance.FireEvent( true, "EVENT_UpdateInventory" );
            EventDispatcher.Instance.FireEvent( true, "EVENT_NotifyCloseRandomItemPanel" );
            this.Hide();
        }        
    }

    public void OnClickOpenBtn()
    {
        // Outside Single and Repeat this only dismisses the detail panel.
        if ( m_eOpenItemType != OpenMode.Single && m_eOpenItemType != OpenMode.Repeat )
        {
            if ( ItemDetailPanel.activeSelf )
            {
                ItemDetailPanel.SetActive( false );
            }
            return;
        }

        SoundManager.Instance.PlaySND( "ButtonClick", 0f );

        // Works in steps. While the opened chest shows, a press hides it and either closes the
        // panel at once for repairable and stackable rewards or opens the detail panel. Once the
        // detail panel is up, the next press sorts, notifies and hides.
        if ( ItemDetailPanel.activeSelf )
        {
            ItemInventory.Instance.SortItem();
            EventDispatcher.Instance.FireEvent( true, "EVENT_UpdateInventory" );
            EventDispatcher.Instance.FireEvent( true, "EVENT_NotifyCloseRandomItemPanel" );
            this.Hide();
        }
        else if ( OpenedChestObject.activeSelf )
        {
            ClosedChestObject.SetActive( false );
            OpenedChestObject.SetActive( false );

            if ( m_cItem.IsRepairable || m_cItem.IsStackable2 )
            {
                ItemInventory.Instance.SortItem();
                EventDispatcher.Instance.FireEvent( true, "EVENT_UpdateInventory" );
                EventDispatcher.Instance.FireEvent( true, "EVENT_NotifyCloseRandomItemPanel" );
                this.Hide();
            }
            else
            {
                ItemDetailPanel.SetActive( true );

                // The legend effect shows only for grade-4 inventory items.
                if ( m_cItem.IsInventoryItem && m_cItem.Grade == 4 )
                    LegendEffectObject.SetActive( true );
                else
                    LegendEffectObject.SetActive( false );
            }
        }
    }

    private void SetItemsPlayTween()
    {
        for ( int i = 0; i < ItemSlots.Length; i++ )
        {
            // Restarts each slot's tween forward from its start.
            ItemSlots[i].GetComponent<UIPlayTween>().resetOnPlay = true;
            ItemSlots[i].GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
            ItemSlots[i].GetComponent<UIPlayTween>().Play(true);
        }
    }

    //--------------------------------------------------------------------------------------
    [System.Diagnostics.DebuggerHiddenAttribute()]
    private IEnumerator CoAllOpenBtn()
    {
        // The cost panel for another batch appears half a second after the reveal begins.
        yield return new WaitForSeconds( 0.5f );
        CostPanelObject.SetActive( true );
    }

    public void OnClickOpenItemBtn( ItemDetailPanel2 cOpenBox )
    {        
        SoundManager.Instance.PlaySND( "ButtonClick", 0f );

        // An opened slot shows its details unless it is a bomb, has no item or holds a repairable
        // reward. An unopened slot is opened, and opening the last one switches the action button
        // to Close.
        if ( cOpenBox.Busy )
        {
            if ( cOpenBox.IsBomb() )
                return;
                        
            if ( cOpenBox.item == null )
                return;

            if ( cOpenBox.item.IsRepairable )
                return;

            ItemDetailPanel.SetActive( true );
            ItemDetailPanel.GetComponent<ItemDetailPanel>().SetInfo( cOpenBox.item, false );
            
            if ( cOpenBox.item.IsInventoryItem && cOpenBox.item.Grade == 4 )
                LegendEffectObject.SetActive(true);
            else
                LegendEffectObject.SetActive(false);
            
        }
        else
        {
            cOpenBox.OnOpen();

            if ( IsAllOpened() )
            {
                ActionButtonLabel.Text = GameContext.GetLocalizeString( "#BTNNAME_CLOSE" );
                ActionButtonObject.SetActive( true );
            }
        }
    }
}
