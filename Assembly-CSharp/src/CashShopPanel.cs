/*
 * Builds a cash shop screen that sorts table entries into tabs and shows them through a fixed pool
 * of ChestPurchasePanel rows. Awake creates the pool once, with one row per CashShopProductsById
 * entry. Each tab click, and each time the panel is enabled, runs UpdateStat, which hides all
 * rows, fills them in order with the entries the current tab accepts, lays out the grid again and
 * refreshes the currency label. m_nCurrentuMoneyID is shared between UpdateStat, which sets it for
 * the tabs that show a currency, and OnUpdateMoney, which reads it whenever the money event fires
 * while the panel is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using MessageDef;

public class CashShopPanel : UiPanel
{
    public UIScrollView ItemScrollView;
    public UIGrid ItemGrid;
    public UILabel PriceLabel;
    public GameObject CurrencyObject;
    public UISprite TitleLabel;
    /// <summary>
    /// Tab values run from 1 to 7, and OnClickTab maps button object names onto them.
    /// </summary>
    private enum ShopTab { Gem = 1, Costume = 2, Gold = 3, Item = 4, Event = 5, UCoin = 6, Monthly = 7 };

    /// <summary>
    /// The panel starts on the Monthly tab; only OnClickTab writes this, so the chosen tab persists
    /// across disable and enable.
    /// </summary>
    ShopTab m_nCash = ShopTab.Monthly;
    /// <summary>
    /// Material ID whose count PriceLabel shows; only the Item, Event and UCoin tabs set it, so
    /// other tabs keep the last value (0 before any of them is chosen) while CurrencyObject is
    /// hidden.
    /// </summary>
    int m_nCurrentuMoneyID;
    /// <summary>
    /// Row pool built in Awake; its size caps how many entries any tab can show.
    /// </summary>
    List<ChestPurchasePanel> m_ListItem = new List<ChestPurchasePanel>();

    void OnEnable()
    {
        // Added here and removed in OnDisable with an equal delegate, so money updates reach the
        // panel only while it is enabled.
        EventDispatcher.Instance.AddListener("EVENT_UpdateMoney", new VoidCallback(OnUpdateMoney));
        // A positive PendingCount means stored purchase data is waiting; the panel shows
        // LoadingPanel and sends a Send_Msg_C_PurchaseGem built from GameConstants values through
        // LoginNetwork before drawing the tab.
        if (0 < GameConstants.PendingCount)
        {
            UiPanel.Show("LoadingPanel");
            Send_Msg_C_PurchaseGem msg = new Send_Msg_C_PurchaseGem();
            msg.sku = GameConstants.PendingCount;
            msg.signature = GameConstants.SessionToken;
            msg.receipt = GameConstants.SessionId;
            msg.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(msg);
        }
        UpdateStat();
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateMoney", new VoidCallback(OnUpdateMoney));
    }

    public void OnClickTab(GameObject gameObject)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Button names are compared as whole strings; a name matching none of the seven leaves the
        // tab unchanged, but UpdateStat still redraws it.
        if (gameObject.name.CompareTo("Gem") == 0)
        {
            m_nCash = ShopTab.Gem;
        }
        else if (gameObject.name.CompareTo("Costume") == 0)
        {
            m_nCash = ShopTab.Costume;
        }
        else if (gameObject.name.CompareTo("Gold") == 0)
        {
            m_nCash = ShopTab.Gold;
        }
        else if (gameObject.name.CompareTo("Item") == 0)
        {
            m_nCash = ShopTab.Item;
        }
        else if (gameObject.name.CompareTo("Event") == 0)
        {
            m_nCash = ShopTab.Event;
        }
        else if (gameObject.name.CompareTo("UCoin") == 0)
        {
            m_nCash = ShopTab.UCoin;
        }
        else if (gameObject.name.CompareTo("Monthly") == 0)
        {
            m_nCash = ShopTab.Monthly;
        }

        UpdateStat();
    }

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Back runs before Hide, and PadPanel is shown last, so closing this panel returns to
        // PadPanel.
        Back();
        this.Hide();
        UiPanel.Show("PadPanel");
    }

    void OnUpdateMoney()
    {
        // Formats the count with group separators and at least one digit, e.g. 1234567 becomes
        // "1,234,567" in a culture using commas, and 0 stays "0".
        PriceLabel.text = (ItemInventory.Instance.GetMaterialCnt(m_nCurrentuMoneyID)).ToString("#,0");
    }

    public override void Awake()
    {
        base.Awake();

        // One row is created per CashShopProductsById entry, parented to the grid with unit scale
        // and left inactive until UpdateStat picks it.
        GameObject objCashShopItem = ResourceLoader.Instance.Load<GameObject>("Prefabs/CashShopPanelItem", false);
        GameObject objItem = null;
        for (int i = 0; i < GameDataTables.Instance.CashShopProductsById.Count; ++i)
        {
            objItem = GameObject.Instantiate(objCashShopItem) as GameObject;
            objItem.transform.parent = ItemGrid.transform;
            objItem.transform.localScale = Vector3.one;
            m_ListItem.Add(objItem.GetComponent<ChestPurchasePanel>());
            objItem.SetActive(false);
        }
    }
   
    void Update()
    {
        // Escape takes the same path as the close button.
        if (this.IsEscape() == true)
        {
            OnClickCloseBtn();
        }
    }


    void UpdateStat()
    {
        // nCount is the next free row; each match fills m_ListItem[nCount] and advances it, and
        // the checks against m_ListItem.Count drop further matches once the pool is full.
        int nCount = 0; ;

        // Rows from the previous tab are hidden first so only this tab's matches stay visible.
        for (int i = 0; i < m_ListItem.Count; ++i)
            m_ListItem[i].gameObject.SetActive(false);

        // Hidden by default; only the Item, Event and UCoin branches show the currency display.
        CurrencyObject.SetActive(false);
        switch (m_nCash)
        {
            case ShopTab.Gem:
                // Rows follow the dictionary's enumeration order, filtered by the listed Capacity
                // values.
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.CashShopProductsById)
                {
                    if (data.Value.Capacity == 1 ||
                        data.Value.Capacity == 6 ||
                        data.Value.Capacity == 3 ||
                        data.Value.Capacity == 4 ||
                        data.Value.Capacity == 8 ||
                        data.Value.Capacity == 10 ||
                        data.Value.Capacity == 15 ||
                        data.Value.Capacity == 9)
                    {
                        if (nCount < m_ListItem.Count)
                        {
                            m_ListItem[nCount].gameObject.SetActive(true);
                            m_ListItem[nCount].Init(data.Value);
                            ++nCount;
                        }
                    }
                }
                
                break;
            case ShopTab.Costume:
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.CashShopProductsById)
                {
                    if (data.Value.Capacity == 7 &&
                        nCount < m_ListItem.Count)
                    {
                        m_ListItem[nCount].gameObject.SetActive(true);
                        m_ListItem[nCount].Init(data.Value);
                        ++nCount;
                    }
                }
                break;
            case ShopTab.Gold:
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.CashShopProductsById)
                {
                    if (data.Value.Capacity == 2 ||
                        data.Value.Capacity == 5 ||
                        data.Value.Capacity == 11 ||
                        data.Value.Capacity == 12)
                    {
                        if (nCount < m_ListItem.Count)
                        {
                            m_ListItem[nCount].gameObject.SetActive(true);
                            m_ListItem[nCount].Init(data.Value);
                            ++nCount;
                        }
                    }
                }
                break;
            case ShopTab.Item:
                // Material 900012 becomes the shown currency when the inventory holds any of it,
                // otherwise 900005; the sprite name follows the chosen ID.
                if (ItemInventory.Instance.GetMaterialCnt(900012) > 0)
                {
                    m_nCurrentuMoneyID = 900012;
                    TitleLabel.spriteName = "material_900012";
                }
                else
                {
                    m_nCurrentuMoneyID = 900005;
                    TitleLabel.spriteName = "material_900005";
                }
                CurrencyObject.SetActive(true);
                // Four passes fill rows in a fixed order: Capacity 29 or 30, then Wood 18 to 20,
                // then Capacity 25 or 26 from BgmTracksById, then Capacity 13, 14, 20 or 21 from
                // CashShopProductsById; an entry matching more than one pass takes a row in each.
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.BgmTracksById)
                {
                    if (data.Value.Capacity == 29 || data.Value.Capacity == 30)
                    {
                        if (nCount < m_ListItem.Count)
                        {
                            m_ListItem[nCount].gameObject.SetActive(true);
                            m_ListItem[nCount].Init(data.Value);
                            ++nCount;
                        }
                    }
                }
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.BgmTracksById)
                {
                    if ((18 <= data.Value.Wood && data.Value.Wood <= 20) && nCount < m_ListItem.Count)
                    {
                        m_ListItem[nCount].gameObject.SetActive(true);
                        m_ListItem[nCount].Init(data.Value);
                        ++nCount;
                    }
                }
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.BgmTracksById)
                {
                    if ((data.Value.Capacity == 25 || data.Value.Capacity == 26) && nCount < m_ListItem.Count)
                    {
                        m_ListItem[nCount].gameObject.SetActive(true);
                        m_ListItem[nCount].Init(data.Value);
                        ++nCount;
                    }
                }
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.CashShopProductsById)
                {
                    if ((data.Value.Capacity == 13 || data.Value.Capacity == 14 || data.Value.Capacity == 20 || data.Value.Capacity == 21) &&
                        nCount < m_ListItem.Count)
                    {
                        m_ListItem[nCount].gameObject.SetActive(true);
                        m_ListItem[nCount].Init(data.Value);
                        ++nCount;
                    }
                }
                break;
            case ShopTab.Event:
                m_nCurrentuMoneyID = 900013;
                TitleLabel.spriteName = "material_900013";
                CurrencyObject.SetActive(true);
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.BgmTracksById)
                {
                    // This tab matches on the dictionary key rather than Capacity, so it shows at
                    // most one row.
                    if (nCount < m_ListItem.Count && data.Key == 23)
                    {
                        m_ListItem[nCount].gameObject.SetActive(true);
                        m_ListItem[nCount].Init(data.Value);
                        ++nCount;
                    }
                }
                break;
            case ShopTab.UCoin:
                m_nCurrentuMoneyID = 900003;
                TitleLabel.spriteName = "material_900003";
                CurrencyObject.SetActive(true);
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.BgmTracksById)
                {
                    // Entries with Capacity 17, 18 or 19 are shown, priced in material 900003.
                    if (data.Value.Capacity == 17 ||
                        data.Value.Capacity == 18 ||
                        data.Value.Capacity == 19)
                    {
                        if (nCount < m_ListItem.Count)
                        {
                            m_ListItem[nCount].gameObject.SetActive(true);
                            m_ListItem[nCount].Init(data.Value);
                            ++nCount;
                        }
                    }
                }
                break;
            case ShopTab.Monthly:
                // Monthly, the starting tab, shows CashShopProductsById entries with Capacity 22,
                // 23 or 24.
                foreach (KeyValuePair<int, ResourceData> data in GameDataTables.Instance.CashShopProductsById)
                {
                    if (data.Value.Capacity == 22 ||
                        data.Value.Capacity == 23 ||
                        data.Value.Capacity == 24)
                    {
                        if (nCount < m_ListItem.Count)
                        {
                            m_ListItem[nCount].gameObject.SetActive(true);
                            m_ListItem[nCount].Init(data.Value);
                            ++nCount;
                        }
                    }
                }
                break;
        }

        // The grid is laid out again after the activation changes, then the scroll view returns to
        // its start and the label is refreshed for the currency this tab set.
        ItemGrid.Reposition();
        ItemScrollView.ResetPosition();
        OnUpdateMoney();
    }
}
