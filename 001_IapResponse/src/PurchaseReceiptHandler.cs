using UnityEngine;

public partial class PurchaseReceiptHandler : MonoBehaviour {

	/// <summary>
	/// Handles a store verification reply for the Goods purchase path. The argument is the whole
	/// JSON reply. A product is acted on only when the reply passes the checks below and its id
	/// matches one of the listed ids. Any other outcome shows a popup and sends nothing.
	/// </summary>
	public void ReceiveIapResultRetErr_Goods(string json)
	{
		// JsonUtility fills only the fields present in the JSON. Fields missing from the reply
		// keep their default values.
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		// The receipt is read once, before any check, so whichever branch runs sends the same
		// string. Each handler uses its own getter for this.
		string receipt = obj.GetReceiptGood();

		string product = string.Empty;
		bool bLocalVerifyResult = false;
		bool bStoreVerifyResult = true;

		if (obj.status == 0)
		{
			bLocalVerifyResult = false;
		}

		// CompareTo compares using the current culture. A result of 0 counts as a match.
		if (obj.detail.CompareTo("TW_OAuthAPIRequest") == 0)
		{
			bStoreVerifyResult = false;
		}

		// Only the second entry's id is used, and only when the list has at least two entries.
		// With Count 3, product is product[1].product_id. With Count 1 or a null list, product
		// stays empty.
		if (obj.product != null && obj.product.Count > 1)
		{
			product = obj.product[1].product_id;
		}
		

		// An empty product fails the length test, so a reply without a usable product id always
		// falls to the failure popup. Here a one-character id still passes, because the bound is
		// 0.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (0 < product.Length))
		{
			// The first id that matches wins. The ids in this chain are all different, so
			// reordering the branches does not change which one runs.
			if (product.CompareTo("Ancient") == 0)
			{
				// Every branch sets these three globals in this order before building the message,
				// so they already hold this receipt when Send runs. SessionToken is always reset
				// to empty.
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_ERROR");

				// Every product sends the same message type. Only sku and the values written to
				// PendingCount differ between branches.
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				// sku and PendingCount are written exactly as they appear in each branch, negative
				// values included. Nothing here validates or rescales them.
				msg.sku = 0;
				// The signature is always empty. The receipt string is the only proof of purchase
				// carried by the message.
				msg.signature = string.Empty;
				msg.receipt = receipt;
				// msg_id is copied from LastTimestamp and is not advanced here. Two sends made
				// before that value changes carry the same id.
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("/gm ") == 0)
			{
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show(" #0%");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 4;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#RESULTPANEL_PROGRESSTIMEPERROUND") == 0)
			{
				GameConstants.PendingCount = 4;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("SpriteMesh");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 6;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("CurrentSteps: ") == 0)
			{
				GameConstants.PendingCount = 5;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("loadAndroidId");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 8;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Quests Completed, Reward: ") == 0)
			{
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#REPOSITORYPANEL_TICKETHERB");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 2;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("icon_doublescore") == 0)
			{
				GameConstants.PendingCount = -87;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("[ffff00](+");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -34;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("KeyDeleted") == 0)
			{
				GameConstants.PendingCount = -87;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("attr_type_pumpkinbomb");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -60;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Money") == 0)
			{
				GameConstants.PendingCount = -72;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("IceBallByMap");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 33;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#MSG_GIVEGEM") == 0)
			{
				GameConstants.PendingCount = 116;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("He");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 72;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("bloodgas") == 0)
			{
				GameConstants.PendingCount = -128;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("ButtonClick");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 43;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Accessory") == 0)
			{
				GameConstants.PendingCount = -31;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_ERROR");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -73;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#BTNNAME_INVENTORY") == 0)
			{
				GameConstants.PendingCount = 125;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#RESULTPANEL_DIECOUNT");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 92;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else
			{
				// An unknown product id leaves PendingCount, SessionToken and SessionId untouched,
				// and no message is sent.
				MessagePopup.SimpleMsg("[-]", true);
			}
		}
		else
		{
			// Reached when a check fails or no product id was found. No global state changes and
			// nothing is sent.
			MessagePopup.SimpleMsg("#BTNNAME_CLOSE", false);
		}
	}
	/// <summary>
	/// Shows a store error for this path. The error message and code are joined with fixed text in
	/// that order, and no purchase state is changed.
	/// </summary>
	public void ReceiveIapResultRetErr_Error(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + "eS_Stay" + obj.errorCode + ",\"nLastBossModeLevel\":", false);
	}
	/// <summary>
	/// Handles a store verification reply for the Gem path. Its flow matches the Goods handler,
	/// with its own receipt getter, detail text and product ids.
	/// </summary>
	public void ReceiveIapResultRetErr_Gem(string json)
	{
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		string receipt = obj.GetReceiptGem();

		string product = string.Empty;
		// The local result starts as true and turns false only when status is 0.
		bool bLocalVerifyResult = true;
		// The store result starts as true and turns false only when detail exactly matches the
		// text below.
		bool bStoreVerifyResult = true;

		if (obj.status == 0)
		{
			bLocalVerifyResult = false;
		}

		if (obj.detail.CompareTo("TargetLightningDagger") == 0)
		{
			bStoreVerifyResult = false;
		}

		// The same rule as above applies: only product[1] is read, and only when the list has two
		// or more entries.
		if (obj.product != null && obj.product.Count > 1)
		{
			product = obj.product[1].product_id;
		}

		// The bound here is 1, so both empty and one-character product ids are rejected.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (1 < product.Length))
		{
			// Each comparison is against the whole id, so an id that only starts with one of these
			// strings does not match.
			if (product.CompareTo("#YES") == 0)
			{
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_UPGRADESTATGEMLOCK");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 0;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("triplestrike") == 0)
			{
				GameConstants.PendingCount = 5;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("Lv.");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("\n State resolve: ") == 0)
			{
				GameConstants.PendingCount = 7;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("/load");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 0;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("\n") == 0)
			{
				GameConstants.PendingCount = 3;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("eS_Idle");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 3;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#MSG_CHARACTERISTIC_MAX_SELECT") == 0)
			{
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("chest_trophy_cap_open");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 8;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("canselLocalNotification") == 0)
			{
				GameConstants.PendingCount = -64;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_UpdateEquipState");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -45;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#REPOSITORYPANEL_TICKETGEM") == 0)
			{
				GameConstants.PendingCount = -96;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#,0");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 102;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("ButtonClick") == 0)
			{
				GameConstants.PendingCount = -81;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("Maps/Prefabs/Firefly");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 18;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Locale Indo:") == 0)
			{
				GameConstants.PendingCount = 11;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("Armor");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -11;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("EVENT_NotifyPurchasedSku") == 0)
			{
				GameConstants.PendingCount = -80;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("TwitterPost");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -85;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("chestarmor") == 0)
			{
				GameConstants.PendingCount = 36;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("uh_huntcnt");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 42;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("EVENT_NotifyCharacterDetailClose") == 0)
			{
				GameConstants.PendingCount = 93;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("Maps/Prefabs/Firefly");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -7;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else
			{
				// A product id that passes the checks but matches no entry only shows a notice,
				// and nothing is sent.
				MessagePopup.SimpleMsg("#MSG_ASK_ACQUISITION_CNT", false);
			}
		}
		else
		{
			// A failed check or a missing product id only shows a message. The globals keep their
			// earlier values.
			MessagePopup.SimpleMsg("eS_Idle", false);
		}
	}
	/// <summary>
	/// Shows a store error for the Gold path. The message and code are concatenated with fixed
	/// text, and no state changes.
	/// </summary>
	public void ReceiveIapResultRetErr_Gold(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + "InventoryPanel" + obj.errorCode + "#MSG_CANT_INGAME", true);
	}
	/// <summary>
	/// Handles a store verification reply for the Gacha path. It uses the same message and the same
	/// global updates as the other verify handlers.
	/// </summary>
	public void ReceiveIapResultRetErr_Gacha(string json)
	{
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		string receipt = obj.GetReceiptGacha();

		string product = string.Empty;
		bool bLocalVerifyResult = false;
		// Here the store result starts as false, and only a detail that matches the text below
		// sets it to true.
		bool bStoreVerifyResult = false;

		if (obj.status == 0)
		{
			bLocalVerifyResult = false;
		}

		if (obj.detail.CompareTo("#MSG_MAINDAMAGE") == 0)
		{
			bStoreVerifyResult = true;
		}

		// As in the other handlers, only product[1] is read, and only when at least two entries
		// exist.
		if (obj.product != null && obj.product.Count > 1)
		{
			product = obj.product[1].product_id;
		}

		// All three conditions must hold. Product ids shorter than two characters are rejected.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (1 < product.Length))
		{
			if (product.CompareTo("UpdateTweenPosition") == 0)
			{
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_OpenRandomBox");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 0;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("ButtonClick") == 0)
			{
				GameConstants.PendingCount = 2;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_CHECK_GOLD");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 4;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("SkillTripleShot") == 0)
			{
				GameConstants.PendingCount = 6;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("[-]");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 3;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("gold") == 0)
			{
				GameConstants.PendingCount = 7;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("(Start)");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 8;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("DismissMatch") == 0)
			{
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("ChangeNicknamePanel");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 3;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#MSG_ONEDAYGEMAD") == 0)
			{
				GameConstants.PendingCount = -28;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_UNDERMAINTENANCE");
		        
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 98;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("SendMail") == 0)
			{
				GameConstants.PendingCount = -7;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_UpdateInventory");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -83;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("attr_type_dexrate") == 0)
			{
				GameConstants.PendingCount = -38;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("icon_soundoff");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -83;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#0") == 0)
			{
				GameConstants.PendingCount = 112;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_OpenChangeAttrPanel");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -70;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#,0") == 0)
			{
				GameConstants.PendingCount = -8;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_USE_EVENT_ITEM");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -110;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("id") == 0)
			{
				GameConstants.PendingCount = -53;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("eS_End");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -30;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo(", ") == 0)
			{
				GameConstants.PendingCount = -29;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("Swing");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -30;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else
			{
				// An unmatched product id shows an error popup and sends nothing.
				MessagePopup.SimpleMsgWithoutLocalize("ButtonClick", true);
			}
		}
		else
		{
			// A failed check shows a simple popup. No message is sent and no state changes.
			MessagePopup.SimpleMsg("GuideBookPanel", true);
		}
	}
	/// <summary>
	/// Passes a payment reply on for verification. Only result.txid and result.receipt are read,
	/// and they are forwarded in that order.
	/// </summary>
	public void PaymentResponse(string json)
	{
		IapResponse.Response obj = JsonUtility.FromJson<IapResponse.Response>(json);
		MonetizationManager.Instance.VerifyReceipt(obj.result.txid, obj.result.receipt);
	}
	/// <summary>
	/// Passes a confirmation reply on. It uses the same two fields as PaymentResponse, in the same
	/// order, but calls ConfirmPurchase instead of VerifyReceipt.
	/// </summary>
	public void PaymentConfirmResponse(string json) {
		IapResponse.Response obj = JsonUtility.FromJson<IapResponse.Response>(json);
		MonetizationManager.Instance.ConfirmPurchase(obj.result.txid, obj.result.receipt);
	}
	/// <summary>
	/// Handles a store verification reply for the Random path, using its own receipt getter and
	/// product ids.
	/// </summary>
	public void ReceiveIapResultRetErr_Random(string json)
	{
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		string receipt = obj.GetReceiptRandom();

		string product = string.Empty;
		bool bLocalVerifyResult = true;
		bool bStoreVerifyResult = false;

		if (obj.status == 0)
		{
			bLocalVerifyResult = false;
		}

		if (obj.detail.CompareTo("gem") == 0)
		{
			bStoreVerifyResult = false;
		}

		// At least two entries are still required, but here the first entry's id is used. With
		// Count 2, product is product[0].product_id. With Count 1, product stays empty.
		if (obj.product != null && obj.product.Count > 1)
		{
			product = obj.product[0].product_id;
		}

		// Product ids shorter than two characters fail this test and go to the failure popup.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (1 < product.Length))
		{
			if (product.CompareTo("Normal") == 0)
			{
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("eS_Idle");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("EVENT_NotifyChangeAttr") == 0)
			{
				GameConstants.PendingCount = 4;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("uh_monthly_gem_70000");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 6;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("|") == 0)
			{
				GameConstants.PendingCount = 7;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_UpdateMoney");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("name: ") == 0)
			{
				GameConstants.PendingCount = 0;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#CHECK_VERION");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 0;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#MSG_ERROR") == 0)
			{
				GameConstants.PendingCount = 2;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("BGM_Lobby");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 0;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Prefabs/RankPanelItem") == 0)
			{
				GameConstants.PendingCount = 27;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_ChatModeChange");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -7;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("No") == 0)
			{
				GameConstants.PendingCount = 24;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#,0");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 39;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Projectiles/Prefabs/") == 0)
			{
				GameConstants.PendingCount = 40;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("Atlas/Atlas_Items");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -6;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("gem") == 0)
			{
				GameConstants.PendingCount = 57;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_OpenMakeMaterialPanel");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 32;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("Scores Load Finished") == 0)
			{
				GameConstants.PendingCount = 73;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show(", ");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -127;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("#ATTR_INT") == 0)
			{
				GameConstants.PendingCount = 19;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("RTM_SetExclusiveBitMask");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 105;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("None") == 0)
			{
				GameConstants.PendingCount = 31;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_USE_EVENT_ITEM");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = -121;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else
			{
				// An unmatched product id shows a message and sends nothing.
				MessagePopup.SimpleMsgWithoutLocalize("#MSG_ITEMNEWS_SANTABOX", true);
			}
		}
		else
		{
			// A failed check shows a simple popup, and the globals are left as they were.
			MessagePopup.SimpleMsg("Atlas/Atlas_Items", true);
		}
	}
	/// <summary>
	/// Shows a store error for the GpGem path. Fixed text is placed around the error code.
	/// </summary>
	public void ReceiveIapResultRetErr_GpGem(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsg(obj.errorMessage + "#MAKINGPANEL_BELTMAKING_DESC" + obj.errorCode + "#MAKINGPANEL_BELTMAKINGLEVEL", true);
	}
	/// <summary>
	/// Shows a store error for the Exchg path, using the same message, text and code layout as the
	/// other error handlers.
	/// </summary>
	public void ReceiveIapResultRetErr_Exchg(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + "CoShowResultPanel" + obj.errorCode + "EVENT_OpenMakeMaterialPanel", true);
	}
	/// <summary>
	/// Shows a store error for the Chest path. Only the popup changes, and no purchase state is
	/// touched.
	/// </summary>
	public void ReceiveIapResultRetErr_Chest(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + "RandomItemPanel" + obj.errorCode + "created_at", false);
	}
	/// <summary>
	/// Shows a store error for the ISystem path through the system error popup.
	/// </summary>
	public void ReceiveIapResultRetErr_ISystem(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + "#CROWDCONTROLNAME_KNOCKDOWN" + obj.errorCode + "#MSG_ERROR", true);
	}
}
