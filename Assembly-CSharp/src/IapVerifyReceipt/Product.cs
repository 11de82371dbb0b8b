/*
 * Holds one serializable product record of string fields plus a numeric charge amount, and renders
 * it as labeled multi-line text in field order.
 */
using System;
using System.Text;

namespace IapVerifyReceipt
	{
		[System.Serializable]
		public class Product
		{
			public System.String log_time;
			public System.String appid;
			public System.String product_id;
			/// <summary>
			/// This is the only non-string field, and concatenation formats it with the current
			/// culture, so 1.5 may print as 1,5.
			/// </summary>
			public System.Double charge_amount;
			public System.String tid;
			public System.String detail_pname;
			public System.String bp_info;
			public System.String tcash_flag;

	public Product ()
	{}

	/// <summary>
	/// This is declared without override, so the labeled text comes only through a Product-typed
	/// reference, and a null field prints as nothing after its label.
	/// </summary>
	public System.String ToString()
			{
				StringBuilder str = new System.Text.StringBuilder("[Product]\n");
				str.Append("log_time: " + this.log_time + "\n");
				str.Append("appid: " + this.appid + "\n");
				str.Append("product_id: " + this.product_id + "\n");
				str.Append("charge_amount: " + this.charge_amount + "\n");
				str.Append("tid: " + this.tid + "\n");
				str.Append("detail_pname: " + this.detail_pname + "\n");
				str.Append("bp_info: " + this.bp_info + "\n");
				str.Append("tcash_flag: " + this.tcash_flag + "\n");
		return str.ToString();
	}
	}
}
