/*
 * Receives in-app purchase results as JSON strings and turns them into popups, server messages or
 * a receipt check. Four handlers (Goods, Gem, Gacha, Random) read a VerifyReceipt reply. Each
 * accepts it when status is 0, detail is "0000" and the first product id passes a length test,
 * then maps that id through a chain of exact comparisons to a numeric sku. A match writes
 * PendingCount, SessionToken and SessionId on the static GameConstants, shows the loading panel
 * and sends a purchase message through GameContext.LoginNetwork. Six error handlers show the
 * reply's message and code in a popup, and two payment handlers pass the transaction id and
 * receipt to MonetizationManager.Instance.VerifyReceipt. The handlers here use no instance fields;
 * only the GameConstants values they write carry over from one call to the next.
 */
using UnityEngine;

public partial class PurchaseReceiptHandler : MonoBehaviour {

	/// <summary>
	/// Handles a verification reply for the Goods path. It sets two flags from status and detail
	/// and takes the first product id. Only when both flags are true and the id is non-empty does
	/// it run the lookup chain. A match stores the sku and receipt, shows the loading panel and
	/// sends a purchase message. An unknown id shows the unknown-sku popup, and a failed check
	/// shows the error popup. Nothing is returned and no exception is caught in this method.
	/// </summary>
	public void ReceiveIapResultRetErr_Goods(string json)
	{
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		// The receipt is read once, before any check, so whichever branch runs sends the same
		// string. Every handler uses ToString() for this.
		string receipt = obj.ToString();

		// product starts empty, so when no entry is read the length test below fails and the flow
		// goes to the error popup, even with both flags true.
		string product = string.Empty;
		// Turns true only for status 0; any other value, such as 1 or -1, leaves it false.
		bool bLocalVerifyResult = false;
		// Turns true only when detail compares equal to "0000"; "0001" or an empty detail leaves
		// it false.
		bool bStoreVerifyResult = false;

		if (obj.status == 0)
		{
			bLocalVerifyResult = true;
		}

		// CompareTo returns 0 for an equal string, so this branch runs only for a detail of
		// "0000".
		if (obj.detail.CompareTo("0000") == 0)
		{
			bStoreVerifyResult = true;
		}

		// Only the first entry's id is used, and only when the list has at least one entry.
		// With Count 3, product is product[0].product_id. With Count 0 or a null list, product
		// stays empty.
		if (obj.product != null && obj.product.Count > 0)
		{
			product = obj.product[0].product_id;
		}
		

		// All three conditions must hold. Here any id of one or more characters passes the length
		// test, while Gem, Gacha and Random need two or more. Example: status 0, detail "0000", id
		// "uh_noads" enters the chain. Status 0, detail "0000" and an empty product list give
		// length 0 and the #MSG_ERROR popup.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (0 < product.Length))
		{
			// Every branch runs the same steps with its own number. PendingCount and msg.sku both
			// take the number, SessionToken is cleared, SessionId takes the receipt, then the
			// panel shows and the message is sent. The numbers are not consecutive (1, 6, 3, 4, 8,
			// 9, 10, 15, 16, 22, 23, 24), so read each one from its branch, not from its place in
			// the chain.
			if (product.CompareTo("uh_noads") == 0)
			{
				// In every branch PendingCount is set to the same value as the msg.sku sent below,
				// here 1 for "uh_noads".
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				// SessionId holds the same ToString() string that goes into msg.receipt.
				// SessionToken is reset to empty on each matched purchase.
				GameConstants.SessionId = receipt;

				// The panel is shown before Send, and nothing in this file hides it again.
				UiPanel.Show("LoadingPanel");

				// signature is always empty in these messages; only sku, receipt and msg_id change
				// from purchase to purchase.
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				// msg_id is read from LastTimestamp when the message is built, so two purchases
				// sent before that value changes carry the same msg_id.
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("uh_gem_1000") == 0)
			{
				// "uh_gem_1000" maps to 6, not 2; the number is not derived from the id's position
				// or its amount.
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
				// "hero_gem_3000" is the only id in the chain without the "uh_" prefix, so a
				// "uh_gem_3000" id falls through to the unknown-sku popup.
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
				// "uh_gem_10000" gives 4 while "uh_gem_30000" below gives 8, so the numbers do not
				// grow with the amount in a fixed step.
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
				// The ticket and count ids (speedup 9, huntcnt 10, noadsbuff 15) go through the
				// same purchase message as the gem ids, with only the sku telling them apart.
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
				// The three monthly ids map to 22, 23 and 24, in the order 70000, 50000, 23000, so
				// the largest amount gets the smallest of the three numbers.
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
				// Reached when both checks pass and the id is non-empty but matches none of the
				// twelve ids. No GameConstants field is written and nothing is sent, so values
				// from an earlier purchase stay in place.
				MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
			}
		}
		else
		{
			// Reached when status is not 0, detail is not "0000", or no product id was read. One
			// popup covers all three cases, so the user sees the same message whichever check
			// failed.
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
		}
	}
	/// <summary>
	/// Parses an IapError reply and shows its text and code in one popup, passing false as the
	/// second argument, as Chest does. Example: errorMessage "Canceled" with errorCode 3 gives
	/// "Canceled (3)".
	/// </summary>
	public void ReceiveIapResultRetErr_Error(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		// The message comes first and the code follows in parentheses after one space. An empty
		// errorMessage still yields " (" plus the code plus ")".
		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + " (" + obj.errorCode + ")", false);
	}
	/// <summary>
	/// Handles a store verification reply for the Gem path. Its flow matches the Goods handler,
	/// with the same ToString() receipt, detail text and product ids.
	/// </summary>
	public void ReceiveIapResultRetErr_Gem(string json)
	{
		// Unlike Goods, this handler's length test below needs two or more characters. Otherwise
		// the parsing, both flags and the lookup chain are the same.
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		// The receipt string is built before any check, as in Goods, so every branch that sends
		// uses this one value.
		string receipt = obj.ToString();

		// product stays empty when the list is null or has no entries, which then fails the length
		// test.
		string product = string.Empty;
		// The local result starts as false and turns true only when status is 0.
		bool bLocalVerifyResult = false;
		// The store result starts as false and turns true only when detail exactly matches the
		// text below.
		bool bStoreVerifyResult = false;

		// As in Goods, only status 0 counts as a local pass.
		if (obj.status == 0)
		{
			bLocalVerifyResult = true;
		}

		// Only "0000" counts as a store pass; any other detail falls to the error popup.
		if (obj.detail.CompareTo("0000") == 0)
		{
			bStoreVerifyResult = true;
		}

		// The same rule as above applies: only product[0] is read, and only when the list has one
		// or more entries.
		if (obj.product != null && obj.product.Count > 0)
		{
			product = obj.product[0].product_id;
		}

		// The length test here is 1 < product.Length. A one-character id such as "x" reaches
		// #MSG_ERROR in this handler, while Goods would pass it into the chain and show
		// #MSG_UNKNOWN_SKU instead.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (1 < product.Length))
		{
			// The chain below uses the same twelve ids and numbers as Goods. A change to one id or
			// sku has to be made in all four verify handlers to keep them alike.
			if (product.CompareTo("uh_noads") == 0)
			{
				// PendingCount equals msg.sku in each branch here too, for example 1 for
				// "uh_noads".
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				// Send is the last step of every branch, after GameConstants and the panel have
				// been updated.
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("uh_gem_1000") == 0)
			{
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
				// "hero_gem_3000" maps to 3, the same as in the other three verify handlers.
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
				// The monthly ids give 22, 23 and 24 here as well, matching Goods, Gacha and
				// Random.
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
				// An id that passes the checks but matches none of the twelve writes no
				// GameConstants value and sends nothing.
				MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
			}
		}
		else
		{
			// Covers a status other than 0, a detail other than "0000", or an id shorter than two
			// characters.
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
		}
	}
	/// <summary>
	/// Same parsing and text as the Error handler, "errorMessage (errorCode)", but passes true as
	/// the second argument, as Exchg and ISystem do.
	/// </summary>
	public void ReceiveIapResultRetErr_Gold(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + " (" + obj.errorCode + ")", true);
	}
	/// <summary>
	/// Handles a verification reply for the Gacha path with the same flags, the two-character
	/// length test and the same twelve-id chain as Gem. A match sends the purchase message. An
	/// unknown id or a failed check gives the matching popup.
	/// </summary>
	public void ReceiveIapResultRetErr_Gacha(string json)
	{
		// The reply must parse as a VerifyReceipt, the same type the Goods, Gem and Random
		// handlers read.
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		// As in the other verify handlers, the receipt sent is obj.ToString(), built once before
		// the checks.
		string receipt = obj.ToString();

		string product = string.Empty;
		bool bLocalVerifyResult = false;
		bool bStoreVerifyResult = false;

		// Only status 0 counts as a local pass.
		if (obj.status == 0)
		{
			bLocalVerifyResult = true;
		}

		// Only a detail equal to "0000" counts as a store pass.
		if (obj.detail.CompareTo("0000") == 0)
		{
			bStoreVerifyResult = true;
		}

		// As in the other handlers, only product[0] is read, and only when at least one entry
		// exists.
		if (obj.product != null && obj.product.Count > 0)
		{
			product = obj.product[0].product_id;
		}

		// As in Gem, an id must have at least two characters. "uh_noads" (8 characters) passes,
		// while "" or "x" goes to #MSG_ERROR.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (1 < product.Length))
		{
			// Each branch sets PendingCount and msg.sku to the same number, clears SessionToken,
			// stores the receipt in SessionId, shows the panel and sends.
			if (product.CompareTo("uh_noads") == 0)
			{
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("uh_gem_1000") == 0)
			{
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
				// The only id without the "uh_" prefix, mapped to 3.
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
				// No match among the twelve ids: nothing is written or sent.
				MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
			}
		}
		else
		{
			// Any failed check, including a missing or one-character id, ends here.
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
		}
	}
	/// <summary>
	/// Parses an IapResponse and passes result.txid and result.receipt, in that order, to
	/// VerifyReceipt on the MonetizationManager singleton. Neither value is checked here before the
	/// call, and no popup or panel is shown.
	/// </summary>
	public void PaymentResponse(string json)
	{
		IapResponse.Response obj = JsonUtility.FromJson<IapResponse.Response>(json);
		// The transaction id is the first argument and the receipt the second.
		MonetizationManager.Instance.VerifyReceipt(obj.result.txid, obj.result.receipt);
	}
	/// <summary>
	/// Passes a confirmation reply on. It uses the same two fields as PaymentResponse, in the same
	/// order, and calls VerifyReceipt as well.
	/// </summary>
	public void PaymentConfirmResponse(string json) {
		IapResponse.Response obj = JsonUtility.FromJson<IapResponse.Response>(json);
		MonetizationManager.Instance.VerifyReceipt(obj.result.txid, obj.result.receipt);
	}
	/// <summary>
	/// Handles a store verification reply for the Random path, using the same ToString() receipt
	/// and product ids as the other handlers.
	/// </summary>
	public void ReceiveIapResultRetErr_Random(string json)
	{
		// Like Gem and Gacha, this handler needs an id of at least two characters. A match writes
		// the sku and receipt to GameConstants and sends the purchase message. A failed check or
		// an unknown id shows a popup.
		IapVerifyReceipt.VerifyReceipt obj = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(json);
		// The receipt is again obj.ToString(), built before the checks.
		string receipt = obj.ToString();

		string product = string.Empty;
		bool bLocalVerifyResult = false;
		bool bStoreVerifyResult = false;

		// Only status 0 counts as a local pass.
		if (obj.status == 0)
		{
			bLocalVerifyResult = true;
		}

		// Only a detail equal to "0000" counts as a store pass.
		if (obj.detail.CompareTo("0000") == 0)
		{
			bStoreVerifyResult = true;
		}

		// At least one entry is required, and here too the first entry's id is used. With
		// Count 1, product is product[0].product_id. With Count 0, product stays empty.
		if (obj.product != null && obj.product.Count > 0)
		{
			product = obj.product[0].product_id;
		}

		// Example: status 0, detail "0000" and id "uh_huntcnt" pass and reach the branch that
		// sends sku 10. The same reply with status 2 goes to #MSG_ERROR.
		if ((true == bLocalVerifyResult) && (bStoreVerifyResult == true) && (1 < product.Length))
		{
			// The twelve ids and their numbers are the same as in the other three verify handlers.
			if (product.CompareTo("uh_noads") == 0)
			{
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = receipt;

				UiPanel.Show("LoadingPanel");
				
				MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
				msg.sku = 1;
				msg.signature = string.Empty;
				msg.receipt = receipt;
				msg.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(msg);
			}
			else if (product.CompareTo("uh_gem_1000") == 0)
			{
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
				// "uh_huntcnt" gives 10 for both PendingCount and msg.sku.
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
				// An id that passes the checks but is not one of the twelve shows the unknown-sku
				// popup and sends nothing.
				MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU", false);
			}
		}
		else
		{
			// A status other than 0, a detail other than "0000", or an id shorter than two
			// characters ends here.
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
		}
	}
	/// <summary>
	/// Differs from the other error handlers in calling SimpleMsg, the method the verify handlers
	/// use with "#"-prefixed keys. Here it gets the raw "errorMessage (errorCode)" text instead of
	/// a key, with true as the second argument.
	/// </summary>
	public void ReceiveIapResultRetErr_GpGem(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsg(obj.errorMessage + " (" + obj.errorCode + ")", true);
	}
	/// <summary>
	/// Same text as the Error handler, "errorMessage (errorCode)", shown through
	/// SimpleMsgWithoutLocalize with true.
	/// </summary>
	public void ReceiveIapResultRetErr_Exchg(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + " (" + obj.errorCode + ")", true);
	}
	/// <summary>
	/// Same as the Error handler, including the false second argument.
	/// </summary>
	public void ReceiveIapResultRetErr_Chest(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + " (" + obj.errorCode + ")", false);
	}
	/// <summary>
	/// Same as Exchg: the "errorMessage (errorCode)" text goes to SimpleMsgWithoutLocalize with
	/// true.
	/// </summary>
	public void ReceiveIapResultRetErr_ISystem(string json)
	{
		IapError.Error obj = JsonUtility.FromJson<IapError.Error>(json);

		MessagePopup.SimpleMsgWithoutLocalize(obj.errorMessage + " (" + obj.errorCode + ")", true);
	}
}
