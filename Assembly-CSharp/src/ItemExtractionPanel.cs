/*
 * Runs a nine-slot extraction screen that consumes chosen inventory items for a gem or gold price
 * and then shows how many shards came back. Items enter or leave the slots through
 * SetSacrificeItem, and UpdateState redraws the screen from the state field and the slots. A
 * confirmed payment sends the request, deducts the price, removes the items and switches to
 * Extracting. The shard count arrives later as EVENT_ItemExtractionResult, which starts
 * CoExtraction. CoExtraction ends by turning idlePanel on, and both the close button and the
 * auto-making loop wait for that before returning to Idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ItemExtractionPanel : MonoBehaviour
{
    [System.Serializable]
    public class SlotInfo
    {
        /// <summary>
        /// Each slot has an icon, a grade frame and a shard marker; only CoExtraction turns the
        /// shard marker on.
        /// </summary>
        public UISprite iconSpr;
        public UISprite gradeSpr;
        public UISprite shardSpr;
    }
    private enum ExtractionState
    {
        Idle,
        Extracting,
        Finished
    }
    /// <summary>
    /// Fixed nine slots, walked in step with slotViews, so slotViews needs at least nine entries;
    /// null marks an empty slot.
    /// </summary>
    private ItemInventory.Item[] items = new ItemInventory.Item[9];
    public UILabel gemCountLabel;
    public UILabel goldCountLabel;
    public UILabel shardCountLabel;
    public ItemExtractionPanel.SlotInfo[] slotViews;
    public UIPlayTween resultTween;
    public GameObject idlePanel;
    public GameObject extraPanel;
    public GameObject makingPanel;
    public GameObject resultPanel;
    public GameObject buttonPanel;
    private ExtractionState state;
    /// <summary>
    /// Set while auto-making runs, so the manual buttons that check it do nothing until
    /// OnClickStopAutoMakingBtn clears it.
    /// </summary>
    private bool isBlocking;
    /// <summary>
    /// Slot indices that held consumed items, recorded at send time so CoExtraction can place shard
    /// markers only where items were.
    /// </summary>
    private List<int> emptySlotIdx = new List<int>();
    private ProtectedInt resultCount = new ProtectedInt(0);
    private void OnAutoMaking(object p)
    {
        // A true value is ignored; only a false one stops the loop, which includes the false that
        // CoAutoMaking fires when it ends.
        bool flag = (bool)p;
        if (!flag)
        {
            OnClickStopAutoMakingBtn();
        }
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_ItemExtractionResult", new ValueCallback<object>(OnItemExtractionResult));
        EventDispatcher.Instance.RemoveListener("EVENT_AutoMaking", new ValueCallback<object>(OnAutoMaking));
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = null;
        }
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so a hidden panel never reacts to
    /// extraction results.
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_ItemExtractionResult", new ValueCallback<object>(OnItemExtractionResult));
        EventDispatcher.Instance.AddListener("EVENT_AutoMaking", new ValueCallback<object>(OnAutoMaking));
        UpdateState();
        resultCount.Value = 0;
        isBlocking = false;
    }

    public void OnClickAutoSelectionBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (isBlocking)
        {
            return;
        }
        _OnClickAutoSelectionBtn();
    }

    /// <summary>
    /// Returns false and leaves the slots unchanged when the inventory has no sorted items, when
    /// HasNotSacrificeItem is false, or when nine counted items are already in place. On success
    /// the slots are emptied and up to nine sorted items are announced through
    /// EVENT_SelectItemInInven; this method never writes them into the slots itself.
    /// </summary>
    private bool _OnClickAutoSelectionBtn()
    {
        int num = ItemInventory.Instance.GetSortedItemCnt();
        int num2 = 0;
        ItemInventory.Item item = null;
        if (num <= 0)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", (object)"#MSG_NOTHING_SELECTITEM");
            return false;
        }
        if (!ItemInventory.Instance.HasNotSacrificeItem())
        {
            return false;
        }
        if (9 <= GetSacrificeCnt())
        {
            return false;
        }
        ItemInventory.Instance.ResetSacrificeItem();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateStateInvenItem");
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = null;
        }
        // Stops after nine non-null items even when more are sorted, and null entries do not count
        // toward the nine.
        for (int j = 0; j < num && num2 < 9; j++)
        {
            item = ItemInventory.Instance.GetSortedItem(j);
            if (item != null)
            {
                num2++;
                EventDispatcher.Instance.FireEvent(true, "EVENT_SelectItemInInven", (object)item);
            }
        }
        return true;
    }

    /// <summary>
    /// Toggles an item: one already in a slot is unmarked and removed, otherwise it goes into the
    /// first empty slot. Returns false outside Idle or when all nine slots are full, and a second
    /// call with the same item takes it back out.
    /// </summary>
    public bool SetSacrificeItem(ItemInventory.Item item)
    {
        if (state != ExtractionState.Idle)
        {
            return false;
        }
        for (int i = 0; i < items.Length; i++)
        {
            if (item == items[i])
            {
                item.IsMarked = false;
                items[i] = null;
                UpdateState();
                return true;
            }
        }
        for (int j = 0; j < items.Length; j++)
        {
            if (items[j] == null)
            {
                item.IsMarked = true;
                items[j] = item;
                UpdateState();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts only filled slots whose item ItemInventory still holds, so both prices scale with
    /// this number rather than with the filled slots.
    /// </summary>
    private int GetSacrificeCnt()
    {
        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            if (ItemInventory.Instance.HasItem(items[i]))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Extracting hides every panel, and Finished only hides makingPanel and refreshes shards. Any
    /// other state redraws every slot and both prices, for example 3 counted items show 600 gems
    /// and 150,000 gold.
    /// </summary>
    public void UpdateState()
    {
        if (state == ExtractionState.Extracting)
        {
            idlePanel.SetActive(false);
            makingPanel.SetActive(false);
            resultPanel.SetActive(false);
            buttonPanel.SetActive(false);
        }
        else if (state == ExtractionState.Finished)
        {
            makingPanel.SetActive(false);
            shardCountLabel.text = GameContext.Options.ShardCount.ToString("#,0");
        }
        else
        {
            idlePanel.SetActive(false);
            makingPanel.SetActive(true);
            resultPanel.SetActive(true);
            buttonPanel.SetActive(true);
            for (int i = 0; i < items.Length; i++)
            {
                // Shard markers are cleared on every Idle redraw, so the ones left from the last
                // result disappear once OK is pressed.
                slotViews[i].shardSpr.gameObject.SetActive(false);
                if (items[i] != null)
                {
                    slotViews[i].iconSpr.gameObject.SetActive(true);
                    slotViews[i].gradeSpr.gameObject.SetActive(true);
                    slotViews[i].iconSpr.mainTexture = items[i].DisplayName;
                    slotViews[i].iconSpr.color = items[i].GetIconColor();
                    slotViews[i].gradeSpr.color = GameDataTables.Instance.GetGradeColor(items[i].Grade);
                }
                else
                {
                    slotViews[i].iconSpr.gameObject.SetActive(false);
                    slotViews[i].gradeSpr.gameObject.SetActive(false);
                }
            }
            int sacrificeCnt = GetSacrificeCnt();
            gemCountLabel.text = (sacrificeCnt * 200).ToString("#,0");
            goldCountLabel.text = (sacrificeCnt * 50000).ToString("#,0");
            shardCountLabel.text = GameContext.Options.ShardCount.ToString("#,0");
        }
    }

    public void OnClickGemBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (state != ExtractionState.Idle)
        {
            return;
        }
        // The gem path has no isBlocking check, only the Idle check below.
        int sacrificeCnt = GetSacrificeCnt();
        if (sacrificeCnt <= 0)
        {
            return;
        }
        // The gem price is checked against GemBalance, which is the same field deducted after the
        // player confirms.
        if (GameContext.Options.GemBalance < sacrificeCnt * 200)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
            return;
        }
        MessagePopup.AskCostMsg("#MSG_ASK_ITEMEXTRACTION_GEM", sacrificeCnt * 200, 0, new MessagePopup.ChoiceCallback(OnResultGem));
    }

    private void OnResultGem(int result)
    {
        if (result == 1)
        {
            // type 1 marks the gem payment, and OnResultGold sends 2. The balances are sent as
            // they stand before the price is deducted below.
            MessageDef.Send_Msg_C_ItemExtraction message = new MessageDef.Send_Msg_C_ItemExtraction();
            message.type = 1;
            message.gem = GameContext.Options.GemBalance;
            message.gold = GameContext.Options.CoinCount;
            message.shard = GameContext.Options.ShardCount;
            MessageDef.Send_Msg_C_ItemExtraction.DelItem delItem = null;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != null)
                {
                    delItem = new MessageDef.Send_Msg_C_ItemExtraction.DelItem();
                    delItem.id = items[i].Key;
                    message.del_items.Add(delItem);
                }
            }
            GameContext.LoginNetwork.Send(message);
            // Must run before the loop below, because GetSacrificeCnt counts items still in the
            // inventory; after RemoveItem and clearing the slots it would return 0 and nothing
            // would be deducted.
            GameContext.Options.GemBalance -= GetSacrificeCnt() * 200;
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
            emptySlotIdx.Clear();
            for (int j = 0; j < items.Length; j++)
            {
                if (items[j] != null)
                {
                    emptySlotIdx.Add(j);
                    ItemInventory.Instance.RemoveItem(items[j]);
                }
                items[j] = null;
            }
            GameContext.Options.SaveGameInfo();
            // Set after the slots are cleared, so a later UpdateState in Extracting hides the
            // panels and does not redraw the now empty slots.
            state = ExtractionState.Extracting;
            ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 4, 4, false, false);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        }
    }

    /// <summary>
    /// Price check only, with no popup on success, so CoAutoMaking can reuse it and then call
    /// OnResultGold itself.
    /// </summary>
    private bool _OnClickGoldBtn()
    {
        if (state != ExtractionState.Idle)
        {
            return false;
        }
        int sacrificeCnt = GetSacrificeCnt();
        if (sacrificeCnt <= 0)
        {
            return false;
        }
        if (GameContext.Options.CoinCount < sacrificeCnt * 50000)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
            return false;
        }
        return true;
    }

    public void OnClickGoldBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (isBlocking)
        {
            return;
        }
        if (!_OnClickGoldBtn())
        {
            return;
        }
        int sacrificeCnt = GetSacrificeCnt();
        MessagePopup.AskCostMsg("#MSG_ASK_ITEMEXTRACTION_GOLD", 0, sacrificeCnt * 50000, new MessagePopup.ChoiceCallback(OnResultGold));
    }

    /// <summary>
    /// Same sequence as OnResultGem, but it deducts 50000 coins for each counted item.
    /// </summary>
    private void OnResultGold(int result)
    {
        if (result == 1)
        {
            MessageDef.Send_Msg_C_ItemExtraction message = new MessageDef.Send_Msg_C_ItemExtraction();
            message.type = 2;
            message.gem = GameContext.Options.GemBalance;
            message.gold = GameContext.Options.CoinCount;
            message.shard = GameContext.Options.ShardCount;
            MessageDef.Send_Msg_C_ItemExtraction.DelItem delItem = null;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != null)
                {
                    delItem = new MessageDef.Send_Msg_C_ItemExtraction.DelItem();
                    delItem.id = items[i].Key;
                    message.del_items.Add(delItem);
                }
            }
            GameContext.LoginNetwork.Send(message);
            GameContext.Options.CoinCount -= GetSacrificeCnt() * 50000;
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
            emptySlotIdx.Clear();
            for (int j = 0; j < items.Length; j++)
            {
                if (items[j] != null)
                {
                    emptySlotIdx.Add(j);
                    ItemInventory.Instance.RemoveItem(items[j]);
                }
                items[j] = null;
            }
            GameContext.Options.SaveGameInfo();
            state = ExtractionState.Extracting;
            ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 4, 4, false, false);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        }
    }

    public void OnClickOkBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (isBlocking)
        {
            return;
        }
        _OnClickOkBtn();
    }

    /// <summary>
    /// Has no isBlocking check, so CoAutoMaking can call it while it is blocking the manual
    /// buttons.
    /// </summary>
    private void _OnClickOkBtn()
    {
        state = ExtractionState.Idle;
        UpdateState();
    }

    /// <summary>
    /// In Idle it clears the sacrifice marks and hides the panel. In Finished it acts as OK once
    /// idlePanel is showing. While Extracting it does nothing.
    /// </summary>
    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (isBlocking)
        {
            return;
        }
        if (state == ExtractionState.Idle)
        {
            ItemInventory.Instance.ResetSacrificeItem();
            gameObject.SetActive(false);
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyCloseItemExtractionPanel");
        }
        else if (state == ExtractionState.Finished && idlePanel.activeSelf)
        {
            OnClickOkBtn();
        }
    }

    public void OnClickAutoMakingBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (isBlocking)
        {
            return;
        }
        MessagePopup.SimpleYesNoMsg("#MSG_ASK_AUTOMAKING", new MessagePopup.ChoiceCallback(OnResultAutoMaking));
    }

    private void OnResultAutoMaking(int result)
    {
        if (result == 1)
        {
            isBlocking = true;
            EventDispatcher.Instance.FireEvent(true, "EVENT_AutoMaking", (object)true);
            // Started by name so that StopCoroutine("CoAutoMaking") can stop it, because Unity
            // stops a coroutine by string only when it was started by string.
            StartCoroutine("CoAutoMaking");
        }
    }

    private void OnItemExtractionResult(object p)
    {
        // The payload is the number of shards won, later read by CoExtraction.
        int count = (int)p;
        resultCount.Value = count;
        StartCoroutine("CoExtraction");
    }

    private IEnumerator CoExtraction()
    {
        // CoExtraction runs while state is still Extracting, so the UpdateState call below hides
        // every panel during the result tween.
        yield return new WaitForEndOfFrame();
        resultTween.resetOnPlay = true;
        resultTween.Play(true);
        SoundManager.Instance.PlaySND("SkillUpProgress", 0f);
        UpdateState();
        yield return new WaitForSeconds(1.7f);
        state = ExtractionState.Finished;
        UpdateState();
        for (int i = 0; i < items.Length; i++)
        {
            slotViews[i].iconSpr.gameObject.SetActive(false);
            slotViews[i].gradeSpr.gameObject.SetActive(false);
            slotViews[i].shardSpr.gameObject.SetActive(false);
        }
        // Each draw picks a random remaining index and removes it, so no slot shows two shards.
        // For example, with slots {0, 2, 5} and a result of 2, two of those three slots get a
        // marker.
        int sampleIndex = 0;
        for (int j = 0; j < resultCount.Value; j++)
        {
            sampleIndex = Random.Range(0, emptySlotIdx.Count);
            slotViews[emptySlotIdx[sampleIndex]].shardSpr.gameObject.SetActive(true);
            emptySlotIdx.RemoveAt(sampleIndex);
        }
        if (0 < resultCount.Value)
        {
            SoundManager.Instance.PlaySND("PickLegend", 0f);
        }
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
        yield return new WaitForSeconds(1f);
        // Turning idlePanel on is the signal that both OnClickCloseBtn and CoAutoMaking wait for
        // before going back to Idle.
        idlePanel.SetActive(true);
    }

    /// <summary>
    /// Each round auto-selects items, checks the gold price, and pays through OnResultGold(1) with
    /// no confirm popup. It then polls once a second until the result has been shown and returns to
    /// Idle with _OnClickOkBtn. When selection or the price check fails, it fires EVENT_AutoMaking
    /// false and ends. OnAutoMaking receives that event and clears isBlocking.
    /// </summary>
    private IEnumerator CoAutoMaking()
    {
        while (true)
        {
            if (!_OnClickAutoSelectionBtn())
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AutoMaking", (object)false);
                yield break;
            }
            yield return new WaitForSeconds(0.3f);
            if (!_OnClickGoldBtn())
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AutoMaking", (object)false);
                yield break;
            }
            OnResultGold(1);
            while (!(state == ExtractionState.Finished && idlePanel.activeSelf))
            {
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForSeconds(0.3f);
            _OnClickOkBtn();
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Stops the loop between its waits and gives back control of the manual buttons. An extraction
    /// that is already in progress still finishes through CoExtraction.
    /// </summary>
    public void OnClickStopAutoMakingBtn()
    {
        isBlocking = false;
        StopCoroutine("CoAutoMaking");
    }
}
