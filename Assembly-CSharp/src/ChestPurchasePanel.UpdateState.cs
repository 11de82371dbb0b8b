/*
 * Keeps an in-game purchase panel's claim button, cooldown label, count label, icon and price in
 * step with the current item, and runs the checks each purchase button needs before asking for
 * confirmation. OnEnable registers two purchase-notification listeners and then calls UpdateState.
 * UpdateState first picks a state from currentItem.Capacity, then may override it from the
 * date-based purchase record keyed by currentItem.Time. The button handlers stop at the first
 * failed check with a message; otherwise they open a popup whose callback finishes the purchase.
 */
using UnityEngine;
using System;
using MessageDef;



//! 인게임 구입패널
public partial class ChestPurchasePanel : MonoBehaviour
{
	void OnEnable()
	{
		EventDispatcher.Instance.AddListener( "EVENT_NotifyPurchasedSku", new ValueCallback<object>( OnNotifyPurchasedSku ) );
		EventDispatcher.Instance.AddListener( "EVENT_NotifyPurchasedByMaterial", new ValueCallback<object>( OnNotifyPurchasedByMaterial ) );
		// Refreshes on every enable so the panel reflects the options current at the time it
		// opens.
		UpdateState();
	}

	void SetCooldownLabelY( float y )
	{
		Vector3 position = CooldownLabel.gameObject.transform.localPosition;
		CooldownLabel.gameObject.transform.localPosition = new Vector3( position.x, y, position.z );
	}

	void ShowTicketState( int ticketType )
	{
		// The claim button and the expiry label are mutually exclusive here; the stored unix
		// timestamp is shown as local time, for example "2024-01-31 18:00" followed by the
		// localized expired text.
		bool hasTicket = GameContext.Options.HasTicket( ticketType );
		ClaimableObject.SetActive( !hasTicket );
		CooldownLabel.gameObject.SetActive( hasTicket );
		if( hasTicket )
		{
			DateTime expireDateTime = GameContext.UnixTimeStampToLocalTime( GameContext.Options.GetTicketExpireDate( ticketType ) );
			CooldownLabel.Text = expireDateTime.ToString( "yyyy-MM-dd HH:mm" ) + " " + GameContext.GetLocalizeString( "#EXPIRED" );
		}
	}

	void UpdateState()
	{
		// With no item, only the claim object is shown and the icon, price and info updates at the
		// end are skipped.
		if( currentItem == null )
		{
			ClaimableObject.SetActive( true );
			return;
		}

		GameObject cooldownObject = CooldownLabel.gameObject;
		int sku = currentItem.Capacity;

		if( sku == 1 )
		{
			ClaimableObject.SetActive( !MonetizationManager.Instance.HasNoAds() );
			CooldownLabel.Text = GameContext.GetLocalizeString( "#MSG_PURCHASED" );
			cooldownObject.SetActive( true );
		}
		else if( sku == 9 || sku == 18 )
		{
			ShowTicketState( 1 );
		}
		else if( sku == 10 )
		{
			int slotCount = GameContext.Options.ItemSlot;
			// Worked example: 30 or more slots shows the fixed "3" count, hides the claim and
			// raises the label to y 70; 25 slots gives 25 / 10 = 2 by integer division, keeps the
			// claim and puts the label at y 25; 0 hides the label.
			if( slotCount >= 30 )
			{
				ClaimableObject.SetActive( false );
				cooldownObject.SetActive( true );
				SetCooldownLabelY( 70f );
				CooldownLabel.Text = "3" + GameContext.GetLocalizeString( "#COUNT" ) + " " + GameContext.GetLocalizeString( "#MSG_PURCHASED" );
			}
			else if( slotCount > 0 )
			{
				ClaimableObject.SetActive( true );
				cooldownObject.SetActive( true );
				SetCooldownLabelY( 25f );
				CooldownLabel.Text = ( slotCount / 10 ) + GameContext.GetLocalizeString( "#COUNT" ) + " " + GameContext.GetLocalizeString( "#MSG_PURCHASED" );
			}
			else
			{
				ClaimableObject.SetActive( true );
				cooldownObject.SetActive( false );
			}
		}
		else if( sku == 15 || sku == 17 )
		{
			ShowTicketState( 2 );
		}
		else
		{
			ClaimableObject.SetActive( true );
		}

		// This block runs after the Capacity branch and can override its claim and label choices,
		// since it sets the claim active first.
		if( currentItem.Time > 0 )
		{
			ForwardingFacade info = GameContext.Options.GetDateContentsInfo( currentItem.Time );
			if( info != null )
			{
				int count = info.IntValue;
				ClaimableObject.SetActive( true );

				// ResourceLevel 1 resets the count daily and 3 monthly; any other value shows the
				// stored count without ever hiding the claim. With Workers 3 and a stored count of
				// 3 inside the period, the claim hides and "( 3 / 3 )" shows; once the period is
				// over it reads "( 0 / 3 )".
				bool hasPeriod = currentItem.ResourceLevel == 1 || currentItem.ResourceLevel == 3;
				if( hasPeriod )
				{
					bool periodOver = currentItem.ResourceLevel == 1
						? GameDataTables.Instance.IsOverDay( info.LongValue, 1 )
						: GameDataTables.Instance.IsOverMonth( info.LongValue, 1 );

					if( periodOver )
					{
						count = 0;
					}
					else if( currentItem.Workers <= count )
					{
						ClaimableObject.SetActive( false );
					}
				}
				CountLabel.Text = string.Format( "( {0} / {1} )", count, currentItem.Workers );
			}
			else
			{
				ClaimableObject.SetActive( true );
				CountLabel.Text = string.Format( "( 0 / {0} )", currentItem.Workers );
			}

			// The cooldown label is shown exactly when the claim is hidden, replacing whatever the
			// Capacity branch set.
			bool canBuy = ClaimableObject.activeSelf;
			cooldownObject.SetActive( !canBuy );
			if( !canBuy )
			{
				CooldownLabel.Text = GameContext.GetLocalizeString( "#MSG_PURCHASED" );
			}
		}

		// Icon and price follow the claim object's own active flag, so they vanish whenever buying
		// is blocked.
		IconSprite.gameObject.SetActive( ClaimableObject.activeSelf );
		priceLabel.gameObject.SetActive( ClaimableObject.activeSelf );
		InfoObject.SetActive( currentItem.Category.Length > 0 );
	}

    void OnGetItemsByKey()
    {
        // Checks run in order: inventory space, then that KeyCount covers the cost in
        // currentItem.Iron.
        if( ItemInventory.Instance.IsFull() )
        {
            MessagePopup.SimpleMsg( "#MSG_INVENTORY_IS_FULL", true );
            return;
        }

        if( GameContext.Options.KeyCount < currentItem.Iron )
        {
            MessagePopup.SimpleMsg( "#MSG_NEEDKEY", true );
            return;
        }


        MessagePopup.SimpleYesNoMsg("#MSG_ASK_GETITEMSBYKEY", new MessagePopup.ChoiceCallback( OnAskGetItemsByKeyResult));
    }

	void OnCostume()
	{
		ItemData itemData = null;
		// The first bonus id must exist in the item table; its MaxDurability is then compared to
		// RewardStage and shown as the required level.
		if( !GameDataTables.Instance.ItemsById.TryGetValue( currentItem.Bonuses[0], out itemData ) )
		{
			MessagePopup.SimpleMsg( "#MSG_ERROR", true );
			return;
		}

		if( GameContext.Options.RewardStage < itemData.MaxDurability )
		{
			MessagePopup.SimpleMsgWithoutLocalize( string.Format( GameContext.GetLocalizeString( "#MSG_EQUIP_LEVEL" ), itemData.MaxDurability ), true );
			return;
		}

		if( ItemInventory.Instance.IsFull() )
		{
			MessagePopup.SimpleMsg( "#MSG_INVENTORY_IS_FULL", true );
			return;
		}

		if( GameContext.Options.GemBalance < currentItem.Iron )
		{
			MessagePopup.SimpleMsg( "#MSG_CHECK_GEM", true );
			return;
		}

		string question = string.Format( GameContext.GetLocalizeString( "#MSG_ASK_COSTUME" ), GameDataTables.Instance.GetItemName( currentItem.Bonuses[0] ) );
		MessagePopup.AskCostMsgNoLocalize( question, currentItem.Iron, 0, new MessagePopup.ChoiceCallback( OnAskCostumeResult ) );
	}

	void OnChestHighProtectiveGear()
	{
		// Requires RewardStage 500, inventory space, Stone equal to 4 and enough coins, in that
		// order.
		if( GameContext.Options.RewardStage < 500 )
		{
			MessagePopup.SimpleMsg( "#MSG_CHESTHIGH_LEVEL", true );
			return;
		}

		if( ItemInventory.Instance.IsFull() )
		{
			MessagePopup.SimpleMsg( "#MSG_INVENTORY_IS_FULL", true );
			return;
		}

		if( currentItem.Stone != 4 )
		{
			MessagePopup.SimpleMsg( "#MSG_ERROR", true );
			return;
		}

		if( GameContext.Options.CoinCount < currentItem.Iron )
		{
			MessagePopup.SimpleMsg( "#MSG_CHECK_GOLD", true );
			return;
		}

		// The cost is formatted with thousands separators, for example 1500 as "1,500".
		string question = string.Format( GameContext.GetLocalizeString( "#MSG_ASK_CEHCKHIGHPROTECTIVEGEARBYGOLD" ), currentItem.Iron.ToString( "#,0" ) );
		MessagePopup.SimpleYesNoMsgWithoutLocalize( question, new MessagePopup.ChoiceCallback( OnAskResultChestHighProtectiveGear ) );
	}

	public void OnPurchaseGemMonthy()
	{
		ForwardingFacade info = GameContext.Options.GetDateContentsInfo( currentItem.Time );
		// Blocks only when a record exists and the month has not passed; with no record the
		// purchase goes ahead using Description as the product id.
		if( info != null && GameDataTables.Instance.IsOverMonth( info.LongValue, 1 ) == false )
		{
			MessagePopup.SimpleMsg("#MSG_ONE_PER_MONTH", true);
			return;
		}

		MonetizationManager.Instance.Purchase( currentItem.Description );
	}

}
