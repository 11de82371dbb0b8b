/*
 * Contract for reporting new users and completed payments to an analytics backend.
 */
using System.Runtime.CompilerServices;
public interface IAnalyticsService
{
	void sendNewUser(string objId, string objName);
	void sendPayUser(string buyer_id, double money, string out_trade_no, string productName, string productId);
}
