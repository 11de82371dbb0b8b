/*
 * Drives a test purchase menu: buying a reserved test item, buying one that is unavailable, and
 * consuming an owned item. Each action first checks StoreController.IsStoreReady and, if the store
 * is not ready, only logs an error through Analytics.Create. Every fixed update the buttons are
 * toggled so that only the root button is usable before the store is ready and only the child
 * buttons after.
 */
using UnityEngine;
using UnityEngine.UI;
public class PurchaseMenu : MonoBehaviour
{
    public MenuButton RootButton;
    public MenuButton[] ChildButtons;

    public void FailPurchase()
    {
        if (StoreController.IsStoreReady)
        {
            // Uses the unavailable test id, so this purchase is meant to fail.
            MonoSingleton<AndroidInAppPurchaseManager>.Instance.Purchase("android.test.item_unavailable");
        }
        else
        {
            Analytics.Create("Error", "PaymnetManagerExample not yet inited");
        }
    }

    public void ConsumeProduct()
    {
        if (StoreController.IsStoreReady)
        {
            // Consuming is attempted only when the inventory reports the product as purchased.
            if (MonoSingleton<AndroidInAppPurchaseManager>.LegacyInstance.Inventory.IsProductPurchased("android.test.purchased"))
            {
                StoreController.consume("android.test.purchased");
            }
            else
            {
                Analytics.Create("Error", "You do not own product to consume it");
            }
        }
        else
        {
            Analytics.Create("Error", "PaymnetManagerExample not yet inited");
        }
    }

    public PurchaseMenu()
    {
    }

    public void SuccsesPurchase()
    {
        if (StoreController.IsStoreReady)
        {
            MonoSingleton<AndroidInAppPurchaseManager>.Instance.Purchase("android.test.purchased");
        }
        else
        {
            Analytics.Create("Error", "PaymnetManagerExample not yet inited");
        }
    }

    public void init()
    {
        // Starts store setup; the buttons switch over once IsStoreReady turns true in FixedUpdate.
        StoreController.init();
    }

    private void FixedUpdate()
    {
        // Button states are reapplied on every tick, not just when readiness changes.
        if (StoreController.IsStoreReady)
        {
            RootButton.DisabledButton();
            foreach (MenuButton a in ChildButtons)
            {
                a.EnabledButton();
            }
        }
        else
        {
            RootButton.EnabledButton();
            foreach (MenuButton a in ChildButtons)
            {
                a.DisabledButton();
            }
        }
    }
}
