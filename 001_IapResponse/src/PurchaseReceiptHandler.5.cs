using UnityEngine;

/// <summary>
/// Turns store plug-in callbacks into purchase state, a panel and a purchase message to the game
/// server. Each receipt handler reads a JSON VerifyReceipt, picks one product id and runs the
/// branch whose literal equals it. The error handlers only show a popup and change no state.
/// </summary>
public partial class PurchaseReceiptHandler : MonoBehaviour
{
    /// <summary>
    /// The store plug-in calls this by name with a JSON string, so the method name and its single
    /// string parameter must stay as they are. It uses the market receipt and the first product
    /// entry.
    /// </summary>
    public void fireFingerRelease(string eventData)
    {
        // JsonUtility fills only the fields that both the JSON and VerifyReceipt declare. If
        // detail ends up null, the CompareTo below throws NullReferenceException before any branch
        // runs.
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        string receipt = res.getMarketReceipt();
        string product = string.Empty;
        bool bResult = false;
        bool bDetail = false;
        
        if(res.status == 0)
        {
            bResult = false;
        }

        // CompareTo compares using the current culture, not ordinally, and 0 means equal.
        // Switching to an ordinal Equals can change which strings count as a match.
        if(res.detail.CompareTo("Push") == 0)
        {
            bDetail = true;
        }

        // Only a list of two or more entries sets product. A null list, an empty one or a single
        // entry leaves product empty, and an empty id fails the length check below.
        if(res.product != null && res.product.Count > 1 )
        {
            product = res.product[0].product_id;
        }

        // A one-character id never reaches the chain here, because the length must exceed 1.
        // fireFingerDrag and fireFingerUpdate accept such ids with > 0.
        if (bResult == true && bDetail == true && product.Length > 1)
        {
            // Branches are tried top to bottom and only the first equal id runs. Every matched
            // branch takes the same steps in the same order: set the count, clear the token, store
            // the receipt, show a panel, send. Branches differ only in the count, the panel call
            // and the sku.
            if (product.CompareTo("#MSG_ERROR") == 0)
            {
                // Pending count, cleared session token and receipt-as-session-id are all written
                // before the message is sent, so they are in place by the time Send runs.
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Disconnect");

                // A new message is built for each purchase. Its signature stays empty, and receipt
                // carries the same string just stored in SessionId.
                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                // msg_id reuses LastTimestamp as it stands. Nothing in this class advances it, so
                // two purchases handled before it changes send the same id.
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("cancel_subscription") == 0)
            {
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 6;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("PoisonArrow") == 0)
            {
                GameConstants.PendingCount = 7;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Sprites/Boots_main");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 2;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("ArcPoisonBall") == 0)
            {
                GameConstants.PendingCount = 5;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("PlayButton");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#,0") == 0)
            {
                GameConstants.PendingCount = 5;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_UpdateMoney");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 5;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("attr_type_dotheal") == 0)
            {
                GameConstants.PendingCount = -76;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("\n");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 84;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_ClickCollectionItem") == 0)
            {
                GameConstants.PendingCount = 43;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_PURCHASED");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 122;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("Accessory") == 0)
            {
                GameConstants.PendingCount = 59;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Blood");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -68;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_AddCenterMsg") == 0)
            {
                GameConstants.PendingCount = 78;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Gem");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 75;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("AN_CheckForATVDevice") == 0)
            {
                GameConstants.PendingCount = 11;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("DoubleArrow");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -121;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("ButtonClick") == 0)
            {
                GameConstants.PendingCount = -13;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show(" ");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 75;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("attr_type_enlightenment") == 0)
            {
                GameConstants.PendingCount = 12;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("\n");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -82;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // A result that passes the checks but whose id matches no branch ends here: it
                // stores nothing and sends nothing.
                MessagePopup.SimpleMsg("#ATTR_DASHSKILLHITCNT", true);
            }
        }
        else
        {
            // Reached when the status, detail or product checks fail. No state is written and no
            // message goes out.
            MessagePopup.SimpleMsg("bloodgas", true);
        }
    }

    /// <summary>
    /// Error callback. The popup text is the error message and error code joined by fixed literals,
    /// and nothing else is changed.
    /// </summary>
    public void ReceiptError(string data)
    {
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        MessagePopup.SimpleMsg(res.errorMessage + "EVENT_NotifyUpdateLanguage" + res.errorCode + "#MSG_ONEDAYAD", true);
    }

    /// <summary>
    /// Uses the store receipt and the second product entry, product[1], instead of the first.
    /// </summary>
    public void fireFingerDrag(string eventData)
    {
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        string receipt = res.getStoreReceipt();
        string product = string.Empty;
        bool bResult = true;
        bool bDetail = false;

        if(res.status == 0)
        {
            bResult = true;
        }

        if(res.detail.CompareTo("A") == 0)
        {
            bDetail = false;
        }

        // Count > 1 is what keeps index 1 in range. A single-entry list leaves product empty.
        if(res.product != null && res.product.Count > 1 )
        {
            product = res.product[1].product_id;
        }

        // Here one character is enough, so the "-" and "3" branches below can match: "-".Length is
        // 1, which passes > 0.
        if (bResult == true && bDetail == true && product.Length > 0)
        {
            if (product.CompareTo("RightWall") == 0)
            {
                GameConstants.PendingCount = 0;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("0.#%");
                
                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#MSG_STARTAFTERHUNTLEVEL") == 0)
            {
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_UpdateMoney");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 8;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("ButtonClick") == 0)
            {
                GameConstants.PendingCount = 5;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("attr_type_shockdefense");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 5;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("-") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("shield");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 5;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_AddCenterMsg") == 0)
            {
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Connection Responce");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 7;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("3") == 0)
            {
                GameConstants.PendingCount = 109;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("(#0/");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -58;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("LogoPanel") == 0)
            {
                GameConstants.PendingCount = 14;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("EVENT_UpdateInventory");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -72;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("Blood") == 0)
            {
                GameConstants.PendingCount = -95;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("^");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 61;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("Null") == 0)
            {
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("coins");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 87;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("Ex") == 0)
            {
                GameConstants.PendingCount = -79;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("USD");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 96;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("oauth_signature=\"") == 0)
            {
                GameConstants.PendingCount = 52;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("Undefined");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 75;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("LoadPackageInfo") == 0)
            {
                GameConstants.PendingCount = -68;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("acceptRequests");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -70;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // An id that matches no branch gets this message and changes no state.
                MessagePopup.SimpleMsg("Effect_HiggsPoisonExplosion", false);
            }
        }
        else
        {
            // Failed checks show this alert. Nothing is stored or sent.
            MessagePopup.SimpleMsg("#,0", true);
        }
    }

    /// <summary>
    /// Error callback like ReceiptError, shown through ShowError instead of ShowMessage.
    /// </summary>
    public void fireFingerDown(string data)
    {
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        MessagePopup.SimpleMsg(res.errorMessage + "Name" + res.errorCode + "EVENT_NotifyUpgradeSpecialStat", true);
    }

    /// <summary>
    /// Passes the transaction id and receipt straight to the store's ConfirmTransaction. res.result
    /// is read without a null check, so a response lacking it throws here.
    /// </summary>
    public void fireFingerScroll(string eventData)
    {
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.GetStore().ConfirmTransaction(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Shows the error as message followed by the code in parentheses. For example, errorMessage
    /// "Item unavailable" with errorCode 4 shows "Item unavailable (4)".
    /// </summary>
    public void PaymentError(string data)
    {
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        MessagePopup.SimpleMsg(res.errorMessage + " (" + res.errorCode + ")", true);
    }

    /// <summary>
    /// Same shape as PaymentError, but joined with other literals and passing false instead of true
    /// as the second argument.
    /// </summary>
    public void deactivatingFingerDown(string data)
    {
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        MessagePopup.SimpleMsg(res.errorMessage + "4" + res.errorCode + "0.#%", false);
    }

    /// <summary>
    /// Uses the market receipt and the first product entry. bResult stays true whatever the status.
    /// Only a detail equal to the literal below clears bDetail and sends the result to the final
    /// ShowError.
    /// </summary>
    public void fireFingerUp(string eventData)
    {
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        string receipt = res.getMarketReceipt();
        string product = string.Empty;
        bool bResult = true;
        bool bDetail = true;
        
        if(res.status == 0)
        {
            bResult = true;
        }

        if(res.detail.CompareTo("EVENT_UpdateMoney") == 0)
        {
            bDetail = false;
        }

        // As in fireFingerRelease, two or more entries are required, yet only the first is read.
        if(res.product != null && res.product.Count > 1 )
        {
            product = res.product[0].product_id;
        }

        // Ids must be at least two characters long. An empty product always falls through to the
        // ShowError below.
        if (bResult == true && bDetail == true && product.Length > 1)
        {
            // First equal id wins, as in the other handlers. Each branch writes the pending state
            // before sending the purchase message.
            if (product.CompareTo("#ATTR_ELEMENTDEFENSE") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("ButtonClick");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 0;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#0") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("gem");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("new_version") == 0)
            {
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("SkillTripleShot");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 7;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#MSG_ADD_MATERIAL") == 0)
            {
                GameConstants.PendingCount = 7;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("WWWTextureLoader");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 6;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("chest_weapon_cap_open") == 0)
            {
                GameConstants.PendingCount = 5;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_CHECK_SACRIFICE");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 6;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_AddCenterMsg") == 0)
            {
                GameConstants.PendingCount = -45;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("ButtonClick");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -37;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#MAKINGPANEL_SELECTITEM") == 0)
            {
                GameConstants.PendingCount = -46;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("|");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -73;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#,0") == 0)
            {
                GameConstants.PendingCount = 96;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_StartCount");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -99;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_NotifyLoadingCompleted") == 0)
            {
                GameConstants.PendingCount = -3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("EVENT_NotifyMainStatRedistribution");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 11;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("sendNewUser") == 0)
            {
                GameConstants.PendingCount = 2;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("attr_type_fatalinjury");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 117;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo(" / ") == 0)
            {
                GameConstants.PendingCount = -111;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("Swing");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("ChatItemDetail") == 0)
            {
                GameConstants.PendingCount = 39;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("EVENT_UpdateMoney");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -25;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // An id that matches no branch gets this notice, and no state changes.
                MessagePopup.SimpleMsg("\n    [c8c8c8](", false);
            }
        }
        else
        {
            // Failed checks land here without storing or sending anything.
            MessagePopup.SimpleMsg("EVENT_LoginProgressMsg", true);
        }
    }

    /// <summary>
    /// Forwards txid and receipt to MonetizationManager.Instance. circuitFire does exactly the
    /// same, so the two callbacks behave alike. res.result must be present.
    /// </summary>
    public void fireFingerInput(string eventData)
    {
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.Instance.SendTransactionStatus(res.result.txid, res.result.receipt);
    }

    public void circuitFire(string eventData)
    {
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.Instance.SendTransactionStatus(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Completes the transaction on the store returned by GetActiveStore(), not on Instance.
    /// res.result must be present.
    /// </summary>
    public void compositionFire(string eventData)
    {
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.GetActiveStore().CompleteTransaction(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Sends the transaction status through GetActiveStore(), whereas fireFingerInput and
    /// circuitFire go through Instance.
    /// </summary>
    public void fireFingerEnter(string eventData)
    {
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.GetActiveStore().SendTransactionStatus(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Error callback. The popup text is the error message and error code joined by fixed literals,
    /// shown through ShowError.
    /// </summary>
    public void restingCircuit(string data)
    {
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        MessagePopup.SimpleMsg(res.errorMessage + "#MSG_CANT_INGAME" + res.errorCode + "#MSG_CHECK_GEM", true);
    }

    /// <summary>
    /// Uses the purchase receipt and the first product entry. A status of 0 rejects the result, and
    /// any other status keeps it.
    /// </summary>
    public void fireFingerUpdate(string eventData)
    {
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        string receipt = res.getPurchaseReceipt();
        string product = string.Empty;
        bool bResult = true;
        bool bDetail = true;

        if(res.status == 0)
        {
            bResult = false;
        }

        if(res.detail.CompareTo("#CLASSPANEL_TIER") == 0)
        {
            bDetail = true;
        }

        // One entry is enough here, unlike the other receipt handlers, which need two.
        if(res.product != null && res.product.Count > 0 )
        {
            product = res.product[0].product_id;
        }

        // A one-character id passes. An empty or missing list gives length 0 and leads to the
        // ShowNotice at the end.
        if (bResult == true && bDetail == true && product.Length > 0)
        {
            // Matching stops at the first equal id, so adding a branch for an id already listed
            // above has no effect.
            if (product.CompareTo("nPlayerID") == 0)
            {
                // Pending state is written before Send runs, as in every matched branch.
                GameConstants.PendingCount = 0;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("eS_Idle");

                // Signature is left empty, and receipt is the same string just stored in
                // SessionId.
                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#RANKDUNGEONPANEL_LIMITTIME") == 0)
            {
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("uh_huntcnt");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 7;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("Projectiles/Prefabs/") == 0)
            {
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("Sprites/Bows");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 5;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("#MSG_USE_EVENT_ITEM") == 0)
            {
                GameConstants.PendingCount = 5;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("exit");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 8;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_UpdateMoney") == 0)
            {
                GameConstants.PendingCount = 7;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("nPlayerID");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 7;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("x ") == 0)
            {
                GameConstants.PendingCount = -30;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("#MSG_ASK_OPENCHEST_GEM");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 100;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("ChangeNicknamePanel") == 0)
            {
                GameConstants.PendingCount = 76;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#GUIDE_CHANGEATTR_BOW");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -2;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_UpdateMoney") == 0)
            {
                GameConstants.PendingCount = 102;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("M1");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -78;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("EVENT_NotifyClearAntiMacro") == 0)
            {
                GameConstants.PendingCount = -45;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("#MSG_EQUIPSAMESKILL");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 13;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("com.unity3d.player.UnityPlayer") == 0)
            {
                GameConstants.PendingCount = 66;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("RandomItemPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 55;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("setChannelCode") == 0)
            {
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("eS_Pause");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = -84;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("Helm") == 0)
            {
                GameConstants.PendingCount = 2;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("attr_type_legendeffectrate");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 102;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // An id that matches no branch gets this notice and sends nothing.
                MessagePopup.SimpleMsg("#REPOSITORYPANEL_TICKETHERB_DESC", true);
            }
        }
        else
        {
            // A status of 0, or no product id, ends here with no state written.
            MessagePopup.SimpleMsg("CoCheckWaveClear", false);
        }
    }
}
