/*
 * Turns purchase callbacks, each arriving as a JSON string, into game actions. Some callbacks
 * parse a verify-receipt result and, when it passes, send a purchase message to the login server.
 * Others hand a transaction id and receipt to MonetizationManager.Instance.VerifyReceipt, and the
 * rest show an error popup. The four receipt methods share one flow: status must be 0, detail must
 * equal "0000", and the first product entry's id must pass a length test and then match one of
 * twelve literals. A match writes PendingCount, SessionToken and SessionId on GameConstants, shows
 * the LoadingPanel and sends a Send_Msg_C_PurchaseGem whose sku equals PendingCount and whose
 * msg_id comes from GameConstants.LastTimestamp. An unmatched id shows "#MSG_UNKNOWN_SKU", a
 * failed check shows "#MSG_ERROR", and neither path writes to GameConstants.
 */
using UnityEngine;

public partial class PurchaseReceiptHandler : MonoBehaviour
{
    /// <summary>
    /// Receipt callback that reports a purchase to the login server only when all three checks
    /// pass. The id must be longer than one character, while fireFingerDrag and fireFingerUpdate
    /// accept a single character. So a one-character id such as "A" shows "#MSG_ERROR" here, but
    /// "#MSG_UNKNOWN_SKU" in fireFingerDrag. No literal in the chain is that short, so the two
    /// length tests differ only in which popup a short id gets.
    /// </summary>
    public void fireFingerRelease(string eventData)
    {
        // Apart from the ToString call below, status, detail and product are the only parts of the
        // parsed result that this method reads.
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        // The text later sent as msg.receipt and stored in SessionId comes from the parsed
        // object's ToString, not from eventData itself. Its contents therefore depend on how
        // VerifyReceipt renders itself.
        string receipt = res.ToString();
        string product = string.Empty;
        // Both flags start false and each is set by one test below. Both must be true, together
        // with a long enough product id, before any branch runs.
        bool bResult = false;
        bool bDetail = false;
        
        // Only status 0 counts as a pass. Every other value, negative or positive, leaves bResult
        // false.
        if(res.status == 0)
        {
            bResult = true;
        }

        // CompareTo returning 0 serves as an equality test against the literal. Any other detail,
        // including an empty one, leaves bDetail false.
        if(res.detail.CompareTo("0000") == 0)
        {
            bDetail = true;
        }

        // Any list of one or more entries sets product. A null list or an empty one
        // leaves product empty, and an empty id fails the length check below.
        if(res.product != null && res.product.Count > 0 )
        {
            // Only index 0 is read. Further entries are ignored, so a receipt listing two products
            // is handled as its first one.
            product = res.product[0].product_id;
        }

        // All three conditions are tested together. A failure in any one of them goes straight to
        // the "#MSG_ERROR" popup at the end, whatever the other two hold.
        if (bResult == true && bDetail == true && product.Length > 1)
        {
            // The chain compares the id with each literal in turn and stops at the first equal
            // one. The literals are all distinct, so at most one branch runs per call.
            if (product.CompareTo("uh_noads") == 0)
            {
                // PendingCount gets the same number that msg.sku gets below, 1 for uh_noads. Every
                // branch keeps that pairing, so the two values always agree after a send.
                GameConstants.PendingCount = 1;
                // SessionToken is cleared and SessionId takes the receipt text before the message
                // is built, so both are already in place when Send is called.
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                // The loading panel is shown before the message goes out. Nothing in this method
                // hides it again.
                UiPanel.Show("LoadingPanel");

                // Every branch builds the same message shape: sku, an empty signature, the receipt
                // text and msg_id. Only sku differs between branches.
                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                // msg_id is copied from GameConstants.LastTimestamp as it stands at this call.
                // This method reads that value but never updates it.
                msg.msg_id = GameConstants.LastTimestamp;
                // Send is the last step of the branch, and the method returns right after it
                // without waiting for any reply.
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_1000") == 0)
            {
                // uh_gem_1000 maps to 6 for both PendingCount and sku.
                GameConstants.PendingCount = 6;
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
            else if (product.CompareTo("hero_gem_3000") == 0)
            {
                // hero_gem_3000 is the only literal here without the "uh_" prefix. It maps to 3.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 3;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_10000") == 0)
            {
                // uh_gem_10000 maps to 4. A near match such as "uh_gem_100" equals none of the
                // literals and falls through to "#MSG_UNKNOWN_SKU".
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 4;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_30000") == 0)
            {
                // uh_gem_30000 maps to 8.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 8;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_speedup") == 0)
            {
                // uh_ticket_speedup maps to 9 for both values.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 9;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_huntcnt") == 0)
            {
                // uh_huntcnt maps to 10.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 10;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // uh_ticket_noadsbuff maps to 15. It is a different literal from uh_noads, which
                // took the first branch with 1.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 15;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ucoin_100") == 0)
            {
                // uh_ucoin_100 maps to 16.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 16;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // The three monthly products take 22, 23 and 24, following their order in the
                // chain: 70000, 50000, then 23000.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 22;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_50000") == 0)
            {
                // uh_monthly_gem_50000 maps to 23.
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 23;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_23000") == 0)
            {
                // uh_monthly_gem_23000 maps to 24. It is the last literal tried before the
                // unknown-SKU popup.
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 24;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // Reached when all checks pass but the id matches no literal. GameConstants is
                // left as it was, and false is passed where the error path passes true.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // Covers a status other than 0, a detail other than "0000", or an id of length 0 or 1.
            // Nothing is written to GameConstants and nothing is sent.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }

    /// <summary>
    /// Error callback that parses data as an IapError.Error and shows a single popup. With
    /// errorMessage "Canceled" and errorCode 3, the text is "Canceled (3)".
    /// </summary>
    public void ReceiptError(string data)
    {
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        // String concatenation turns errorCode into text whatever its type, and a null
        // errorMessage joins as an empty string, giving for example " (3)".
        MessagePopup.SimpleMsg(res.errorMessage + " (" + res.errorCode + ")", true);
    }

    /// <summary>
    /// Uses the same receipt text and the first product entry, product[0], as fireFingerRelease.
    /// </summary>
    public void fireFingerDrag(string eventData)
    {
        // Same parse and the same status and detail tests as fireFingerRelease. Only the length
        // test on the product id differs.
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        // The receipt text again comes from ToString on the parsed object, not from the raw
        // eventData.
        string receipt = res.ToString();
        string product = string.Empty;
        bool bResult = false;
        bool bDetail = false;

        // Status 0 is the only passing value, as in the other receipt handlers.
        if(res.status == 0)
        {
            bResult = true;
        }

        // Detail must equal "0000" exactly for bDetail to become true.
        if(res.detail.CompareTo("0000") == 0)
        {
            bDetail = true;
        }

        // Count > 0 is what keeps index 0 in range. A single-entry list sets product.
        if(res.product != null && res.product.Count > 0 )
        {
            product = res.product[0].product_id;
        }

        // Here one character is enough, so a one-character id reaches the branches below:
        // "A".Length is 1, which passes > 0.
        if (bResult == true && bDetail == true && product.Length > 0)
        {
            // The literal chain, the numbers and the GameConstants writes match fireFingerRelease
            // branch for branch. uh_noads gives 1 for both PendingCount and sku.
            if (product.CompareTo("uh_noads") == 0)
            {
                // PendingCount and msg.sku are set to the same number in each branch here too.
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                // SessionId holds the receipt text that is also sent as msg.receipt.
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");
                
                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                // msg_id reuses the current LastTimestamp. This method does not change that value.
                msg.msg_id = GameConstants.LastTimestamp;
                // The send happens after the GameConstants writes and after the loading panel is
                // shown.
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_1000") == 0)
            {
                // uh_gem_1000 maps to 6.
                GameConstants.PendingCount = 6;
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
            else if (product.CompareTo("hero_gem_3000") == 0)
            {
                // hero_gem_3000 maps to 3.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 3;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_10000") == 0)
            {
                // uh_gem_10000 maps to 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 4;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_30000") == 0)
            {
                // uh_gem_30000 maps to 8.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 8;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_speedup") == 0)
            {
                // uh_ticket_speedup maps to 9.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 9;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_huntcnt") == 0)
            {
                // uh_huntcnt maps to 10.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 10;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // uh_ticket_noadsbuff maps to 15.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 15;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ucoin_100") == 0)
            {
                // uh_ucoin_100 maps to 16.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 16;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // uh_monthly_gem_70000 maps to 22.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 22;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_50000") == 0)
            {
                // uh_monthly_gem_50000 maps to 23.
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 23;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_23000") == 0)
            {
                // uh_monthly_gem_23000 maps to 24.
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 24;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // Because the length test here is > 0, a one-character id that passes status and
                // detail ends here rather than at "#MSG_ERROR".
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // Reached only for a non-zero status, a detail other than "0000", or an empty product
            // id. No state is written.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }

    /// <summary>
    /// Error callback like ReceiptError, shown through the same SimpleMsg call.
    /// </summary>
    public void fireFingerDown(string data)
    {
        // Gives the same text as ReceiptError for the same data. Message "Timeout" with code 7
        // shows "Timeout (7)".
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        // true is passed as the second argument, the same value ReceiptError and PaymentError use.
        MessagePopup.SimpleMsg(res.errorMessage + " (" + res.errorCode + ")", true);
    }

    /// <summary>
    /// Passes the transaction id and receipt straight to MonetizationManager.Instance's
    /// VerifyReceipt. res.result is read without a null check, so a response lacking it throws
    /// here.
    /// </summary>
    public void fireFingerScroll(string eventData)
    {
        // Only result.txid and result.receipt are read from the parsed response. Any other field
        // is ignored.
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        // The argument order is txid first, then receipt, the same in every response handler in
        // this class.
        MonetizationManager.Instance.VerifyReceipt(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Error callback that shows errorMessage followed by errorCode in parentheses, with true as
    /// the second argument, as ReceiptError does.
    /// </summary>
    public void PaymentError(string data)
    {
        // Parses data as an IapError.Error, the same type every error callback here uses.
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        MessagePopup.SimpleMsg(res.errorMessage + " (" + res.errorCode + ")", true);
    }

    /// <summary>
    /// Same shape as PaymentError, joined with the same literals but passing false instead of true
    /// as the second argument.
    /// </summary>
    public void deactivatingFingerDown(string data)
    {
        // Parses the same error shape as PaymentError, so the same data yields the same popup
        // text.
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        // false is the only difference from PaymentError. The concatenated text is built
        // identically.
        MessagePopup.SimpleMsg(res.errorMessage + " (" + res.errorCode + ")", false);
    }

    /// <summary>
    /// Uses the market receipt and the first product entry. bResult becomes true only for status 0.
    /// Only a detail equal to the literal below sets bDetail; any other detail sends the result to
    /// the final SimpleMsg.
    /// </summary>
    public void fireFingerUp(string eventData)
    {
        // Same parse as the other receipt handlers. eventData must be VerifyReceipt JSON.
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        // The receipt string comes from ToString on the parsed result and is reused for both
        // SessionId and msg.receipt.
        string receipt = res.ToString();
        string product = string.Empty;
        bool bResult = false;
        bool bDetail = false;
        
        // Status 0 is required. Any other value routes to the "#MSG_ERROR" popup.
        if(res.status == 0)
        {
            bResult = true;
        }

        // Detail is compared with "0000", and only a 0 result from CompareTo sets bDetail.
        if(res.detail.CompareTo("0000") == 0)
        {
            bDetail = true;
        }

        // As in fireFingerRelease, one entry is enough, and only the first is read.
        if(res.product != null && res.product.Count > 0 )
        {
            product = res.product[0].product_id;
        }

        // Ids must be at least two characters long. An empty product always falls through to the
        // SimpleMsg below.
        if (bResult == true && bDetail == true && product.Length > 1)
        {
            // Same twelve literals in the same order as fireFingerRelease. uh_noads maps to 1.
            if (product.CompareTo("uh_noads") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                // SessionId takes the receipt text and SessionToken is cleared before sending.
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                // msg_id comes from LastTimestamp unchanged.
                msg.msg_id = GameConstants.LastTimestamp;
                // The purchase message goes to LoginNetwork. This method does nothing after
                // sending.
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_1000") == 0)
            {
                // uh_gem_1000 maps to 6.
                GameConstants.PendingCount = 6;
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
            else if (product.CompareTo("hero_gem_3000") == 0)
            {
                // hero_gem_3000 maps to 3.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 3;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_10000") == 0)
            {
                // uh_gem_10000 maps to 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 4;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_30000") == 0)
            {
                // uh_gem_30000 maps to 8.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 8;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_speedup") == 0)
            {
                // uh_ticket_speedup maps to 9.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 9;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_huntcnt") == 0)
            {
                // uh_huntcnt maps to 10.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 10;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // uh_ticket_noadsbuff maps to 15.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 15;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ucoin_100") == 0)
            {
                // uh_ucoin_100 maps to 16.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 16;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // uh_monthly_gem_70000 maps to 22.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 22;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_50000") == 0)
            {
                // uh_monthly_gem_50000 maps to 23.
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 23;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_23000") == 0)
            {
                // uh_monthly_gem_23000 maps to 24.
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 24;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // An id of two or more characters matching no literal ends here, with false as the
                // second argument.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // Reached for a non-zero status, a detail other than "0000", or an id shorter than two
            // characters. Nothing is sent.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }

    /// <summary>
    /// Response callback that passes result.txid and result.receipt from the parsed
    /// IapResponse.Response to MonetizationManager.Instance.VerifyReceipt. It writes no
    /// GameConstants state itself.
    /// </summary>
    public void fireFingerInput(string eventData)
    {
        // eventData must be IapResponse.Response JSON, not the VerifyReceipt shape the receipt
        // handlers parse.
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.Instance.VerifyReceipt(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Response callback with the same body as fireFingerInput. The parsed txid and receipt go to
    /// MonetizationManager.Instance.VerifyReceipt in that order.
    /// </summary>
    public void circuitFire(string eventData)
    {
        // Parses the same response type as fireFingerScroll and fireFingerInput.
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        MonetizationManager.Instance.VerifyReceipt(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Completes the transaction through VerifyReceipt on Instance, as circuitFire does.
    /// res.result must be present.
    /// </summary>
    public void compositionFire(string eventData)
    {
        // The parsed response supplies the two values forwarded below. No other field is read.
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        // Forwards txid then receipt. Nothing else runs after this call in the method.
        MonetizationManager.Instance.VerifyReceipt(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Sends the transaction through VerifyReceipt on Instance, as fireFingerInput and
    /// circuitFire do.
    /// </summary>
    public void fireFingerEnter(string eventData)
    {
        // Same parse as compositionFire. Only result is read from it.
        IapResponse.Response res = JsonUtility.FromJson<IapResponse.Response>(eventData);

        // Hands off to MonetizationManager.Instance with the same two arguments in the same order
        // as the other response callbacks.
        MonetizationManager.Instance.VerifyReceipt(res.result.txid, res.result.receipt);
    }

    /// <summary>
    /// Error callback. The popup text is the error message and error code joined by fixed literals,
    /// shown through SimpleMsg.
    /// </summary>
    public void restingCircuit(string data)
    {
        // Parses the error data the same way as ReceiptError and PaymentError.
        IapError.Error res = JsonUtility.FromJson<IapError.Error>(data);

        // Passes true, so for the same data this popup matches ReceiptError's. Code 5 with message
        // "Failed" reads "Failed (5)".
        MessagePopup.SimpleMsg(res.errorMessage + " (" + res.errorCode + ")", true);
    }

    /// <summary>
    /// Uses the purchase receipt and the first product entry. A status of 0 keeps the result, and
    /// any other status rejects it.
    /// </summary>
    public void fireFingerUpdate(string eventData)
    {
        // Same parse and checks as fireFingerDrag, including the > 0 length test on the product
        // id.
        IapVerifyReceipt.VerifyReceipt res = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(eventData);

        // The receipt text comes from ToString on the parsed object, as in the other receipt
        // handlers.
        string receipt = res.ToString();
        string product = string.Empty;
        bool bResult = false;
        bool bDetail = false;

        // Status 0 is the only value that sets bResult.
        if(res.status == 0)
        {
            bResult = true;
        }

        // Detail must compare equal to "0000" for bDetail to be set.
        if(res.detail.CompareTo("0000") == 0)
        {
            bDetail = true;
        }

        // One entry is enough here, as in the other receipt handlers.
        if(res.product != null && res.product.Count > 0 )
        {
            product = res.product[0].product_id;
        }

        // A one-character id passes. An empty or missing list gives length 0 and leads to the
        // SimpleMsg at the end.
        if (bResult == true && bDetail == true && product.Length > 0)
        {
            // Same chain as the other receipt handlers. uh_noads maps to 1 for PendingCount and
            // sku.
            if (product.CompareTo("uh_noads") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = string.Empty;
                // SessionId stores the receipt text that is also placed in msg.receipt below.
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 1;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                // msg_id is read from LastTimestamp, which this method leaves unchanged.
                msg.msg_id = GameConstants.LastTimestamp;
                // Send is the final step. The loading panel stays up after it returns.
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_1000") == 0)
            {
                // uh_gem_1000 maps to 6.
                GameConstants.PendingCount = 6;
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
            else if (product.CompareTo("hero_gem_3000") == 0)
            {
                // hero_gem_3000 maps to 3.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 3;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_10000") == 0)
            {
                // uh_gem_10000 maps to 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 4;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_gem_30000") == 0)
            {
                // uh_gem_30000 maps to 8.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 8;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_speedup") == 0)
            {
                // uh_ticket_speedup maps to 9.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 9;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_huntcnt") == 0)
            {
                // uh_huntcnt maps to 10.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 10;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // uh_ticket_noadsbuff maps to 15.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 15;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_ucoin_100") == 0)
            {
                // uh_ucoin_100 maps to 16.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 16;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // uh_monthly_gem_70000 maps to 22.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 22;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_50000") == 0)
            {
                // uh_monthly_gem_50000 maps to 23.
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;

                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 23;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else if (product.CompareTo("uh_monthly_gem_23000") == 0)
            {
                // uh_monthly_gem_23000 maps to 24, the last literal in the chain.
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = receipt;
                
                UiPanel.Show("LoadingPanel");

                MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
                msg.sku = 24;
                msg.signature = string.Empty;
                msg.receipt = receipt;
                msg.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                // Any non-empty id that matches no literal ends here, a one-character id among
                // them, and GameConstants is not written.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // A non-zero status, or no product id, ends here with no state written.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }
}
