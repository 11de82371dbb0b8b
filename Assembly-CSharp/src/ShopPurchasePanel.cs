/*
 * Sets up a chest purchase panel with title, description, price and currency, and on a click
 * checks inventory space and balance before opening RandomItemPanel. Init must run first, since it
 * sets the cost, currency type, chest kind and open mode that the click handlers read. Gold pays
 * at once and only for the two Chest_ForMake kinds; gems are only for other kinds and wait for a
 * yes/no confirmation.
 */
using System;
using UnityEngine;

public class ShopPurchasePanel : MonoBehaviour {
	public UISprite TitleText;
	public UISprite SubtitleText;
	public UILabel DescriptionText;
	public UISprite CurrencyName;
	public UILabel PriceLabel;
	private int costType;
	
	/// <summary>
	/// Rejects any chest kind other than the two make chests, and rejects a zero or negative cost
	/// as well as a short balance.
	/// </summary>
	private bool ChestByGold () {
		if ( shopType != ItemSlot.SlotKind.Chest_ForMakeWeapon && shopType != ItemSlot.SlotKind.Chest_ForMakeArmor ) {
			return false;
		}
		
		if ( GameContext.Options.CoinCount < cost.Value || cost.Value <= 0 ) {
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD",true);
			return false;
		}

		// Coins are taken before the panel opens, and the money display is refreshed through the
		// event.
		GameContext.Options.CoinCount -= cost.Value;
		EventDispatcher.Instance.FireEvent(false,"EVENT_UpdateMoney");

		if ( openMode == ChestPanel.OpenMode.Multiple ) {
			// Multiple passes 0 as the third argument here, while the gem path passes 3.
			UiPanel.Show ("RandomItemPanel",( object ) shopType, ( object ) openMode, ( object ) 0);
		} else if ( openMode == ChestPanel.OpenMode.Single ) {
			UiPanel.Show ("RandomItemPanel",( object ) shopType, ( object ) openMode, ( object ) null);
		}
		return true;
	}
	
	/// <summary>
	/// Called by the yes/no popup; only a result of 1 spends gems and opens the chest.
	/// </summary>
	private void OnAskResult (int a) {
		if ( a == 1 ) {
			GameContext.Options.GemBalance -= cost.Value;
			EventDispatcher.Instance.FireEvent (false,"EVENT_UpdateMoney");
			
			if ( openMode == ChestPanel.OpenMode.Multiple ) {
				UiPanel.Show ("RandomItemPanel",( object ) shopType, ( object ) openMode, ( object ) 3);
			} else if ( openMode == ChestPanel.OpenMode.Single ) {
				UiPanel.Show ("RandomItemPanel",( object ) shopType, ( object ) openMode, ( object ) null);
			}
		}
	}
	
	private ProtectedInt cost = new ProtectedInt (0);
	private ItemSlot.SlotKind shopType = ItemSlot.SlotKind.Chest_ForMakeWeapon;
	private ChestPanel.OpenMode openMode = ChestPanel.OpenMode.Single;
    
    public void Init (string head,string contents,string btntitle,int type,int gold,ItemSlot.SlotKind sType,ChestPanel.OpenMode sCategory) {
		costType = type;
        cost.Value = gold;
        shopType = sType;
		openMode = sCategory;
		TitleText.textKey = head;
		SubtitleText.textKey = contents;
		DescriptionText.text = btntitle;
		
		// A type other than 0 or 1 leaves the currency name and price label unchanged.
		switch ( type ) {
			case 0 :
				CurrencyName.textKey = "gold";
				// "#,0" adds group separators, so 12500 shows as 12,500 in an English culture.
				PriceLabel.text = gold.ToString ("#,0");
				PriceLabel.texture = GameDataTables.GoldColor;
				break;
				
			case 1 :
				CurrencyName.textKey = "gem";
				PriceLabel.text = gold.ToString ("#,0");
				PriceLabel.texture = GameDataTables.BlueColor;
				break;
		}
	}
	
	public bool OnClickBtn () {
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);

		if ( ItemInventory.Instance.IsFull () ) {
			MessagePopup.SimpleMsg ("#MSG_INVENTORY_IS_FULL", true);
			return false;
		}
		
		// Opening several at once needs at least 10 empty slots, not just one.
		if ( openMode == ChestPanel.OpenMode.Multiple && ItemInventory.Instance.GetEmptyCnt () < 10 ) {
			MessagePopup.SimpleMsg ("#MSG_INVENTORY_IS_FULL", true);
			return false;
		}
		
		switch ( costType ) {
			case 0 :
				return ChestByGold ();
				
			case 1 :
				return ChestByGem ();
		}
		
		// Any other cost type fails without spending anything.
		return false;
	}
	
	private bool ChestByGem () {
		if ( shopType == ItemSlot.SlotKind.Chest_ForMakeWeapon || shopType == ItemSlot.SlotKind.Chest_ForMakeArmor ) {
			return false;
		}

		if ( GameContext.Options.GemBalance < cost.Value || cost.Value <= 0 ) {
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM",true);
			return false;
		}

		// Returns true once the question is shown, before the player answers; gems are spent later
		// in OnAskResult.
		MessagePopup.SimpleYesNoMsg("#MSG_ASK_OPENCHEST_GEM",new MessagePopup.ChoiceCallback (OnAskResult));
		return true;
	}

}
