/*
 * A character stat panel that fills three grids with stat rows cloned from one prefab and
 * refreshes them when dispatcher events arrive. Start builds the rows, while OnEnable and
 * OnDisable add and remove the same seven listeners. Every handler ends in UpdateState, which
 * passes a side flag to each row. Unity runs OnEnable before Start, so an event that arrives
 * earlier finds subStatList empty and refreshes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStatPanel : UiPanel
{
	public UIGrid LeftGroup;
	public UIGrid CenterGroup;
	public UIGrid RightGroup;
	public GameObject SlideMarker;
	/// <summary>
	/// Rows from all three grids, held in creation order: left, then center, then right.
	/// </summary>
	private List<AttributeTooltip> subStatList = new List<AttributeTooltip>();
	/// <summary>
	/// Starts true before any move has set the transform, so the first OnClickMovePosBtn always
	/// calls MoveRight.
	/// </summary>
	private bool isLeft = true;


	private delegate void StateChangedHandler(bool isPanelLeft);
	/// <summary>
	/// Mirrors the panel across the parent's vertical axis by negating only x; an origin of (300,
	/// 10) becomes (-300, 10).
	/// </summary>
	public void MoveRight()
	{
		isLeft = false;
		Vector3 localPos = OriginPosition;
		localPos.x *= -1;
		gameObject.transform.localPosition = localPos;

		SlideMarker.SetActive(true);
		SlideMarker.transform.localPosition = new Vector3(564, -25, 0);


	}
	/// <summary>
	/// Restores the unmirrored origin and puts the marker at the left-side offset.
	/// </summary>
	public void MoveLeft()
	{
		isLeft = true;
		gameObject.transform.localPosition = OriginPosition;

		SlideMarker.SetActive(true);
		SlideMarker.transform.localPosition = new Vector3(25, -25, 0);




	}
	/// <summary>
	/// Each removal matches one AddListener in OnEnable by event name and handler. Two event names
	/// share OnUpdateEquipState.
	/// </summary>
	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyMainStatRedistribution", new VoidCallback(OnNotifyMainStatRedistribution));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeMainStat", new VoidCallback(OnNotifyUpgradeMainStat));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifySpecialStatRedistribution", new VoidCallback(OnNotifySpecialStatRedistribution));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeSpecialStat", new VoidCallback(OnNotifyUpgradeSpecialStat));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateCharacteristic", new VoidCallback(OnUpdateEquipState));
		EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", new VoidCallback(OnUpdateEquipState));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyCompareStats", new ValueCallback<object>(OnNotifyCompareStats));
	}
	void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_NotifyMainStatRedistribution", new VoidCallback(OnNotifyMainStatRedistribution));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeMainStat", new VoidCallback(OnNotifyUpgradeMainStat));
		EventDispatcher.Instance.AddListener("EVENT_NotifySpecialStatRedistribution", new VoidCallback(OnNotifySpecialStatRedistribution));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeSpecialStat", new VoidCallback(OnNotifyUpgradeSpecialStat));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateCharacteristic", new VoidCallback(OnUpdateEquipState));
		EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", new VoidCallback(OnUpdateEquipState));
		EventDispatcher.Instance.AddListener("EVENT_NotifyCompareStats", new ValueCallback<object>(OnNotifyCompareStats));
	}

	void Start()
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/InventoryPanelStat", false);

		// One buffer is refilled for each grid. The batches hold 13, 13 and 8 ids, so a batch must
		// stay within 24 entries.
		int[] subStats = new int[24];
		int index = 0;
		subStats[index++] = 1;
		subStats[index++] = 3;
		subStats[index++] = 4;
		subStats[index++] = 70;
		subStats[index++] = 46;
		subStats[index++] = 47;
		subStats[index++] = 48;
		subStats[index++] = 49;
		subStats[index++] = 5;
		subStats[index++] = 6;
		subStats[index++] = 41;
		subStats[index++] = 67;
		subStats[index++] = 33;

		// index, not the array length, bounds the loop, so unused slots are skipped.
		for (int i = 0; i < index; i++)
		{
			GameObject item = GameObject.Instantiate(prefab) as GameObject;
			// Setting transform.parent keeps world scale, so local scale is reset to one
			// afterward.
			item.transform.parent = LeftGroup.transform;
			item.transform.localScale = Vector3.one;
			AttributeTooltip subStat = item.GetComponent<AttributeTooltip>();
			subStat.Init(subStats[i]);
			subStatList.Add(subStat);
		}

		// Rewinding index overwrites the left batch; the loop reads only the first index entries.
		index = 0;
		subStats[index++] = 10;
		subStats[index++] = 71;
		subStats[index++] = 26;
		subStats[index++] = 27;
		subStats[index++] = 28;
		subStats[index++] = 29;
		subStats[index++] = 17;
		subStats[index++] = 149;
		subStats[index++] = 66;
		subStats[index++] = 50;
		subStats[index++] = 44;
		subStats[index++] = 40;
		subStats[index++] = 43;
		for (int i = 0; i < index; i++)
		{
			GameObject item = GameObject.Instantiate(prefab) as GameObject;
			item.transform.parent = CenterGroup.transform;
			item.transform.localScale = Vector3.one;
			AttributeTooltip subStat = item.GetComponent<AttributeTooltip>();
			subStat.Init(subStats[i]);
			subStatList.Add(subStat);
		}

		index = 0;
		subStats[index++] = 18;
		subStats[index++] = 19;
		subStats[index++] = 20;
		subStats[index++] = 21;
		subStats[index++] = 30;
		subStats[index++] = 14;
		subStats[index++] = 32;
		subStats[index++] = 16;
		for (int i = 0; i < index; i++)
		{
			GameObject item = GameObject.Instantiate(prefab) as GameObject;
			item.transform.parent = RightGroup.transform;
			item.transform.localScale = Vector3.one;
			AttributeTooltip subStat = item.GetComponent<AttributeTooltip>();
			subStat.Init(subStats[i]);
			subStatList.Add(subStat);
		}

		// The grids lay out only after all their children exist.
		LeftGroup.Reposition();
		CenterGroup.Reposition();
		RightGroup.Reposition();
	}

	/// <summary>
	/// Callers that pass no argument refresh with false. Only the compare-stats event supplies a
	/// real flag.
	/// </summary>
	private void UpdateState(bool isPanelLeft = false)
	{
		for (int i = 0; i < subStatList.Count; i++)
			subStatList[i].UpdateState(isPanelLeft);
	}

	public void OnClickMovePosBtn()
	{
		if (isLeft)
			MoveRight();
		else
			MoveLeft();

	}
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		Hide();
		// Other listeners learn of the close only after Hide has run.
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyCharacterDetailClose");
	}

	public override void OnParam(object _value1, object _value2, object _value)
	{
		// _value1 must be a boxed Int32, or the cast throws. Any value other than 0 or 1 leaves
		// the position unchanged.
		Int32 position = (Int32)_value1;
		switch (position)
		{
			case 0:
				MoveLeft();
				break;
			case 1:
				MoveRight();
				break;
		}
	}

	#region EventHandlers
	/// <summary>
	/// Inventory stats are recomputed before the rows are refreshed.
	/// </summary>
	void OnNotifyMainStatRedistribution()
	{
		ItemInventory.Instance.UpdateStat();
		UpdateState();
	}

	void OnNotifyUpgradeMainStat()
	{
		ItemInventory.Instance.UpdateStat();
		UpdateState();
	}

	void OnNotifySpecialStatRedistribution()
	{
		ItemInventory.Instance.UpdateStat();
		UpdateState();
	}

	void OnNotifyUpgradeSpecialStat()
	{
		ItemInventory.Instance.UpdateStat();
		UpdateState();
	}

	void OnUpdateEquipState()
	{
		UpdateState();
	}
	/// <summary>
	/// The payload must be a boxed bool, or the cast throws.
	/// </summary>
	void OnNotifyCompareStats(object _value1) { bool isPanelLeft = (bool)_value1; UpdateState(isPanelLeft); }
	#endregion
}
