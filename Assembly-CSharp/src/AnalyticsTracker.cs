/// <summary>
/// Implements IAnalyticsService with empty method bodies, so payment and new-user events sent here
/// are dropped and nothing is recorded.
/// </summary>
public class AnalyticsTracker : IAnalyticsService {
    public void sendPayUser(string userId, double amount, string currency, string market, string status) {
    }
    public void sendNewUser(string userId, string market) {
    }
    public AnalyticsTracker() {
    }
}
