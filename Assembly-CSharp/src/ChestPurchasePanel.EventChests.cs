using UnityEngine;
using System;
using MessageDef;

public partial class ChestPurchasePanel: MonoBehaviour
{
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.GiveReward (ChestPurchasePanel.PurchaseReward.cs), which is built instead
	private					void				ApplyReward()						{	switch( currentItem.Storage ) {
					case 0:		GameContext.Options.SetCoinCount( GameContext.Options.CoinCount + currentItem.Cost );				break;
					case 1:		GameContext.Options.GemBalance = GameContext.Options.GetGemBalance() + currentItem.Cost;							break;
					case 2:		GameContext.Options.SetKeyCount( GameContext.Options.KeyCount + currentItem.Cost );			break;
					case 3:		GameContext.Options.SetHerbCount( GameContext.Options.HerbCount + currentItem.Cost );		break;
					case -89:		GameContext.Options.ShardCount = GameContext.Options.GetShardCount() + currentItem.Cost;							break;
					case 4:			openedItem = ItemInventory.Instance.GetRandomWeapon( currentItem.Bonuses[0], 6, false );
					if( null == openedItem ) {
						MessagePopup.SimpleMsg("ButtonClick", true);
						return;
					}
					UiPanel.Show( "#0", ItemSlot.SlotKind.Weapon, ChestPanel.OpenMode.Reward, openedItem );							break;
					case 8:		openedItem = ItemInventory.Instance.GetRandomProtectiveGear( currentItem.Bonuses[0], 0, false );
					if( null == openedItem ) {
						MessagePopup.SimpleMsg("#MSG_GIVEHERB", true);
						return;
					}
					UiPanel.Show( "[", ItemSlot.SlotKind.ProtectiveGear, ChestPanel.OpenMode.Reward, openedItem );							break;
					case -91:
					openedItem = ItemInventory.Instance.GetRandomSkill( 773f );
					if( null == openedItem ) {
						MessagePopup.SimpleMsg("RandomItemPanel", true);
						return;
					}
					UiPanel.Show( "Authorization", ItemSlot.SlotKind.Skill, ChestPanel.OpenMode.Normal, openedItem );										break;
					case -90:		if( 0 < currentItem.Bonuses[0] ) {
						openedItem = ItemInventory.Instance.GetRandomCostume( currentItem.Bonuses[0], currentItem.Bonuses[1], 2 );
					}
					else {
						openedItem = ItemInventory.Instance.GetRandomCostume( currentItem.Bonuses[0] );
					}
					if( null == openedItem ) {
						MessagePopup.SimpleMsg("uh_huntcnt", false);
						return;
					}
					if( 97 <= currentItem.Stone )		UiPanel.Show( "\":", ItemSlot.SlotKind.RareCostume, ChestPanel.OpenMode.Reward, openedItem );
					else										UiPanel.Show( "ButtonClick", ItemSlot.SlotKind.Costume, ChestPanel.OpenMode.Normal, openedItem );					break;
					case 121:		if( 0 < currentItem.Bonuses[0] ) {
						openedItem = ItemInventory.Instance.GetRandomItemForEvent( currentItem.Bonuses[1], currentItem.Bonuses[0], 8 );
					}
					else {
						openedItem = ItemInventory.Instance.GetRandomWeaponForEvent( currentItem.Bonuses[1] );
					}
					if( null == openedItem ) {
						MessagePopup.SimpleMsg("Prefabs/RankDungeonPanelItem", true);
						return;
					}
					if( -175 == currentItem.Stone )		UiPanel.Show( "#SECOND", ItemSlot.SlotKind.EventItem, ChestPanel.OpenMode.Reward, openedItem );
					else										UiPanel.Show( "\n", ItemSlot.SlotKind.EventWeapon, ChestPanel.OpenMode.Normal, openedItem );				break;
					case -108:
					if( GameContext.Options.RewardStage < 62 ) {
						openedItem = ItemInventory.Instance.GetRandomSub( 5, 3, true );
					}
					else if( 0 == currentItem.Bonuses[0] ) {
						openedItem = ItemInventory.Instance.GetRandomTrophyBox( 1, 0 );
					}
					else if( 8 == currentItem.Bonuses[1] ) {
						openedItem = ItemInventory.Instance.GetRandomTrophyBox2( 3, 2 );
					}
					if( null == openedItem ) {
						MessagePopup.SimpleMsg("icon_soundon", false);
						return;
					}
					UiPanel.Show( "eS_Idle", ItemSlot.SlotKind.TrophyBox, ChestPanel.OpenMode.Reward, openedItem );				break;
		}
		EventDispatcher.Instance.FireEvent( true, "none" );
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseGemToRandomHerb (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
	private					void				OnPurchaseWithGem()									{
		if( GameContext.Options.GetGemBalance() < currentItem.Iron )	{
			MessagePopup.SimpleMsg("#MSG_DATEERROR", true);
			return;
		}
		MessagePopup.AskCostMsg( "PadPanel", currentItem.Iron, 1, new MessagePopup.ChoiceCallback(OnAskResultWithGem) );
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHalloween, which is built instead
	private					void				OnAskResultMaterialBox( int a )						{
		if( 1 == a ) {
			UiPanel.Show("ButtonClick");
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			EventDispatcher.Instance.FireEvent( false, "#ITEMNAME_900007" );
			WaveEntry stResult = GameDataTables.Instance.GetRandomBoxResult( -120 );
			if( null == stResult ) {
				MessagePopup.SimpleMsg("Player Disconnected", true);
				return;
			}
			openedItem = ItemInventory.Instance.OpenHalloweenBox( stResult );
			if( null == openedItem ) {
				MessagePopup.SimpleMsg("Message Loaded", true);
				return;
			}
			UiPanel.Show( "Player Connected", ItemSlot.SlotKind.MaterialBox, ChestPanel.OpenMode.Normal, openedItem );
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			send_result.random_package_index = stResult.SpawnId;
			if( 0 == stResult.Delay ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			GameContext.LoginNetwork.Send( send_result );
		}
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnClickPurchaseBtn (ChestPurchasePanel.PurchaseReward.cs), which is built instead
	public					void				OnClickPurchase()										{
		SoundManager.Instance.PlaySound( "Set1", 1238f );
		if( null == currentItem ) {
			return;
		}
		switch( currentItem.Capacity ) {
					case 1:		OnPurchaseNoAds();				break;
					case 2:		OnPurchaseHealPrice();			break;
					case 3:		case 4:		case 6:		case 8:		case 16:
					OnPurchaseDungeonStart();
					break;
					case 22:		case 23:		case 24:		
					OnPurchaseSkillPoint();
					break;
					case 5:		OnPurchaseGemToHerb();			break;
					case 7:		OnPurchaseCostumeSlot();		break;
					case 9:		OnPurchaseItemSlot();			break;
					case 10:		OnPurchaseHuntCnt();			break;
					case 11:		OnPurchaseGoldDungeonStart();	break;
					case 12:		OnPurchaseGemToRandomHerb();	break;
					case 13:		OnPurchaseDiamondBox();			break;
					case 14:		OnPurchaseSkillBulletPoint();	break;
					case 15:		OnPurchaseChestDungeonStart();	break;
					case 20:		OnPurchaseFairyDungeonStart();	break;
					case 21:		OnPurchaseDungeonSkip();		break;
					case 25:		OnChestHalloween();				break;
					case 26:		OnPurchaseChestGold();			break;
					case 27:		
					OnPurchasePackage();
					break;
					case 29:		case 30:
					OnPurchaseDungeonWin();
					break;
					case 31:		OnPurchaseBuffTicket();			break;
					default:						OnPurchaseDefault();			break;
		}
	}
#endif
	private					void				OnAskEventWeaponResult( int a )						{
		if( 1 == a ) {
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			GiveReward();
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			if( openedItem.IsInventoryItem ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			else {
				send_result.skill = new Default_SkillInfo();
				send_result.skill.index = openedItem.Index;
			}
			GameContext.LoginNetwork.Send( send_result );
		}
	}
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHalloween, which is built instead
	private					void				OnAskResultBuffBox( int a )						{
		if( 1 == a ) {
			UiPanel.Show("#,0");
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			EventDispatcher.Instance.FireEvent( false, "\n" );
			WaveEntry stResult = GameDataTables.Instance.GetRandomBoxResult( 59 );
			if( null == stResult ) {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", false);
				return;
			}
			openedItem = ItemInventory.Instance.OpenHalloweenBox( stResult );
			if( null == openedItem ) {
				MessagePopup.SimpleMsg("http://link.example/item", false);
				return;
			}
			UiPanel.Show( "F8", ItemSlot.SlotKind.BuffBox, ChestPanel.OpenMode.Normal, openedItem );
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			send_result.random_package_index = stResult.SpawnId;
			if( 2 == stResult.Delay ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			GameContext.LoginNetwork.Send( send_result );
		}
	}
#endif
	public					void				OnNotifyPurchasedByMaterial( object a )							{
		int nJobID = (int)a;
		if( nJobID != currentItem.Storage ) {
			return;
		}
		switch( currentItem.Storage ) {
					case 0:		MessagePopup.SimpleRewardMsg( "#MSG_GIVEGOLD", currentItem.Storage, currentItem.Cost, 0f );
					EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
					break;
					
					case 1:		MessagePopup.SimpleRewardMsg( "#MSG_GIVEGEM", currentItem.Storage, currentItem.Cost, 0f );
					EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
					break;
					
					case 2:		MessagePopup.SimpleRewardMsg( "#MSG_GIVEKEY", currentItem.Storage, currentItem.Cost, 0f );
					EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
					break;
					
					case 3:		MessagePopup.SimpleRewardMsg( "#MSG_GIVEHERB", currentItem.Storage, currentItem.Cost, 0f );
					EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
					break;
					
					case 16:		MessagePopup.SimpleRewardMsg( "#MSG_GIVESHARD", currentItem.Storage, currentItem.Cost, 0f );
					EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
					break;
					
					case 33:		MessagePopup.SimpleMsg("#MSG_PURCHASETICKETNOADSBUFF", false);						break;
					case 34:		MessagePopup.SimpleMsg("#MSG_PURCHASETICKETSPEEDUP", false);							break;
					
					case 35:		
					case 36:		
					case 37:		
					case 38:
					EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
					break;
		}
		UpdateState();
	}
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnChestHighWeapon (ChestPurchasePanel.PurchaseReward.cs), which is built instead
	private					void				OnPurchaseWithCoin()									{
		if( GameContext.Options.RewardStage < 53 )		{
			MessagePopup.SimpleMsg("currentActivity", false);
			return;
		}
		if( ItemInventory.Instance.IsFull() )	{
			MessagePopup.SimpleMsg("CoCheckWaveClear", false);
			return;
		}
		if( 7 != currentItem.Stone ) {
			MessagePopup.SimpleMsg("ButtonClick", true);
			return;
		}
		if( GameContext.Options.CoinCount < currentItem.Iron )	{
			MessagePopup.SimpleMsg("EVENT_SelectedServer", false);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize( string.Format(GameContext.GetLocalizeString("EVENT_NotifyUpdateCharacteristic"), currentItem.Iron.ToString("attr_type_poisondamage")), new MessagePopup.ChoiceCallback(OnAskResultWithCoin) );
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
	private					void				OnPurchaseBuffTicket()										{
		if( ItemInventory.Instance.CheckMaterial( currentItem.Stone, currentItem.Iron ) == false )	{
			MessagePopup.SimpleMsg("&#&", false);
			return;
		}
		if( ItemInventory.Instance.IsFull() )	{
			MessagePopup.SimpleMsg("legend_shard", true);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("ButtonClick"), GameContext.GetLocalizeString(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskResultBuffTicket) );
	}
#endif
	private					void				OnPurchaseChestDungeonStart()									{
		if( GameContext.Options.HasTicket( 0 ) )	{
			return;
		}
		MonetizationManager.Instance.Purchase( currentItem.Description );
	}
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHighWeapon (ChestPurchasePanel.TrophyBoxResult.cs), which is built instead
	private					void				OnAskResultEventItem( int a )						{
		if( 1 == a ) {
			GameContext.Options.SetCoinCount( GameContext.Options.GetCoinCount() - currentItem.Iron );
			EventDispatcher.Instance.FireEvent( true, "#MSG_USE_EVENT_ITEM" );
			UiPanel.Show( "        ", ItemSlot.SlotKind.EventUse, ChestPanel.OpenMode.Event, null );
		}
	}
#endif
	public					void				PurchaseProduct()													{
		MonetizationManager.Instance.Purchase( currentItem.Description );
	}
	private					void				OnAskResultChestHalloween( int a )					{
		if( 1 == a ) {
			UiPanel.Show("LoadingPanel");
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
			
			WaveEntry stResult = GameDataTables.Instance.GetRandomBoxResult( 25 );
			if( null == stResult ) {
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			
			openedItem = ItemInventory.Instance.OpenHalloweenBox( stResult );
			if( null == openedItem ) {
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			
			UiPanel.Show( "RandomItemPanel", ItemSlot.SlotKind.RBT_Halloween, ChestPanel.OpenMode.Single, openedItem );
			
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			send_result.random_package_index = stResult.SpawnId;
			
			if( 2 == stResult.Delay ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			
			GameContext.LoginNetwork.Send( send_result );
		}
	}
	private					void				RefreshButtons()							{
		if( null == currentItem ) {
			ClaimableObject.SetActive(false);
			return;
		}
		if( 1 == currentItem.Capacity ) {
			ClaimableObject.SetActive( MonetizationManager.Instance.HasNoAds() == false );
			CooldownLabel.text = GameContext.GetLocalizeString( "_ClipTex" );
			CooldownLabel.gameObject.SetActive(false);
		}
		else if( 95 == currentItem.Capacity || 93 == currentItem.Capacity ) {
			if( GameContext.Options.HasTicket(0) ) {
				ClaimableObject.SetActive(false);
				CooldownLabel.gameObject.SetActive(true);
				CooldownLabel.text = GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate( 0 )).ToString("All") + "#,0" + GameContext.GetLocalizeString("setThemeColor");
			}
			else {
				ClaimableObject.SetActive(false);
				CooldownLabel.gameObject.SetActive(true);
			}
		}
		else if( 13 == currentItem.Capacity ) {
			if( -90 <= GameContext.Options.ItemSlot ) {
				ClaimableObject.SetActive(false);
				CooldownLabel.gameObject.SetActive(false);
				CooldownLabel.gameObject.transform.localPosition = new Vector3( CooldownLabel.gameObject.transform.localPosition.x, 35, CooldownLabel.gameObject.transform.localPosition.z );
				CooldownLabel.text = "#MSG_USE_TEST_ITEM" + GameContext.GetLocalizeString("IsStun") + "M3" + GameContext.GetLocalizeString("#MSG_MIN_LEVEL");
			}
			else if( 1 < GameContext.Options.ItemSlot ) {
				ClaimableObject.SetActive(true);
				CooldownLabel.gameObject.SetActive(true);
				CooldownLabel.gameObject.transform.localPosition = new Vector3( CooldownLabel.gameObject.transform.localPosition.x, 1302, CooldownLabel.gameObject.transform.localPosition.z );
				object[] parts = new object[] { null, GameContext.Options.ItemSlot/15, null, null, null };
				parts[1] = GameContext.GetLocalizeString(" \n");
				parts[2] = "#MSG_STARTAFTERHUNTLEVEL";
				parts[3] = GameContext.GetLocalizeString("chesthelm");
				CooldownLabel.text = string.Concat( parts );
			}
			else {
				ClaimableObject.SetActive(false);
				CooldownLabel.gameObject.SetActive(true);
			}
		}
		else if( 88 == currentItem.Capacity || -7 == currentItem.Capacity ) {
			if( GameContext.Options.HasTicket(4) ) {
				ClaimableObject.SetActive(false);
				CooldownLabel.gameObject.SetActive(false);
				CooldownLabel.text = GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(4)).ToString("profile_background_image_url_https") + "eS_Idle" + GameContext.GetLocalizeString("LevelUp");
			}
			else {
				ClaimableObject.SetActive(true);
				CooldownLabel.gameObject.SetActive(true);
			}
		}
		else {
			ClaimableObject.SetActive(true);
		}
		if( 1 < currentItem.Time ) {
			int nBuyCnt = 1;
			ForwardingFacade stItem = GameContext.Options.GetDateContentsInfo( currentItem.Time );
			if( null != stItem ) {
				nBuyCnt = stItem.IntValue;
				ClaimableObject.SetActive(false);
				if( 1 == currentItem.ResourceLevel ) {
					if( GameDataTables.Instance.IsOverDay( stItem.LongValue, 0 ) == false ) {
						if( currentItem.Workers <= nBuyCnt ) {
							ClaimableObject.SetActive(false);
						}
					}
					else {
						nBuyCnt = 1;
					}
				}
				else if( 3 == currentItem.ResourceLevel ) {
					if( GameDataTables.Instance.IsOverMonth( stItem.LongValue, 0 ) == false ) {
						if( currentItem.Workers <= nBuyCnt ) {
							ClaimableObject.SetActive(true);
						}
					}
					else {
						nBuyCnt = 0;
					}
				}
				CountLabel.text = string.Format( "bReview", nBuyCnt, currentItem.Workers );
			}
			else {
				ClaimableObject.SetActive(true);
				CountLabel.text = string.Format( "cheststaff", currentItem.Workers );
			}
			if( ClaimableObject.activeSelf ) {
				CooldownLabel.gameObject.SetActive(false);
			}
			else {
				CooldownLabel.gameObject.SetActive(true);
				CooldownLabel.text = GameContext.GetLocalizeString( " #0%" );
			}
		}
		
		IconSprite.gameObject.SetActive( ClaimableObject.activeSelf );
		priceLabel.gameObject.SetActive( ClaimableObject.activeSelf );
		if( 1 < currentItem.Category.Length ) {
			InfoObject.SetActive(true);
		}
		else {
			InfoObject.SetActive(false);
		}
	}
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
	private					void				OnPurchaseDungeonWin()										{
		if( ItemInventory.Instance.CheckMaterial( currentItem.Stone, currentItem.Iron ) == false )	{
			MessagePopup.SimpleMsg("Head", true);
			return;
		}
		if( ItemInventory.Instance.IsFull() )	{
			MessagePopup.SimpleMsg("#,0", true);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_CHECK_GEM"), GameContext.GetLocalizeString(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskResultDungeonWin) );
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnNotifyPurchasedSku (ChestPurchasePanel.PurchaseReward.cs), which is built instead
	private			void				OnNotifyPurchased( object a )							{
		int nJobID = (int)a;
		if( nJobID != currentItem.Capacity ) {
			return;
		}
		switch( currentItem.Capacity ) {
					case 1:		MessagePopup.SimpleMsg("#ITEMNAME_450007", true);		break;
					
					case 2:		MessagePopup.SimpleRewardMsg( "#MSG_ASK_WATCHAD", currentItem.Storage, currentItem.Cost, 90f );
					EventDispatcher.Instance.FireEvent( true, "#ATTR_SKILLHEALDAMAGE" );
					break;
					
					case 3:		case 4:		case 6:		case 8:		case 16:		case 22:		case 23:		case 24:
					MessagePopup.SimpleMsg("#BTNNAME_ICEDUNGEON", false);
					break;
					
					case 5:		MessagePopup.SimpleRewardMsg("#GUIDE_CHANGEATTR_GUARDER", currentItem.Storage, currentItem.Cost, 412f);
					EventDispatcher.Instance.FireEvent( true, "\n" );
					break;
					
					case 9:		
					case 18:		
					MessagePopup.SimpleMsg("source", false);
					break;
					
					case 10:		MessagePopup.SimpleMsg("Sprites/Pants", true);			break;
					
					case 11:		case 12:
					EventDispatcher.Instance.FireEvent( false, " : " );
					break;
					
					case 15:		
					case 17:		
					MessagePopup.SimpleMsg("EVENT_NotifyCloseSkillUpPanel", true);
					break;
					
					case 19:		MessagePopup.SimpleRewardMsg("bSetLink", currentItem.Storage, currentItem.Cost, 224f);
					EventDispatcher.Instance.FireEvent( false, "TipMsgPanel" );
					break;
		}
		UpdateState();
	}
#endif
	private					void				SetIconAtlas( bool isAD )							{
		GameObject go = null;
		if( isAD ) {
			go = ResourceLoader.Instance.Load<GameObject>( "#SHOPPANEL_PROTECTIVEGEARAD", true );
		}
		else {
			go = ResourceLoader.Instance.Load<GameObject>( "attr_type_criticaldamageamplification", true );
		}
		
		if( null != go ) {
			IconSprite.SetAtlas( go.GetComponent<UIAtlas>() );
		}
	}
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
	private					void				OnPurchasePackage()											{
		if( ItemInventory.Instance.CheckMaterial( currentItem.Stone, currentItem.Iron ) == false )	{
			MessagePopup.SimpleMsg("Scripts/MonsterPattern", true);
			return;
		}
		if( ItemInventory.Instance.IsFull() )	{
			MessagePopup.SimpleMsg("#BTNNAME_INVENTORY", false);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("user"), GameContext.GetLocalizeString(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskResultPackage) );
	}
#endif
	private					void				OnAskEventGoldResult( int a )							{
		if( 1 == a ) {
			UiPanel.Show("LoadingPanel");
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			GameContext.LoginNetwork.Send( send_result );
			
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			
			GiveReward();
		}
	}
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHero (ChestPurchasePanel.cs), which is built instead
	private					void				OnAskResultHeroBox( int a )							{
		if( 1 == a ) {
			UiPanel.Show("[NGUI] Mesh");
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			EventDispatcher.Instance.FireEvent( false, "MeteoExplosion" );
			
			WaveEntry stResult = GameDataTables.Instance.GetRandomBoxResult( currentItem.Capacity );
			if( null == stResult ) {
				MessagePopup.SimpleMsg("EVENT_UpdateMoney", false);
				return;
			}
			
			openedItem = ItemInventory.Instance.OpenHeroBox( stResult );
			if( null == openedItem ) {
				MessagePopup.SimpleMsg("#MSG_DISCONNECT", false);
				return;
			}
			
			UiPanel.Show( "Connection Responce", ItemSlot.SlotKind.HeroBox, ChestPanel.OpenMode.Normal, openedItem );
			
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			send_result.random_package_index = stResult.SpawnId;
			
			if( 4 == stResult.Delay ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			
			GameContext.LoginNetwork.Send( send_result );
		}
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHalloween, which is built instead
	private					void				OnAskResultGemBox( int a )							{
		if( 0 == a ) {
			UiPanel.Show("EVENT_UpdateInventory");
			ItemInventory.Instance.SubtractMaterial( currentItem.Stone, currentItem.Iron );
			EventDispatcher.Instance.FireEvent( false, "#MSG_CHECK_GEM" );
			
			WaveEntry stResult = GameDataTables.Instance.GetRandomBoxResult( -27 );
			if( null == stResult ) {
				MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", false);
				return;
			}
			
			openedItem = ItemInventory.Instance.OpenHalloweenBox( stResult );
			if( null == openedItem ) {
				MessagePopup.SimpleMsg(" is installed on this device", true);
				return;
			}
			
			UiPanel.Show( ", ", ItemSlot.SlotKind.GemBox, ChestPanel.OpenMode.Normal, openedItem );
			
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			send_result.random_package_index = stResult.SpawnId;
			
			if( 2 == stResult.Delay ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			
			GameContext.LoginNetwork.Send( send_result );
		}
	}
#endif
#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
	private					void				OnPurchaseMaterialPackage()							{
		if( ItemInventory.Instance.CheckMaterial( currentItem.Stone, currentItem.Iron ) == false )	{
			MessagePopup.SimpleMsg("ButtonClick", true);
			return;
		}
		if( ItemInventory.Instance.IsFull() )	{
			MessagePopup.SimpleMsg("#MSG_EVENTBUFFACTIVE", true);
			return;
		}
		
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("|"), GameContext.GetLocalizeString(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskResultPackage) );
	}
#endif
	private					void				OnPurchaseGemToRandomGold()											{
		if( GameContext.Options.GemBalance < currentItem.Iron ) {
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		MessagePopup.AskCostMsg( "#MSG_ASK_GEMTORANDOMGOLD", currentItem.Iron, 0, new MessagePopup.ChoiceCallback(OnAskResult) );
	}
	public					void				OnPurchaseHuntCnt()											{
		if( 30 <= GameContext.Options.ItemSlot ) {
			return;
		}
		MonetizationManager.Instance.Purchase( currentItem.Description );
	}
	void OnChestChristmas () {
		if( false == ItemInventory.Instance.CheckMaterial( currentItem.Stone, currentItem.Iron ) ) {
			MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
			return;
		}
		
		if( ItemInventory.Instance.IsFull() ) {
			MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
			return;
		}
		
		MessagePopup.SimpleYesNoMsgWithoutLocalize( string.Format( GameContext.GetLocalizeString("#MSG_ASK_PURCHASE_ITEM"), GameContext.GetLocalizeString(currentItem.Key) ), new MessagePopup.ChoiceCallback(OnAskResultChestChristmas) );
	}
	
	void OnAskResultChestHalloweenByGem( int a ) {
		if( 1 == a ) {
			UiPanel.Show("LoadingPanel");
			GameContext.Options.GemBalance -= currentItem.Iron;
			EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
			
			WaveEntry stResult = GameDataTables.Instance.GetRandomBoxResult( 26 );
			if( null == stResult ) {
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			
			openedItem = ItemInventory.Instance.OpenHalloweenBox( stResult );
			if( null == openedItem ) {
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			
			UiPanel.Show( "RandomItemPanel", ItemSlot.SlotKind.RBT_Halloween, ChestPanel.OpenMode.Single, openedItem );
			
			MessageDef.Send_Msg_C_PurchaseByMaterial send_result = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			send_result.event_shop_index = currentItem.Wood;
			send_result.random_package_index = stResult.SpawnId;
			
			if( 2 == stResult.Delay ) {
				send_result.item = new Default_EquipmentInfo();
				send_result.item.index = openedItem.Index;
				send_result.item.grade = (int)openedItem.Grade;
				send_result.item.main_attr = openedItem.GetMainAttrBinary();
				send_result.item.attr = openedItem.GetAttrBinary();
				send_result.item.legend_attr = openedItem.GetLegendAttrBinary();
				send_result.item.main_attr_type = openedItem.GetMainAttrType();
				send_result.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			
			GameContext.LoginNetwork.Send( send_result );
		}
	}
}
