/*
 * Handles the server's reply to receipt verification for an in-app purchase. The JSON becomes a
 * VerifyReceipt, which is accepted only when status is 0, detail is "0000" and a product id is
 * present. The first product id is then mapped to a sku number, and the receipt is forwarded to
 * the game server in a Send_Msg_C_PurchaseGem message. Before sending, every branch stores the sku
 * in GameConstants.PendingCount, clears SessionToken, stores the receipt string in SessionId and
 * shows the loading panel.
 */
using UnityEngine;

public partial class PurchaseReceiptHandler : MonoBehaviour {

	public void ReceiptVerificationResponse(string _responseText)
	{
		// JsonUtility fills VerifyReceipt's fields by matching their names in the response text.
		var result = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(_responseText);
		// This string form of the parsed result is the text both stored as SessionId and sent as
		// the packet's receipt.
		string strReceipt = result.ToString();

		string product_id = string.Empty;

		bool resultStatus = false;
		bool resultDetail = false;
		if( 0 == result.status ) 
		{	
			resultStatus = true;
		}
		// detail must equal "0000" exactly; any other code fails the check, even when status is 0.
		if( 0 == result.detail.CompareTo("0000") ) 
		{
			resultDetail = true;
		}

		// Only the first product is used. A null or empty list leaves product_id empty, and that
		// makes the check below take the error branch.
		if (result.product != null && 0 < result.product.Count)
		{
			product_id = result.product[0].product_id;
		}
			
		// All three conditions must hold; otherwise the generic error popup is shown and nothing
		// is sent.
		if( resultStatus && resultDetail && 0 < product_id.Length)
		{
			// The branches differ only in the sku number, and in each one PendingCount is set to
			// that same sku.
			if( 0 == product_id.CompareTo( "uh_noads") )
			{
				// PendingCount and SessionId are set before the send, so they already hold the
				// pending purchase when the server replies.
				GameConstants.PendingCount = 1;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = strReceipt;
				
				UiPanel.Show("LoadingPanel");
				MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
				packet.sku = 1; 
				packet.signature = string.Empty;
				packet.receipt = strReceipt;
				// msg_id is taken from GameConstants.LastTimestamp at send time.
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
				
			}else if( 0 == product_id.CompareTo( "uh_gem_1000" ) )
			{
				// 보석 구매
				GameConstants.PendingCount = 6;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = strReceipt;
				
				UiPanel.Show("LoadingPanel");
				MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
				packet.sku = 6; 
				packet.signature = string.Empty;
				packet.receipt = strReceipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
			}
			else if( 0 == product_id.CompareTo( "hero_gem_3000" ) ) // 보석3000
			{
				// 보석 구매
				GameConstants.PendingCount = 3;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = strReceipt;
				
				UiPanel.Show("LoadingPanel");
				MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
				// Sku numbers don't follow the order of this chain: hero_gem_3000 maps to 3 while
				// uh_gem_1000 maps to 6. A new product's sku can't be inferred from where it sits
				// in the list.
				packet.sku = 3; 
				packet.signature = string.Empty;
				packet.receipt = strReceipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
			}
			else if( 0 == product_id.CompareTo( "uh_gem_10000" ) ) // 보석10000
			{
				// 보석 구매
				GameConstants.PendingCount = 4;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = strReceipt;
				
				UiPanel.Show("LoadingPanel");
				MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
				packet.sku = 4; 
				packet.signature = string.Empty;
				packet.receipt = strReceipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
			}
			else if( 0 == product_id.CompareTo( "uh_gem_30000" ) ) // 보석30000
			{
				// 보석 구매
				GameConstants.PendingCount = 8;
				GameConstants.SessionToken = string.Empty;
				GameConstants.SessionId = strReceipt;
				
				UiPanel.Show("LoadingPanel");
				MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
				packet.sku = 8; 
				packet.signature = string.Empty;
				packet.receipt = strReceipt;
				packet.msg_id = GameConstants.LastTimestamp;
				GameContext.LoginNetwork.Send(packet);
			}
            else if (0 == product_id.CompareTo("uh_ticket_speedup")) // 승급패키지
            {
                // From here on the branches keep the same four steps with skus 9, 10, 15 and 16;
                // only the sku differs.
                GameConstants.PendingCount = 9;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 9;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (0 == product_id.CompareTo("uh_huntcnt")) // 사냥권패키지
            {
                GameConstants.PendingCount = 10;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 10;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (0 == product_id.CompareTo("uh_ticket_noadsbuff")) // 정식발매 이용권
            {
                GameConstants.PendingCount = 15;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 15;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (0 == product_id.CompareTo("uh_ucoin_100"))
            {
                GameConstants.PendingCount = 16;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 16;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            
            else if (0 == product_id.CompareTo("uh_monthly_gem_70000")) // 월정액 70000
            {
                // 보석 구매
                GameConstants.PendingCount = 22;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 22;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (0 == product_id.CompareTo("uh_monthly_gem_50000")) // 월정액 50000
            {
                // 보석 구매
                GameConstants.PendingCount = 23;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 23;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else if (0 == product_id.CompareTo("uh_monthly_gem_23000")) // 월정액 23000
            {
                // 보석 구매
                GameConstants.PendingCount = 24;
                GameConstants.SessionToken = string.Empty;
                GameConstants.SessionId = strReceipt;

                UiPanel.Show("LoadingPanel");
                MessageDef.Send_Msg_C_PurchaseGem packet = new MessageDef.Send_Msg_C_PurchaseGem();
                packet.sku = 24;
                packet.signature = string.Empty;
                packet.receipt = strReceipt;
                packet.msg_id = GameConstants.LastTimestamp;
                GameContext.LoginNetwork.Send(packet);
            }
            else
			{
				// A verified but unmapped product id sends nothing, shows no loading panel and
				// leaves PendingCount and SessionId unchanged.
				MessagePopup.SimpleMsg("#MSG_UNKNOWN_SKU",false);
			}
		}
		else
		{
			// Failed verification shows #MSG_ERROR with true as the second argument, while the
			// unknown-sku popup above passes false.
			MessagePopup.SimpleMsg("#MSG_ERROR",true);
		}
	}

}
