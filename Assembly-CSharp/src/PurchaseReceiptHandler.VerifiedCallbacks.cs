/*
 * Turns JSON callback strings from the store purchase flow into server requests and error popups.
 * Each verified-receipt handler parses a VerifyReceipt and accepts it only when status is 0,
 * detail is "0000" and the first product has a non-empty id. It then maps that id to a numeric
 * code. The three consumable and non-consumable handlers do this mapping inline, while the
 * subscription handler passes the id to SetResponsePurchaseData, which holds the same twelve-entry
 * table. A match writes the code and receipt into GameConstants, shows the loading panel and sends
 * a Send_Msg_C_PurchaseGem over GameContext.LoginNetwork. Purchase and consume responses are
 * forwarded to MonetizationManager.VerifyReceipt, and every error handler shows errorMessage and
 * errorCode together in one popup line.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using MessageDef;

public partial class PurchaseReceiptHandler : MonoBehaviour
{

    /// <summary>
    /// Parses one verification result and, if it passes three checks, sends the purchase to the
    /// server with a numeric product code. The same id-to-code table is written out again in
    /// OnNonConsumableVerified, OnConsumableVerified and SetResponsePurchaseData. Each copy is
    /// independent, so an edit to one of them doesn't reach the other three.
    /// </summary>
    public void OnAutomaticConsumableVerified(string _message)
    {

        // FromJson builds a new VerifyReceipt from _message. The object itself is not kept after
        // this call; only the string from ToString and the first product id are used past this
        // point.
        IapVerifyReceipt.VerifyReceipt receipt = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(_message);
        // receipt_data is computed once and reused for both SessionId and the message's receipt
        // field, so the two always carry the identical string.
        string receipt_data = receipt.ToString();
        // sku, status and is_mine_data all start in their failing state. Each is changed only by a
        // passing check, so any check that fails leaves the request rejected.
        string sku = String.Empty;
        bool status = false;
        bool is_mine_data = false;

        // Only a status of exactly 0 counts as success. Any other value, positive or negative,
        // ends in the #MSG_ERROR popup below.
        if (receipt.status == 0) { status = true; }
        // detail must equal "0000" under the culture-sensitive CompareTo, which returns 0 only for
        // a match. detail is dereferenced directly, so a null detail throws a
        // NullReferenceException here instead of reaching the error popup.
        if (receipt.detail.CompareTo("0000") == 0) { is_mine_data = true; }

        // The product id comes from the first entry of the list. A null or empty list leaves sku
        // empty, and the request is rejected at the length check below.
        if (receipt.product != null)
        {
            if (0 < receipt.product.Count)
            {
                // Entries after the first are ignored. If product_id is null, sku becomes null,
                // and once status and detail have both passed, the sku.Length test below throws
                // instead of showing #MSG_ERROR. The && operator short-circuits, so a failed
                // status or detail check never reaches that test.
                sku = receipt.product[0].product_id;
            }
        }

        // sku must have at least one character (0 < sku.Length) to be dispatched. An empty sku
        // fails this check and the player gets the error in the outer else.
        if (status && is_mine_data && 0 < sku.Length)
        {
            // The twelve ids are tested in order, and the first one that is equal wins. An id that
            // matches none of them falls to #MSG_UNKNOWN_SKU, a different popup from the
            // #MSG_ERROR shown for a failed receipt.
            if (sku.CompareTo("uh_noads") == 0)
            {
                // PendingCount is a static member of GameConstants and gets the same number that
                // goes into the message's sku field. Any code reading GameConstants sees the new
                // value as soon as this line runs.
                GameConstants.PendingCount = 1;
                // SessionToken is cleared on every accepted purchase, so no value left from an
                // earlier purchase remains next to this receipt.
                GameConstants.SessionToken = String.Empty;
                // SessionId holds the whole receipt string, the same one that is sent below.
                GameConstants.SessionId = receipt_data;

                // The loading panel is shown before the send. Nothing in this method hides it
                // again.
                UiPanel.Show("LoadingPanel");

                // A new message object is built for each purchase, so no field values carry over
                // from one send to the next.
                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                // The numeric sku sent to the server is set per branch, separately from
                // PendingCount. Here both are 1, and every other branch also sends its own
                // PendingCount, for example 9 and 9 below.
                tmp_msg_purchase_gem.sku = 1;
                // signature is sent empty in every branch of this file; only the receipt field
                // carries the store data.
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                // msg_id is read from GameConstants.LastTimestamp at send time. This method never
                // changes that value, so two purchases sent with no update in between carry the
                // same msg_id.
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                // Send is the last step, after all shared state is written, so the GameConstants
                // values above are already in place when the message goes out.
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_1000") == 0)
            {
                // uh_gem_1000 maps to 6 in both PendingCount and the sent code. The codes don't
                // follow the order of the table: the next id gets 3.
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                // This must stay equal to the PendingCount written above. The two numbers are
                // separate literals, so changing one does not change the other.
                tmp_msg_purchase_gem.sku = 6;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("hero_gem_3000") == 0)
            {
                // hero_gem_3000 is the only id without the uh_ prefix. The comparison is on the
                // whole string, so the prefix has no special meaning to the chain.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 3;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_10000") == 0)
            {
                // uh_gem_10000 begins with the text "uh_gem_1000", but CompareTo tests
                // whole-string equality. The earlier uh_gem_1000 branch therefore doesn't capture
                // it, and this branch yields 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 4;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_30000") == 0)
            {
                // Same steps as the other branches, with code 8 for uh_gem_30000. Only the number
                // differs from branch to branch, both in PendingCount and in the message.
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 8;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ticket_speedup") == 0)
            {
                // PendingCount and the sent sku are both 9 here. Nothing in this handler
                // range-checks them before they are stored or sent.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 9;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_huntcnt") == 0)
            {
                // uh_huntcnt gives 10, stored as PendingCount and sent as the sku code.
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 10;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // uh_ticket_noadsbuff also contains "noads", yet whole-string equality keeps it
                // out of the uh_noads branch. It yields 15.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 15;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ucoin_100") == 0)
            {
                // uh_ucoin_100 gives 16. The number in the id is not the code sent.
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 16;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // The three monthly ids take 22, 23 and 24 in the order 70000, 50000, 23000, so
                // the code rises as the number in the id falls.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 22;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_50000") == 0)
            {
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 23;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_23000") == 0)
            {
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 24;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else
            {
                // An accepted receipt with an unlisted id lands here. No GameConstants value is
                // written and no message is sent. The popup gets false as its second argument,
                // unlike the true passed with #MSG_ERROR.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // Reached when status isn't 0, detail isn't "0000", or sku is empty. As with an
            // unknown id, no shared state changes and nothing goes to the server.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }


    }


    /// <summary>
    /// This handles a verified non-consumable receipt. Its layout mirrors the consumable handler:
    /// it reads the first product entry and accepts a one-character sku.
    /// </summary>
    public void OnNonConsumableVerified(string _message)
    {

        // Same parse as in OnAutomaticConsumableVerified. The checks below run in the same order
        // and reject the same inputs.
        IapVerifyReceipt.VerifyReceipt receipt = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(_message);
        // The plain receipt text from ToString() is used here, and every branch of this
        // method sends that text.
        string receipt_data = receipt.ToString();
        // sku starts empty, so a receipt without a product list ends at #MSG_ERROR, not
        // #MSG_UNKNOWN_SKU.
        string sku = String.Empty;
        bool status = false;
        bool is_mine_data = false;

        // status 0 is the only accepted value, the same rule as in the other verified handlers.
        if (receipt.status == 0) { status = true; }
        // A null detail throws here before any popup, because CompareTo is called on it directly.
        if (receipt.detail.CompareTo("0000") == 0) { is_mine_data = true; }

        // As in the automatic-consumable path, the product id comes from the first entry. A null
        // or empty list leaves sku as "".
        if (receipt.product != null)
        {
            if (0 < receipt.product.Count)
            {
                // Only the first product is read. A null product_id makes sku null, and the Length
                // test below then throws once status and detail have passed.
                sku = receipt.product[0].product_id;
            }
        }

        // An sku of length 1 passes here, as it does in the automatic-consumable and subscription
        // paths.
        if (status && is_mine_data && 0 < sku.Length)
        {
            // The mapping here is uh_noads 1, uh_gem_1000 6, hero_gem_3000 3, uh_gem_10000 4,
            // uh_gem_30000 8, uh_ticket_speedup 9, uh_huntcnt 10, uh_ticket_noadsbuff 15,
            // uh_ucoin_100 16, and the monthly 70000, 50000 and 23000 ids give 22, 23 and 24. It
            // is the same table as in the other three copies.
            if (sku.CompareTo("uh_noads") == 0)
            {
                // PendingCount and the message's sku are set to the same literal in each branch;
                // here both are 1.
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 1;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_1000") == 0)
            {
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = String.Empty;
                // SessionId takes the full receipt string, the same value that goes into the
                // message's receipt field below.
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 6;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                // The message goes out only after PendingCount, SessionToken and SessionId are all
                // written for this purchase.
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("hero_gem_3000") == 0)
            {
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 3;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_10000") == 0)
            {
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 4;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_30000") == 0)
            {
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 8;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ticket_speedup") == 0)
            {
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                // uh_ticket_speedup sends 9, matching the PendingCount set three lines above.
                tmp_msg_purchase_gem.sku = 9;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_huntcnt") == 0)
            {
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 10;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 15;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ucoin_100") == 0)
            {
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                // uh_ucoin_100 sends 16 here, as in the other three copies of the table.
                tmp_msg_purchase_gem.sku = 16;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_70000") == 0)
            {
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 22;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_50000") == 0)
            {
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 23;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_23000") == 0)
            {
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 24;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else
            {
                // Unlisted ids get #MSG_UNKNOWN_SKU with false as the second argument. Nothing is
                // stored or sent.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // A failed status, a failed detail or an empty sku shows #MSG_ERROR with true as the
            // second argument.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }


    /// <summary>
    /// Parses an IapError and shows errorMessage followed by errorCode in parentheses, passing true
    /// as the popup flag.
    /// </summary>
    public void ReceiptVerificationError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // C# string concatenation turns a null errorMessage into an empty string, so a null
        // message with code 5 shows " (5)".
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// The error fields are concatenated around " (" and ")", as in ReceiptVerificationError. For
    /// example, errorMessage "Timeout" and errorCode 3 give "Timeout (3)".
    /// </summary>
    public void OnAutomaticConsumableVerificationError(string _message)
    {
        // This handler and OnLicenseCheckError pass false as the popup flag; every other error
        // handler here passes true.
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", false);
    }


    /// <summary>
    /// Verifies a consumable receipt with the same three checks and the same inline twelve-id table
    /// as OnAutomaticConsumableVerified and OnNonConsumableVerified.
    /// </summary>
    public void OnConsumableVerified(string _message)
    {
        // FromJson creates a fresh VerifyReceipt for each call, so nothing from an earlier
        // callback is reused.
        IapVerifyReceipt.VerifyReceipt receipt = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(_message);
        // The plain receipt text from ToString() is used here, and it is what every branch
        // stores as SessionId and sends.
        string receipt_data = receipt.ToString();
        string sku = String.Empty;
        bool status = false;
        bool is_mine_data = false;

        // Only status 0 sets status to true; every other value keeps it false and leads to
        // #MSG_ERROR.
        if (receipt.status == 0) { status = true; }
        // detail must be exactly "0000". A null detail throws at this call.
        if (receipt.detail.CompareTo("0000") == 0) { is_mine_data = true; }

        // A null product list skips the lookup and leaves sku empty.
        if (receipt.product != null)
        {
            if (0 < receipt.product.Count)
            {
                // The first product's id is the only one dispatched. A null id makes sku null, and
                // the Length test below then throws if the first two checks passed.
                sku = receipt.product[0].product_id;
            }
        }

        // All three conditions must hold. The && short-circuits, so sku.Length is read only after
        // status and detail pass.
        if (status && is_mine_data && 0 < sku.Length)
        {
            // This is a first-match-wins chain using culture-sensitive CompareTo. The first branch
            // stores 1 as PendingCount and sends 1 as the sku code.
            if (sku.CompareTo("uh_noads") == 0)
            {
                GameConstants.PendingCount = 1;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 1;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_1000") == 0)
            {
                // uh_gem_1000 stores and sends 6.
                GameConstants.PendingCount = 6;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 6;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("hero_gem_3000") == 0)
            {
                // hero_gem_3000 stores and sends 3, a lower code than uh_gem_1000's 6 even though
                // it comes later in the chain.
                GameConstants.PendingCount = 3;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 3;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_10000") == 0)
            {
                // uh_gem_10000 needs full equality, so it is not taken by the uh_gem_1000 test
                // above and yields 4.
                GameConstants.PendingCount = 4;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 4;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_gem_30000") == 0)
            {
                GameConstants.PendingCount = 8;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 8;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ticket_speedup") == 0)
            {
                // uh_ticket_speedup stores and sends 9.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 9;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_huntcnt") == 0)
            {
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 10;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ticket_noadsbuff") == 0)
            {
                // uh_ticket_noadsbuff stores and sends 15. Full-string equality keeps it apart
                // from uh_noads.
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 15;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_ucoin_100") == 0)
            {
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 16;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_70000") == 0)
            {
                // The monthly ids give 22, 23 and 24 for 70000, 50000 and 23000 in that order.
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 22;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_50000") == 0)
            {
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 23;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else if (sku.CompareTo("uh_monthly_gem_23000") == 0)
            {
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = String.Empty;
                GameConstants.SessionId = receipt_data;

                UiPanel.Show("LoadingPanel");

                Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
                tmp_msg_purchase_gem.sku = 24;
                tmp_msg_purchase_gem.signature = String.Empty;
                tmp_msg_purchase_gem.receipt = receipt_data;
                tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
            }
            else
            {
                // Unlisted ids reach here after passing every receipt check. No message is sent
                // and GameConstants is left as it was.
                MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
            }
        }
        else
        {
            // A failed receipt check shows #MSG_ERROR, passing true as the flag.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }

    public void OnConsumableVerificationError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // errorCode is joined by string concatenation, so it appears in its default ToString form.
        // For example, message "Busy" and code 7 give "Busy (7)".
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// Shows the non-consumable verification error with the same "message (code)" text and true as
    /// the flag.
    /// </summary>
    public void OnNonConsumableVerificationError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// The subscription verification error uses the same format and the true flag as the other
    /// verification errors.
    /// </summary>
    public void OnSubscriptionVerificationError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // For example, errorMessage "Expired" with errorCode 4 shows "Expired (4)".
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// Uses SimpleMsgWithoutLocalize instead of SimpleMsg, as OnPurchaseResponseError and
    /// OnRestoreError do. The text passed in is built the same way as in the other handlers.
    /// </summary>
    public void OnPurchaseError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // With errorMessage "Cancelled" and errorCode 6, the text passed is "Cancelled (6)".
        MessagePopup.SimpleMsgWithoutLocalize(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// Runs the same receipt checks as the other verified handlers but hands the id-to-code mapping
    /// to SetResponsePurchaseData instead of repeating it.
    /// </summary>
    public void OnSubscriptionVerified(string _message)
    {
        // The parsed receipt is used only inside this method; only receipt_data and sku are passed
        // on.
        IapVerifyReceipt.VerifyReceipt receipt = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(_message);
        // The plain receipt text from ToString() is what gets passed on to the dispatcher.
        string receipt_data = receipt.ToString();
        string sku = String.Empty;
        bool status = false;
        bool is_mine_data = false;

        if (receipt.status == 0) { status = true; }
        // A null detail throws here before any popup, as in the other verified handlers.
        if (receipt.detail.CompareTo("0000") == 0) { is_mine_data = true; }

        // The product id comes from the first entry. A null or empty list leaves sku as "", which
        // fails the one-character minimum below.
        if (receipt.product != null)
        {
            if (0 < receipt.product.Count)
            {
                // A null product_id makes sku null, and the Length test below throws once status
                // and detail have passed.
                sku = receipt.product[0].product_id;
            }
        }

        // At least one character is needed before dispatch. That keeps an empty sku away from
        // SetResponsePurchaseData.
        if (status && is_mine_data && 0 < sku.Length)
        {
            // Both arguments have already passed the receipt checks. SetResponsePurchaseData
            // itself only matches the id.
            SetResponsePurchaseData(sku, receipt_data);
        }
        else
        {
            // Without the three checks passing, no shared state changes and no server message is
            // sent.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }

    /// <summary>
    /// Maps a product id to its numeric code and, on a match, records the code and receipt in
    /// GameConstants, shows the loading panel and sends the purchase message.
    /// OnSubscriptionVerified calls it after its checks pass. sku is dereferenced by CompareTo, so
    /// a null sku throws at the first test.
    /// </summary>
    void SetResponsePurchaseData(String sku, string receipt_data)
    {
        // This is an else-if chain with culture-sensitive CompareTo, where only the first matching
        // branch runs. Each id is tested by one branch only, so every branch can be taken for
        // its id.
        if (sku.CompareTo("uh_noads") == 0)
        {
            // For uh_noads both PendingCount and the message's sku are 1. Each branch repeats this
            // pairing with its own number.
            GameConstants.PendingCount = 1;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 1;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_gem_1000") == 0)
        {
            // uh_gem_1000 gives 6. The whole string must match, so uh_gem_10000 passes this test
            // by.
            GameConstants.PendingCount = 6;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 6;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("hero_gem_3000") == 0)
        {
            // hero_gem_3000 gives 3.
            GameConstants.PendingCount = 3;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 3;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_gem_10000") == 0)
        {
            // uh_gem_10000 gives 4.
            GameConstants.PendingCount = 4;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 4;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_gem_30000") == 0)
        {
            // uh_gem_30000 gives 8.
            GameConstants.PendingCount = 8;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 8;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_ticket_speedup") == 0)
        {
            // uh_ticket_speedup gives 9.
            GameConstants.PendingCount = 9;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 9;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_huntcnt") == 0)
        {
            // uh_huntcnt gives 10.
            GameConstants.PendingCount = 10;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 10;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_ticket_noadsbuff") == 0)
        {
            // uh_ticket_noadsbuff gives 15.
            GameConstants.PendingCount = 15;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 15;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_ucoin_100") == 0)
        {
            // uh_ucoin_100 gives 16.
            GameConstants.PendingCount = 16;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 16;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_monthly_gem_70000") == 0)
        {
            // The monthly ids 70000, 50000 and 23000 give 22, 23 and 24 in that order.
            GameConstants.PendingCount = 22;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 22;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_monthly_gem_50000") == 0)
        {
            GameConstants.PendingCount = 23;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 23;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else if (sku.CompareTo("uh_monthly_gem_23000") == 0)
        {
            GameConstants.PendingCount = 24;
            GameConstants.SessionToken = String.Empty;
            GameConstants.SessionId = receipt_data;

            // The loading panel is shown before the send in this branch too, and this method never
            // hides it.
            UiPanel.Show("LoadingPanel");

            Send_Msg_C_PurchaseGem tmp_msg_purchase_gem = new Send_Msg_C_PurchaseGem();
            tmp_msg_purchase_gem.sku = 24;
            tmp_msg_purchase_gem.signature = String.Empty;
            tmp_msg_purchase_gem.receipt = receipt_data;
            tmp_msg_purchase_gem.msg_id = GameConstants.LastTimestamp;
            // As in every branch, the send comes after the shared GameConstants values are
            // written.
            GameContext.LoginNetwork.Send(tmp_msg_purchase_gem);
        }
        else
        {
            // An id not in the table shows #MSG_UNKNOWN_SKU with false as the flag. Nothing is
            // stored and nothing is sent.
            MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
        }
    }


    /// <summary>
    /// Parses an IapResponse and forwards its txid and receipt to the MonetizationManager instance.
    /// No popup is shown and no GameConstants value is written here.
    /// </summary>
    public void OnPurchaseResponse(string _message)
    {

        // response.result is dereferenced directly below, so a response without a result throws a
        // NullReferenceException.
        IapResponse.Response response = JsonUtility.FromJson<IapResponse.Response>(_message);

        // txid is passed first and receipt second, the same order used in OnConsumeResponse.
        MonetizationManager.Instance.VerifyReceipt(response.result.txid, response.result.receipt);

    }

    /// <summary>
    /// Shows the purchase-response error through SimpleMsgWithoutLocalize, like OnPurchaseError.
    /// </summary>
    public void OnPurchaseResponseError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // For example, errorMessage "Timeout" with errorCode 9 shows "Timeout (9)", passing true
        // as the flag.
        MessagePopup.SimpleMsgWithoutLocalize(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// After the consume response, the same txid and receipt pair is passed to VerifyReceipt, as
    /// after the purchase response. result must be non-null here as well.
    /// </summary>
    public void OnConsumeResponse(string _message)
    {

        // A fresh IapResponse is parsed for each callback, so no txid from an earlier response is
        // carried over.
        IapResponse.Response response = JsonUtility.FromJson<IapResponse.Response>(_message);

        // Only the two result fields are read here; any other field of the response is ignored.
        MonetizationManager.Instance.VerifyReceipt(response.result.txid, response.result.receipt);
    }

    /// <summary>
    /// errorCode is shown in its default text form. For example, message "Fail" and code 2 give
    /// "Fail (2)".
    /// </summary>
    public void OnConsumeError(string _message)
    {

        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// Shows a query error with the shared "message (code)" format and true as the flag.
    /// </summary>
    public void OnQueryError(string _message)
    {

        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // A null errorMessage with code 2 gives " (2)", because concatenation treats null as
        // empty.
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// Shows a restore error through SimpleMsgWithoutLocalize, with true as the flag, like the
    /// purchase error handlers.
    /// </summary>
    public void OnRestoreError(string _message)
    {

        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // With errorMessage "NoItems" and errorCode 0, the text shown is "NoItems (0)".
        MessagePopup.SimpleMsgWithoutLocalize(error.errorMessage + " (" + error.errorCode + ")", true);
    }

    /// <summary>
    /// The literal " (" sits between errorMessage and errorCode. For example, "Denied" with
    /// code 1 gives "Denied" + " (" + "1", followed by the closing ")", i.e. "Denied (1)".
    /// </summary>
    public void OnLicenseCheckError(string _message)
    {
        IapError.Error error = JsonUtility.FromJson<IapError.Error>(_message);
        // Unlike most error handlers here, this one passes false as the popup flag, as
        // OnAutomaticConsumableVerificationError does.
        MessagePopup.SimpleMsg(error.errorMessage + " (" + error.errorCode + ")", false);
    }

}
