/*
 * Runs a fixed analytics demo on one shared bridge instance: Awake starts tracking, then Start
 * sends a view, two events, a startup timing, a custom key, advertising-ID collection and a sample
 * purchase.
 */
using UnityEngine;

public class AnalyticsDemo : MonoBehaviour
{
    private void Awake()
    {
        // Unity calls Awake before Start, so tracking is started before any of the sends below.
        MonoSingleton<AnalyticsBridge>.LegacyInstance.StartTracking();
    }

    private void Start()
    {
        MonoSingleton<AnalyticsBridge>.LegacyInstance.SendView("Home Screen");
        MonoSingleton<AnalyticsBridge>.LegacyInstance.SendEvent("Category", "Action", "label");
        MonoSingleton<AnalyticsBridge>.LegacyInstance.SendEvent("Category", "Action", "label", 100L, "screen", "main");
        // Time.time is in seconds, so it is scaled to milliseconds before the cast drops the fraction.
        MonoSingleton<AnalyticsBridge>.LegacyInstance.SendTiming("App Started", (long)(UnityEngine.Time.time * 1000f));
        MonoSingleton<AnalyticsBridge>.LegacyInstance.SetKey("SCREEN", "MAIN");
        MonoSingleton<AnalyticsBridge>.LegacyInstance.EnableAdvertisingIdCollection(true);
        PurchaseTackingExample();
    }

    public void PurchaseTackingExample()
    {
        MonoSingleton<AnalyticsBridge>.LegacyInstance.CreateTransaction("0_123456", "In-app Store", 2.1f, 0.17f, 0f, "USD");
        // Passes the same ID string as the transaction created just above.
        MonoSingleton<AnalyticsBridge>.LegacyInstance.CreateItem("0_123456", "Level Pack: Space", "L_789", "Game expansions", 1.99f, 1, "USD");
    }
}
