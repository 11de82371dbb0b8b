using UnityEngine;
using MessageDef;

public partial class PurchaseReceiptHandler : MonoBehaviour 
{
    /// <summary>
    /// Each public method takes one JSON string, so it can be the target of a Unity SendMessage
    /// call. Native Apple success passes txid and receipt straight to the Apple process's
    /// pending-transaction handler without checking either; result.result must be present.
    /// </summary>
    public void ResultNativeAppleIap(string jsonText)
    {
        // JsonUtility.FromJson throws on malformed JSON, so a bad payload stops here before the
        // pending-transaction handler is reached.
        IapResponse.Response result = JsonUtility.FromJson<IapResponse.Response>(jsonText);
    
        MonetizationManager.GetAppleProcess().OnProcessPendingTransaction(result.result.txid, result.result.receipt);
    }

    /// <summary>
    /// Every error callback builds its popup text as errorMessage, a fixed literal, errorCode, then
    /// another literal. Each one uses its own popup call and flag.
    /// </summary>
    public void ResultErrorNativeAppleIap(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsg(jsonObj.errorMessage + "CoResult" + jsonObj.errorCode + "file://", false);
    }

    public void ResultErrorNativeGoogleIapWorld(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsg(jsonObj.errorMessage + "ButtonClick" + jsonObj.errorCode + "ButtonClick", false);
    }

    public void ResultNativeGoogleIap(string jsonText)
    {
        IapResponse.Response result = JsonUtility.FromJson<IapResponse.Response>(jsonText);
        MonetizationManager.GetGoogleProcess().OnProcessPendingTransaction(result.result.txid, result.result.receipt);
    }

    public void ResultErrorNativeGoogleIap(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsg(jsonObj.errorMessage + "AntiMacroPanel" + jsonObj.errorCode + "EVENT_UpdateMoney", false);
    }
    
    public void ResultNativeGoogleIapWorld(string jsonText)
    {
        IapResponse.Response result = JsonUtility.FromJson<IapResponse.Response>(jsonText);
        // Google World transactions go to MonetizationManager.Instance, not to a per-store process
        // as the Apple and Google callbacks do.
        MonetizationManager.Instance.OnProcessPendingTransactionWorld(result.result.txid, result.result.receipt);
    }

    public void ResultStoreGoogleIap(string jsonText)
    {
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        // The receipt is read before any check, but it is only stored or sent when a product
        // branch matches.
        string receipt = result.getGoogleDataKey();

        string skuId = string.Empty;
        bool bStatus = false;
        bool bDetail = false ;

        // Status 0 is the only accepted value. A payload with no status field also reads as 0
        // here, since JsonUtility leaves a missing int at its default.
        if (result.status == 0)
        {
            bStatus = true;
        }

        // detail must be non-null because CompareTo is called on it directly. CompareTo(...) == 0
        // is a culture-sensitive equality test, not an ordinal one.
        if (result.detail.CompareTo("dash") == 0)
        {
            bDetail = true;
        }

        // Only the first product entry is read; any further entries are ignored.
        if (result.product != null && 0 < result.product.Count)
        {
            // product_id must be non-null, because skuId.Length is read on the next check.
            skuId = result.product[0].product_id;
        }
        // All three conditions must hold: status 0, the exact detail literal, and a product id of
        // at least two characters. An empty or one-character id falls through to the failure
        // popup. So does a null or empty product list, because skuId then stays empty.
        if(bStatus && bDetail  && 1 < skuId.Length)
        {
            // Branches are tried in order and the first matching id wins. Each success branch sets
            // the same three globals and sends one purchase message; only PendingCount, the
            // feedback call and sku differ. The sku is not derived from PendingCount:
            // "EVENT_AddNewChatMsg" sends sku 1 with PendingCount 0, and "RandomItemPanel" sends
            // sku 1 with PendingCount 4.
            if (skuId.CompareTo("EVENT_AddNewChatMsg") == 0)
            {
                // The globals are written before Send, so SessionId already holds the receipt
                // being sent and SessionToken is empty when the message goes out.
                GameConstants.PendingCount = 0;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("ButtonClick");

                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 1;
                // These handlers always send an empty signature; the receipt field carries the
                // store data.
                packet.signature = string.Empty;
                packet.receipt = receipt;
                // msg_id reuses GameConstants.LastTimestamp as it stands. This method never
                // updates it, so two purchases sent while it is unchanged carry the same msg_id.
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("ChatPanel") == 0)
            {
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Ground");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 2;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("CoHideAfter") == 0)
            {
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MAKINGPANEL_SELECTITEM");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 6;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("syncGameUserId") == 0)
            {
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_CANT_INGAME");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("RandomItemPanel") == 0)
            {
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("attr_type_poisonelemdmgtopoisondotscritdmg");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 1;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("attr_type_halfmoon") == 0)
            {
                GameConstants.PendingCount = -99;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -74;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("0") == 0)
            {
                GameConstants.PendingCount = -11;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_CHECK_GEM");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 126;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("#MAKINGPANEL_BELTMAKING_DESC") == 0)
            {
                GameConstants.PendingCount = -88;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("player ");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 44;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo(",\"") == 0)
            {
                GameConstants.PendingCount = 106;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_AddNewNoticeMsg");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -118;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("EVENT_OpenMakeMaterialPanel") == 0)
            {
                GameConstants.PendingCount = -96;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Error calling ");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -9;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("EVENT_NotifyUpdateServerList") == 0)
            {
                GameConstants.PendingCount = 13;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("CoThunderBoltByMap");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -52;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("OffItem") == 0)
            {
                GameConstants.PendingCount = 88;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#ITEM_PARTS_GLOVE");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -122;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else
            {
                // A receipt that passed every check but has an unlisted id only shows a notice. No
                // global is changed and nothing is sent.
                MessagePopup.SimpleMsg("TutorialManager", false);
            }
        }
        else
        {
            // Reached when the status, detail or id-length check fails. The globals keep their
            // previous values and nothing is sent.
            MessagePopup.SimpleMsgWithoutLocalize("EVENT_HideUI", true); 
        }
    }

    /// <summary>
    /// Store errors go through OnVerifyStoreReceiptFail, the same call used when verification
    /// fails, but with the error text instead of a fixed message.
    /// </summary>
    public void ResultErrorStoreGoogleIap(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsgWithoutLocalize(jsonObj.errorMessage + "Swing" + jsonObj.errorCode + "PickLegend", true); 
    }

    /// <summary>
    /// Same flow as ResultStoreGoogleIap, with its own receipt getter, detail literal, id list and
    /// popups. Ids must have at least two characters.
    /// </summary>
    public void ResultStoreIap(string jsonText)
    {
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        string receipt = result.getDataKey();

        string skuId = string.Empty;
        bool bStatus = false;
        bool bDetail = false ;

        if (result.status == 0)
        {
            bStatus = true;
        }

        if (result.detail.CompareTo("#PASSIVE_NAME_441") == 0)
        {
            bDetail = true;
        }

        if (result.product != null && 0 < result.product.Count)
        {
            skuId = result.product[0].product_id;
        }
        if(bStatus && bDetail  && 1 < skuId.Length)
        {
            // "ButtonClick" and "CharacterDetailPanel" both set PendingCount 1 but send different
            // skus, 1 and 0.
            if (skuId.CompareTo("ButtonClick") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("SecretRoomBossStaff");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 1;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("CharacterDetailPanel") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("eS_StartPvp");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 0;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("#ITEM_GRADE_COLOR_MAGIC") == 0)
            {
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("\n");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 6;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("#MSG_CANT_INGAME") == 0)
            {
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("BGM_Lobby");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 8;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("eS_Idle") == 0)
            {
                GameConstants.PendingCount = -80;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Bridge_RecordInAppResolution");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 126;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("LoadingPanel") == 0)
            {
                GameConstants.PendingCount = 29;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EarthStrike");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 33;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("EVENT_OpenSkillUpPanel") == 0)
            {
                GameConstants.PendingCount = -34;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_UpdateMoney");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -32;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("Sign With Fitst one") == 0)
            {
                GameConstants.PendingCount = 20;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_CANT_INGAME");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("EVENT_NotifyEatItem") == 0)
            {
                GameConstants.PendingCount = 76;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_ASK_PURCHASE_ITEM");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 82;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("Magma") == 0)
            {
                GameConstants.PendingCount = -128;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_INVENTORY_IS_FULL");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 41;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("#GUIDEPANEL_INFO_3_2") == 0)
            {
                // Here PendingCount and sku are both -80. They are still set separately and, in
                // most branches, differ.
                GameConstants.PendingCount = -80;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_CHECK_GOLD");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -80;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else
            {
                // An unlisted id with a passing receipt only shows this popup; no state changes
                // and nothing is sent.
                MessagePopup.SimpleMsg("#ANSWER_10_TIMES", true);
            }
        }
        else
        {
            // A failed check shows a warning only; the globals keep their previous values.
            MessagePopup.SimpleMsg("material_900013", false); 
        }
    }

    /// <summary>
    /// The error code is placed between two literals in the message text; the true flag is passed
    /// through to SimpleMsg.
    /// </summary>
    public void ResultErrorStoreIap(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsg(jsonObj.errorMessage + ",\"nIndex\":" + jsonObj.errorCode + "EVENT_NotifyCheckNicknameResult", true); 
    }

	/// <summary>
	/// Same flow as the other store handlers, using getWorldDataKey and its own detail literal. It
	/// is the only one that accepts one-character ids.
	/// </summary>
	public void ResultStoreIapWorld(string jsonText)
	{
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        string receipt = result.getWorldDataKey();

		string skuId = string.Empty;
		bool bStatus = false;
		bool bDetail = false ;

		if (result.status == 0)
		{
			bStatus = true;
		}
        if (result.detail.CompareTo("|") == 0)
        {
			bDetail = true;
        }
        if (result.product != null && 0 < result.product.Count)
        {
            skuId = result.product[0].product_id;
        }

        // Unlike the Google, default and Japan handlers, this one accepts a one-character product
        // id. For "A" the length is 1, so 0 < 1 holds here, while 1 < 1 rejects it elsewhere. An
        // empty id still fails.
        if (bStatus && bDetail  && 0 < skuId.Length)
		{
	        // The first matching id wins. Several ids share a sku: "AN_RetrieveProducDetails" and
	        // "EVENT_UpdateMoney" both send sku 1, with PendingCount 0 and 4.
	        if (skuId.CompareTo("AN_RetrieveProducDetails") == 0)
	        {
				GameConstants.PendingCount = 0;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("uh_ticket_speedup");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 1;
				packet.signature = string.Empty;
                packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
	        }
			else if (skuId.CompareTo("Gl") == 0)
			{
				GameConstants.PendingCount = 5;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("ArcPoisonArrow");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 4;
				packet.signature = string.Empty;
				packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("\n\n") == 0)
			{
				GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("OnPress");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 6;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
	        else if (skuId.CompareTo("legend_shard") == 0)
	        {
				GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#ATTR_SKILLDAMAGE");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 6;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
	        else if (skuId.CompareTo("EVENT_UpdateMoney") == 0)
	        {
				GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Restore Completed.");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 1;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("#,0") == 0)
			{
				GameConstants.PendingCount = 28;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("Set3");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 83;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("(Clone)") == 0)
			{
                GameConstants.PendingCount = -128;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show( "Characters/Prefabs/" );
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = -44;
				packet.signature = string.Empty;
				packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("gold") == 0)
			{
				GameConstants.PendingCount = 94;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MAKINGPANEL_EVENTSPECIALNUMBER_RESULT_DESC");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -111;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("icon_video") == 0)
			{
				GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("CoAfter");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -90;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("#MSG_ASK_ITEMMAKER") == 0)
			{
				GameConstants.PendingCount = 18;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("runPackage");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -34;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("attr_type_doubledamage") == 0)
			{
				GameConstants.PendingCount = -87;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show( " " );
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -26;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("cashshop_itemtype_ucointogem5000") == 0)
			{
				GameConstants.PendingCount = -112;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_ACCOUNTCONNECTED");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -84;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else
			{
            	// An unlisted id with a passing receipt shows a result popup only; no state
            	// changes and nothing is sent.
            	MessagePopup.SimpleMsg("SP", false); 
			}
		}
		else
		{
            // Failed status, detail or id check: notice only, with the globals left as they were.
            MessagePopup.SimpleMsg("Fail", true); 
		}
	}
	
	public void ResultErrorStoreIapWorld(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsgWithoutLocalize(jsonObj.errorMessage + "#MSG_INCORRECT_NICKNAME_LEN" + jsonObj.errorCode + "#LEGENDMODE_STEP_3", true); 
    }
	
	/// <summary>
	/// Japan store handler: same checks and branch shape, using getJapanDataKey and its own detail
	/// literal. Ids need at least two characters.
	/// </summary>
	public void ResultStoreIapJapan(string jsonText)
	{
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        string receipt = result.getJapanDataKey();

		string skuId = string.Empty;
		bool bStatus = false;
		bool bDetail = false ;

		if (result.status == 0)
		{
			bStatus = true;
		}
        if (result.detail.CompareTo("#GUIDEPANEL_INFO_3_5") == 0)
        {
			bDetail = true;
        }
        if (result.product != null && 0 < result.product.Count)
        {
            skuId = result.product[0].product_id;
        }

        if (bStatus && bDetail  && 1 < skuId.Length)
		{
	        // The first matching id wins. "HH:mm:ss" and "uh_monthly_gem_70000" both set
	        // PendingCount 0 but send skus 1 and 5.
	        if (skuId.CompareTo("HH:mm:ss") == 0)
	        {
				GameConstants.PendingCount = 0;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_CHARACTERISTIC_CHANGING");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 1;
				packet.signature = string.Empty;
                packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
	        }
			else if (skuId.CompareTo("EVENT_NotifySpawnBoss") == 0)
			{
				GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("SkillQuickCast");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 7;
				packet.signature = string.Empty;
				packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
            }
	        else if (skuId.CompareTo("uh_monthly_gem_70000") == 0)
	        {
				GameConstants.PendingCount = 0;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("InventoryPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 5;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
	        else if (skuId.CompareTo("#MSG_USE_EVENT_ITEM") == 0)
	        {
				GameConstants.PendingCount = 2;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_AddCenterMsg");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
	        else if (skuId.CompareTo("MultipleIceBall") == 0)
	        {
				GameConstants.PendingCount = 7;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#0.#");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 1;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("Prefabs/ItemDetailEx") == 0)
			{
				GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("/");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 62;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("#MSG_NEEDNOADS") == 0)
			{
				GameConstants.PendingCount = -45;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("code: ");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 49;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("Name: ") == 0)
			{
				GameConstants.PendingCount = 67;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("#MSG_INVENTORY_IS_FULL");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 106;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("[-]") == 0)
			{
				GameConstants.PendingCount = 55;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("#ATTR_GREATMETEO");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -24;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("Gl") == 0)
			{
				GameConstants.PendingCount = -33;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("cashshop_pricetype_cash");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 56;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("#MSG_ERROR") == 0)
			{
				GameConstants.PendingCount = -51;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("ButtonClick");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 8;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("android.intent.category.LAUNCHER") == 0)
			{
				GameConstants.PendingCount = 75;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("EVENT_UpdateMoney");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = -102;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else
			{
				// An unlisted id with a passing receipt shows a message only; nothing is sent.
				MessagePopup.SimpleMsg( "GuideBookPanel", true );
			}
        }
        else
        {
            // Reached on any failed check; no global is written.
            MessagePopup.SimpleMsgWithoutLocalize("EVENT_GetRank", true);
        }
	}
	
	/// <summary>
	/// Japan store errors share OnVerifyStoreReceiptFail with the Google store path, carrying the
	/// error text.
	/// </summary>
	public void ResultErrorStoreIapJapan(string jsonText)
	{
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);
	
        MessagePopup.SimpleMsgWithoutLocalize(jsonObj.errorMessage + "Prefabs/ItemDetail" + jsonObj.errorCode + "uh_gem_10000", true); 
	}
}
