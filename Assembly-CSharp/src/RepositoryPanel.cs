/*
 * Shows a scrollable list of repository entries that come from the server. Enabling the panel
 * subscribes to three dispatcher events and sends a get-repository request. A notify event hides
 * every row and starts a coroutine that fills rows from the static PendingEntries list, then
 * empties that list. A purchase notification may show a reward popup, then asks for the repository
 * again. Closing reports how many rows are still active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class RepositoryPanel : UiPanel
{
	public UIScrollView ScrollView;
	public UIGrid Grid;
	public List<RewardItemPanel>  Items = new List<RewardItemPanel>();
	/// <summary>
	/// Static, so it is shared by all instances; CoResetPosition reads it and then clears it.
	/// </summary>
	public static List<RepositoryEntryData> PendingEntries = new List<RepositoryEntryData>();
	
	public class RepositoryEntryData
	{
		public RepositoryEntryData(){}
		public long Id = 0;
		public string Title = string.Empty;
		public int Stock = 0;
		public int Rank = 0;
		public long Timestamp = 0;
	}
	
	void OnUpdateRepository()
	{
		Grid.Reposition();
	}

	void OnNotifyRepository()
	{
		// Every row is hidden first so rows beyond the new entry count stay hidden after the
		// refill; with 5 rows and 3 entries, rows 3 and 4 stay inactive.
		for (int i = 0; i < Items.Count; ++i)
			Items[i].gameObject.SetActive(false);

		StartCoroutine("CoResetPosition");
	}
	
	IEnumerator CoResetPosition()
	{
		yield return new WaitForFixedUpdate();

		var obj = null as GameObject;
		var itemPrefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/RepositoryPanelItem", true);

		for (int i = 0; i < RepositoryPanel.PendingEntries.Count; i++)
		{
			// Existing rows are reused by index, and only entries past Items.Count instantiate the
			// prefab, so Items grows to the largest count seen and never shrinks.
			if (i < Items.Count)
			{
				Items [i].gameObject.SetActive(true);
				Items [i].Init(RepositoryPanel.PendingEntries [i].Id, 
				               RepositoryPanel.PendingEntries [i].Title, 
				               RepositoryPanel.PendingEntries [i].Stock, 
				               RepositoryPanel.PendingEntries [i].Rank, 
				               RepositoryPanel.PendingEntries [i].Timestamp);
			}
			else
			{
				obj = GameObject.Instantiate(itemPrefab) as GameObject;
				obj.transform.parent = Grid.transform;
				obj.transform.localScale = Vector3.one;
				obj.GetComponent<RewardItemPanel>().Init(RepositoryPanel.PendingEntries [i].Id, 
				                                         RepositoryPanel.PendingEntries [i].Title, 
				                                         RepositoryPanel.PendingEntries [i].Stock, 
				                                         RepositoryPanel.PendingEntries [i].Rank, 
				                                         RepositoryPanel.PendingEntries [i].Timestamp);
				Items.Add(obj.GetComponent<RewardItemPanel>());
			}
		}

		// Once cleared, a second notify with no new entries leaves every row hidden, because the
		// loop above runs zero times.
		PendingEntries.Clear();
		
		Grid.Reposition();

		yield return new WaitForFixedUpdate();
		
		ScrollView.ResetPosition();
	}

	void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_UpdateRepository", new VoidCallback(OnUpdateRepository));
		EventDispatcher.Instance.AddListener("EVENT_NotifyRepository", new VoidCallback(OnNotifyRepository));
		EventDispatcher.Instance.AddListener("EVENT_NotifyPurchasedSku", new ValueCallback<object>(OnNotifyPurchasedSku));
		
		var msg = new MessageDef.Send_Msg_C_GetRepository();
		GameContext.LoginNetwork.Send(msg);
	}

	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_UpdateRepository", new VoidCallback(OnUpdateRepository));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyRepository", new VoidCallback(OnNotifyRepository));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyPurchasedSku", new ValueCallback<object>(OnNotifyPurchasedSku));
		
		StopAllCoroutines();
	}

	// EVENT_NotifyPurchasedSku
	void OnNotifyPurchasedSku(object value)
	{
		int enumId = (int) value;

		var enumRow = null as ResourceData;
		
		// Takes the first product whose Capacity equals the id; if none matches, the method
		// returns without a popup or a new repository request.
		foreach (var it in GameDataTables.Instance.CashShopProductsById)
		{
			if (it.Value.Capacity == enumId)
			{
				enumRow = it.Value;
				break;
			}
		}
		
		if (enumRow == null)
			return;
		
		// Only capacities 3, 4, 6 and 8 show the popup and fire the money update; any other match
		// goes straight to the repository request.
		switch (enumRow.Capacity)
		{
		case 3:
		case 4:
		case 6:
		case 8:
		
			MessagePopup.SimpleRewardMsg("#MSG_PURCHASEGEM", enumRow.Storage,  enumRow.Cost, 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
				break;
		}

		var msg = new MessageDef.Send_Msg_C_GetRepository();
		GameContext.LoginNetwork.Send(msg);
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyRepositoryRemain", (object)GetMsgCnt());
		Hide();
	}
	
	void Update()
	{
		if (IsEscapeTopMenu())
		{
			OnClickCloseBtn();
		}
	}
	
	private int GetMsgCnt()
	{
		int activeItemCnt = 0;

        for (int i = 0; i < Items.Count; i++)
		{
			// Hidden rows stay in Items for reuse, so only active rows count as shown entries.
			if (Items [i].gameObject.activeSelf)
				activeItemCnt++;
		}

		return activeItemCnt;
	}
}
