/*
 * Takes in-app purchase results as single JSON strings, with one public method for each store
 * channel and each outcome, and turns each one into a receipt check, a server purchase message or
 * a popup. Native Apple and Google successes pass the parsed transaction id and receipt to
 * MonetizationManager.Instance.VerifyReceipt. Every error callback only shows the parsed error
 * through MessagePopup. The four store result handlers parse a verification result and require
 * status 0, detail "0000" and a non-empty first product id, then look that id up in a fixed
 * if-else chain. A matched id writes GameConstants.PendingCount, SessionToken and SessionId, shows
 * a UiPanel and sends a Send_Msg_C_PurchaseGem over GameContext.LoginNetwork. Those globals are
 * the only shared state this file writes, and LastTimestamp is the only global it reads.
 */
using UnityEngine;
using MessageDef;

public partial class PurchaseReceiptHandler : MonoBehaviour 
{
    /// <summary>
    /// Each public method takes one JSON string, so it can be the target of a Unity SendMessage
    /// call. Native Apple success passes txid and receipt straight to
    /// MonetizationManager.Instance.VerifyReceipt without checking either; result.result must be
    /// present.
    /// </summary>
    public void ResultNativeAppleIap(string jsonText)
    {
        // JsonUtility.FromJson throws on malformed JSON, so a bad payload stops here before
        // VerifyReceipt is reached.
        IapResponse.Response result = JsonUtility.FromJson<IapResponse.Response>(jsonText);
    
        // VerifyReceipt is the only step after parsing. This handler shows no popup or panel
        // itself and writes no GameConstants value, unlike the store handlers, so everything that
        // follows a native Apple success is left to that call.
        MonetizationManager.Instance.VerifyReceipt(result.result.txid, result.result.receipt);
    }

    /// <summary>
    /// Every error callback builds its popup text as errorMessage, " (", errorCode, then ")".
    /// The native ones below all show it through SimpleMsg with the false flag.
    /// </summary>
    public void ResultErrorNativeAppleIap(string jsonText)
    {
        // Only errorMessage and errorCode are read from the parsed error. Any other fields the
        // payload carries play no part in the popup.
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        // C# string concatenation treats a null operand as empty, so a null errorMessage produces
        // text that starts with " (" and does not throw. For example, errorMessage "Canceled" with
        // errorCode 7 gives "Canceled (7)".
        MessagePopup.SimpleMsg(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", false);
    }

    /// <summary>
    /// Google World native errors are handled the same way as the plain Google and Apple native
    /// errors: the same parse, the same text and the same false flag.
    /// </summary>
    public void ResultErrorNativeGoogleIapWorld(string jsonText)
    {
        // The error payload is parsed into IapError.Error, never into the success type, so the
        // error and success callbacks can receive differently shaped JSON.
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        // The false flag matches ResultErrorNativeAppleIap and ResultErrorNativeGoogleIap. Every
        // store error handler passes true instead.
        MessagePopup.SimpleMsg(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", false);
    }

    /// <summary>
    /// Google native success follows the Apple path step for step: parse, then VerifyReceipt with
    /// txid and receipt. This class makes no status or product check on this path.
    /// </summary>
    public void ResultNativeGoogleIap(string jsonText)
    {
        // The same non-null requirement on result.result that holds for ResultNativeAppleIap
        // applies here before the next line can run.
        IapResponse.Response result = JsonUtility.FromJson<IapResponse.Response>(jsonText);
        // Neither txid nor receipt is tested for empty here. Both reach VerifyReceipt exactly as
        // parsed.
        MonetizationManager.Instance.VerifyReceipt(result.result.txid, result.result.receipt);
    }

    /// <summary>
    /// This body is identical to the Apple and Google World native error handlers, so a change to
    /// the popup text or flag has to be made in all three to keep them consistent.
    /// </summary>
    public void ResultErrorNativeGoogleIap(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsg(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", false);
    }
    
    /// <summary>
    /// The body matches ResultNativeGoogleIap. Only the method name differs, and with it the
    /// SendMessage target that reaches it.
    /// </summary>
    public void ResultNativeGoogleIapWorld(string jsonText)
    {
        // Parsed into the same IapResponse.Response type as the Apple and Google successes, so all
        // three native success payloads share one shape.
        IapResponse.Response result = JsonUtility.FromJson<IapResponse.Response>(jsonText);
        // Google World transactions go to MonetizationManager.Instance.VerifyReceipt, as the Apple
        // and Google callbacks do.
        MonetizationManager.Instance.VerifyReceipt(result.result.txid, result.result.receipt);
    }

    /// <summary>
    /// Unlike the native handlers, this one checks the verification result itself and sends the
    /// purchase straight to the game server through LoginNetwork, without calling VerifyReceipt.
    /// All three checks are computed before any decision, so a null detail throws even when status
    /// has already failed.
    /// </summary>
    public void ResultStoreGoogleIap(string jsonText)
    {
        // The payload is parsed as IapVerifyReceipt.VerifyReceipt, which carries status, detail
        // and a product list. jsonText itself is not kept or forwarded; what is forwarded is the
        // ToString() result below.
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        // The receipt is read before any check, but it is only stored or sent when a product
        // branch matches.
        string receipt = result.ToString();

        // skuId starts empty, not null. The Length test further down can therefore run when the
        // product list is null or empty, and it reads 0 in that case.
        string skuId = string.Empty;
        // Both flags start false and are only ever set to true, so each one records whether its
        // single check passed.
        bool bStatus = false;
        bool bDetail = false ;

        // Status 0 is the only accepted value. A payload with no status field also reads as 0
        // here, since JsonUtility leaves a missing int at its default.
        if (result.status == 0)
        {
            // Any nonzero status, positive or negative, leaves bStatus false.
            bStatus = true;
        }

        // detail must be non-null because CompareTo is called on it directly. CompareTo(...) == 0
        // is a culture-sensitive equality test, not an ordinal one.
        if (result.detail.CompareTo("0000") == 0)
        {
            // Only an exact match with "0000" sets bDetail. Values such as "0" or "00000" leave it
            // false.
            bDetail = true;
        }

        // Only the first product entry is read; any further entries are ignored.
        if (result.product != null && 0 < result.product.Count)
        {
            // product_id must be non-null, because skuId.Length is read on the next check.
            skuId = result.product[0].product_id;
        }
        // All three conditions must hold: status 0, the exact detail literal, and a product id of
        // at least one character. An empty id falls through to the failure
        // popup. So does a null or empty product list, because skuId then stays empty.
        if(bStatus && bDetail  && 0 < skuId.Length)
        {
            // Branches are tried in order and the first matching id wins. Each success branch sets
            // the same three globals and sends one purchase message; only PendingCount and sku
            // differ. The sku is set apart from PendingCount, yet always equals it:
            // "uh_noads" sends sku 1 with PendingCount 1, and "uh_gem_10000" sends
            // sku 4 with PendingCount 4.
            if (skuId.CompareTo("uh_noads") == 0)
            {
                // The globals are written before Send, so SessionId already holds the receipt
                // being sent and SessionToken is empty when the message goes out.
                GameConstants.PendingCount = 1;
                // SessionToken is cleared in every success branch, so a value left over from an
                // earlier step is replaced by an empty string whenever a store purchase goes out.
                GameConstants.SessionToken = string.Empty;
                // SessionId gets the ToString() receipt, which is the same string placed in
                // packet.receipt below.
                GameConstants.SessionId = receipt;

                // The loading panel is shown before Send, so it is already visible when the
                // message leaves. Nothing in this method hides it again.
                UiPanel.Show("LoadingPanel");

                // A new message object is built for each purchase. All four fields are filled
                // before it is handed to Send.
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                // For "uh_noads" this value is 1 in every store handler in this file.
                packet.sku = 1;
                // These handlers always send an empty signature; the receipt field carries the
                // store data.
                packet.signature = string.Empty;
                // packet.receipt and GameConstants.SessionId refer to the same string, the local
                // receipt.
                packet.receipt = receipt;
                // msg_id reuses GameConstants.LastTimestamp as it stands. This method never
                // updates it, so two purchases sent while it is unchanged carry the same msg_id.
                packet.msg_id = GameConstants.LastTimestamp;
                // Send is the last step in the branch. The method returns without waiting for a
                // reply, so any follow-up to this purchase happens outside this method.
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_gem_1000") == 0)
            {
                // "uh_gem_1000" yields 6, not 2. Values are not sequential in branch order (1, 6,
                // 3, 4, 8, ...), so each branch's number has to be read from its own lines.
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 6;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                // Each branch ends with its own Send. A matched id therefore sends exactly one
                // message per call, and an unmatched id sends none.
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("hero_gem_3000") == 0)
            {
                // "hero_gem_3000" is the only id in this chain without the "uh_" prefix. It still
                // yields 3 for both PendingCount and sku.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 3;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_gem_10000") == 0)
            {
                // Ids are compared whole, so "uh_gem_10000" does not match the earlier
                // "uh_gem_1000" branch even though it starts the same way. It yields 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_gem_30000") == 0)
            {
                // "uh_gem_30000" yields 8. No id in this chain yields 2, 5, 7, 11 to 14 or 17 to
                // 21.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 8;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_ticket_speedup") == 0)
            {
                // "uh_ticket_speedup" yields 9 for both fields.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 9;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_huntcnt") == 0)
            {
                // "uh_huntcnt" yields 10 for both fields.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 10;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // "uh_ticket_noadsbuff" yields 15. It is a different id from "uh_noads", which is
                // tested first and yields 1.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 15;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_ucoin_100") == 0)
            {
                // "uh_ucoin_100" yields 16 for both fields.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 16;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // The three monthly ids run 70000, 50000 and 23000 in branch order and yield 22,
                // 23 and 24 in that same order.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 22;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_monthly_gem_50000") == 0)
            {
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 23;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_monthly_gem_23000") == 0)
            {
                // "uh_monthly_gem_23000" is the last id listed here and yields 24. ResultStoreIap
                // has no branch for it and shows its unknown-sku popup for this id instead.
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 24;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else
            {
                // A receipt that passed every check but has an unlisted id only shows a notice. No
                // global is changed and nothing is sent.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // Reached when the status, detail or id-length check fails. The globals keep their
            // previous values and nothing is sent.
            MessagePopup.SimpleMsg("#MSG_ERROR", true); 
        }
    }

    /// <summary>
    /// Store errors go through SimpleMsgWithoutLocalize, not the SimpleMsg call used when
    /// verification fails, and with the error text instead of a fixed message.
    /// </summary>
    public void ResultErrorStoreGoogleIap(string jsonText)
    {
        // Parsed into the same IapError.Error type as every other error callback.
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        // The flag is true here, where every native error handler passes false.
        MessagePopup.SimpleMsgWithoutLocalize(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", true); 
    }

    /// <summary>
    /// Same flow as ResultStoreGoogleIap, with the same ToString() receipt, "0000" detail literal
    /// and popups, but its own id list. Ids must have at least one character.
    /// </summary>
    public void ResultStoreIap(string jsonText)
    {
        // Parsed into the same VerifyReceipt type as ResultStoreGoogleIap, so a payload that
        // passes the checks in one passes them in the other. Only the id list decides a different
        // outcome.
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        string receipt = result.ToString();

        string skuId = string.Empty;
        bool bStatus = false;
        bool bDetail = false ;

        // As in the Google handler, only status 0 counts as passing.
        if (result.status == 0)
        {
            bStatus = true;
        }

        // detail is dereferenced whatever the status check found, so a null detail throws here
        // before the combined check is reached.
        if (result.detail.CompareTo("0000") == 0)
        {
            bDetail = true;
        }

        // Only product[0] is consulted. A second product in the list never reaches the chain
        // below.
        if (result.product != null && 0 < result.product.Count)
        {
            skuId = result.product[0].product_id;
        }
        // An empty or missing first id leads to "#MSG_ERROR", never to "#MSG_UNKNOWN_SKU".
        if(bStatus && bDetail  && 0 < skuId.Length)
        {
            // This chain lists eleven ids and ends at "uh_monthly_gem_50000".
            // "uh_monthly_gem_23000" is not among them, so a verified receipt for it reaches the
            // unknown-sku popup here, while the Google, World and Japan handlers send sku 24 for
            // it.
            if (skuId.CompareTo("uh_noads") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 1;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_gem_1000") == 0)
            {
                // "uh_gem_1000" yields 6 here too. Apart from the id that is absent, each value
                // matches ResultStoreGoogleIap.
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 6;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("hero_gem_3000") == 0)
            {
                // "hero_gem_3000" yields 3, as in the Google chain.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 3;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_gem_10000") == 0)
            {
                // Matched whole, so this branch catches "uh_gem_10000" and never "uh_gem_1000". It
                // yields 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_gem_30000") == 0)
            {
                // "uh_gem_30000" yields 8.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 8;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_ticket_speedup") == 0)
            {
                // "uh_ticket_speedup" yields 9.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 9;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_huntcnt") == 0)
            {
                // "uh_huntcnt" yields 10.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 10;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // "uh_ticket_noadsbuff" yields 15.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 15;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_ucoin_100") == 0)
            {
                // "uh_ucoin_100" yields 16.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 16;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // "uh_monthly_gem_70000" yields 22. Only one monthly id follows it in this chain.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 22;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (skuId.CompareTo("uh_monthly_gem_50000") == 0)
            {
                // Here PendingCount and sku are both 23. They are still set separately and, in
                // every branch, match.
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 23;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else
            {
                // An unlisted id with a passing receipt only shows this popup; no state changes
                // and nothing is sent.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // A failed check shows a warning only; the globals keep their previous values.
            MessagePopup.SimpleMsg("#MSG_ERROR", true); 
        }
    }

    /// <summary>
    /// The error code is placed between two literals in the message text; the true flag is passed
    /// through to SimpleMsg.
    /// </summary>
    public void ResultErrorStoreIap(string jsonText)
    {
        // Parsed the same way as the other error callbacks. Only the popup call after it differs.
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        // This is the only store error handler that calls SimpleMsg. The Google, World and Japan
        // store errors all call SimpleMsgWithoutLocalize with the same text.
        MessagePopup.SimpleMsg(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", true); 
    }

	/// <summary>
	/// Same flow as the other store handlers, using ToString() and the shared "0000" detail literal.
	/// Like them, it accepts one-character ids.
	/// </summary>
	public void ResultStoreIapWorld(string jsonText)
	{
        // The World store result is parsed into the same VerifyReceipt type, and its receipt
        // string is built the same way on the next line.
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        string receipt = result.ToString();

		string skuId = string.Empty;
		bool bStatus = false;
		bool bDetail = false ;

		if (result.status == 0)
		{
			bStatus = true;
		}
        // As in the other store handlers, detail must be non-null here, whatever the status check
        // found.
        if (result.detail.CompareTo("0000") == 0)
        {
			bDetail = true;
        }
        // Only the first product entry is read, so its id alone decides the branch.
        if (result.product != null && 0 < result.product.Count)
        {
            skuId = result.product[0].product_id;
        }

        // Like the Google, default and Japan handlers, this one accepts a one-character product
        // id. For "A" the length is 1, so 0 < 1 holds here, as it does elsewhere. An
        // empty id still fails.
        if (bStatus && bDetail  && 0 < skuId.Length)
		{
	        // The first matching id wins. No two ids share a sku: "uh_noads" and
	        // "uh_gem_10000" send sku 1 and 4, with PendingCount 1 and 4.
	        if (skuId.CompareTo("uh_noads") == 0)
	        {
				GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 1;
				packet.signature = string.Empty;
                packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
	        }
			else if (skuId.CompareTo("uh_gem_1000") == 0)
			{
				// "uh_gem_1000" yields 6, as in the Google and Japan chains.
				GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 6;
				packet.signature = string.Empty;
				packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("hero_gem_3000") == 0)
			{
				// "hero_gem_3000" yields 3.
				GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 3;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
	        else if (skuId.CompareTo("uh_gem_10000") == 0)
	        {
				// "uh_gem_10000" yields 4. It is matched whole, so it never falls into the
				// "uh_gem_1000" branch above.
				GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
	        else if (skuId.CompareTo("uh_gem_30000") == 0)
	        {
				// "uh_gem_30000" yields 8.
				GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 8;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("uh_ticket_speedup") == 0)
			{
				// "uh_ticket_speedup" yields 9.
				GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 9;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_huntcnt") == 0)
			{
                // "uh_huntcnt" sets PendingCount 10, and the message below carries sku 10.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show( "Characters/Prefabs/" );
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 10;
				packet.signature = string.Empty;
				packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_ticket_noadsbuff") == 0)
			{
				// "uh_ticket_noadsbuff" yields 15.
				GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 15;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_ucoin_100") == 0)
			{
				// "uh_ucoin_100" yields 16.
				GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 16;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("uh_monthly_gem_70000") == 0)
			{
				// "uh_monthly_gem_70000" yields 22.
				GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 22;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_monthly_gem_50000") == 0)
			{
				// "uh_monthly_gem_50000" sets PendingCount 23, and the message below carries sku
				// 23.
				GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show( " " );
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 23;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_monthly_gem_23000") == 0)
			{
				// "uh_monthly_gem_23000" yields 24, matching the Google and Japan chains.
				// ResultStoreIap has no such branch.
				GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 24;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else
			{
            	// An unlisted id with a passing receipt shows a result popup only; no state
            	// changes and nothing is sent.
            	MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false); 
			}
		}
		else
		{
            // Failed status, detail or id check: notice only, with the globals left as they were.
            MessagePopup.SimpleMsg("#MSG_ERROR", true); 
		}
	}
	
	/// <summary>
	/// World store errors call SimpleMsgWithoutLocalize with true, the same call the Google and
	/// Japan store error handlers make.
	/// </summary>
	public void ResultErrorStoreIapWorld(string jsonText)
    {
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);

        MessagePopup.SimpleMsgWithoutLocalize(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", true); 
    }
	
	/// <summary>
	/// Japan store handler: same checks and branch shape, using ToString() and the shared "0000"
	/// detail literal. Ids need at least one character.
	/// </summary>
	public void ResultStoreIapJapan(string jsonText)
	{
        // The Japan chain lists the same twelve ids as ResultStoreGoogleIap and
        // ResultStoreIapWorld, in the same order and with the same values.
        IapVerifyReceipt.VerifyReceipt result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(jsonText);

        // As in every store handler, the receipt sent on is the ToString() of the parsed object,
        // not jsonText.
        string receipt = result.ToString();

		string skuId = string.Empty;
		bool bStatus = false;
		bool bDetail = false ;

		if (result.status == 0)
		{
			bStatus = true;
		}
        // A null detail throws here before any branch runs, as it does in the other store
        // handlers.
        if (result.detail.CompareTo("0000") == 0)
        {
			bDetail = true;
        }
        // Only the first product entry is read. A null or empty list leaves skuId empty, and the
        // combined check then fails.
        if (result.product != null && 0 < result.product.Count)
        {
            skuId = result.product[0].product_id;
        }

        if (bStatus && bDetail  && 0 < skuId.Length)
		{
	        // The first matching id wins. "uh_noads" and "uh_monthly_gem_70000" set
	        // PendingCount 1 and 22 and send the same skus, 1 and 22.
	        if (skuId.CompareTo("uh_noads") == 0)
	        {
				GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 1;
				packet.signature = string.Empty;
                packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
	        }
			else if (skuId.CompareTo("uh_gem_1000") == 0)
			{
				// "uh_gem_1000" yields 6.
				GameConstants.PendingCount = 6;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
				packet.sku = 6;
				packet.signature = string.Empty;
				packet.receipt = receipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
            }
	        else if (skuId.CompareTo("hero_gem_3000") == 0)
	        {
				// "hero_gem_3000" yields 3 here as well.
				GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 3;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
	        else if (skuId.CompareTo("uh_gem_10000") == 0)
	        {
				// "uh_gem_10000" yields 4. Whole-string matching keeps it apart from
				// "uh_gem_1000".
				GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 4;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
	        else if (skuId.CompareTo("uh_gem_30000") == 0)
	        {
				// "uh_gem_30000" yields 8.
				GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 8;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
			else if (skuId.CompareTo("uh_ticket_speedup") == 0)
			{
				// "uh_ticket_speedup" yields 9.
				GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 9;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_huntcnt") == 0)
			{
				// "uh_huntcnt" yields 10.
				GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 10;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_ticket_noadsbuff") == 0)
			{
				// "uh_ticket_noadsbuff" yields 15.
				GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 15;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_ucoin_100") == 0)
			{
				// "uh_ucoin_100" yields 16.
				GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 16;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_monthly_gem_70000") == 0)
			{
				GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 22;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_monthly_gem_50000") == 0)
			{
				// "uh_monthly_gem_50000" yields 23.
				GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 23;
                packet.signature = string.Empty;
                packet.receipt = receipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
			}
			else if (skuId.CompareTo("uh_monthly_gem_23000") == 0)
			{
				// "uh_monthly_gem_23000" yields 24. It is the last id tested before the fallback
				// below.
				GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
                Send_Msg_C_PurchaseGem packet = new Send_Msg_C_PurchaseGem();
                packet.sku = 24;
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
	/// Japan store errors share SimpleMsgWithoutLocalize with the Google store path, carrying the
	/// error text.
	/// </summary>
	public void ResultErrorStoreIapJapan(string jsonText)
	{
        // Parsed into the same IapError.Error type as every other error callback.
        IapError.Error jsonObj = JsonUtility.FromJson<IapError.Error>(jsonText);
	
        // For example, errorMessage "Item unavailable" with errorCode 3 shows "Item unavailable
        // (3)", and the true flag is passed along with it.
        MessagePopup.SimpleMsgWithoutLocalize(jsonObj.errorMessage + " (" + jsonObj.errorCode + ")", true); 
	}
}
