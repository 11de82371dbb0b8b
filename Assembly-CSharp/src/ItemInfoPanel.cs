using System;
using UnityEngine;


/// <summary>
/// Slot widget that shows one item, or an empty slot, and switches its cap, lock and selection
/// markers based on the slot index, tab type and the current run stack.
/// </summary>
public class ItemInfoPanel : MonoBehaviour
{
	public UISprite MainIcon;
	public UISprite GradeLabel;
	public UILabel ThumbnailLabel;
	public UISprite CapButton;
	public UISprite ActionButton;
	public UISprite LoadingPanel;
	public UISprite SelectedMarker;
	private ResultPanel.TabType eSlotType = ResultPanel.TabType.Items;
	/// <summary>
	/// Slot position, compared against GameContext.Options.MailCount in UpdateState to decide
	/// whether the slot is unlocked.
	/// </summary>
	private int _Index;
	private ItemInventory.Item itemInfo;

	/// <summary>
	/// Passing a null item clears the slot: the icon, thumbnail and cap are hidden before
	/// UpdateState runs.
	/// </summary>
	public void Init(int a)
	{
		_Index = a;
		SetInfo(ResultPanel.TabType.Items, null);
	}

	public void SetSellItem()
	{
		// The loading panel stays visible until the next SetInfo call hides it again.
		LoadingPanel.gameObject.SetActive(value: true);
		CapButton.gameObject.SetActive(value: false);
	}

	public void SetInfo(ResultPanel.TabType a, ItemInventory.Item b)
	{
		eSlotType = a;
		itemInfo = b;
		LoadingPanel.gameObject.SetActive(value: false);
		if (b == null)
		{
			MainIcon.gameObject.SetActive(value: false);
			ThumbnailLabel.gameObject.SetActive(value: false);
			CapButton.gameObject.SetActive(value: false);
			UpdateState();
			return;
		}
		// Inventory or stackable items use the grade colour and the items atlas. Other items use
		// the level colour from Grade2 and the skills atlas, and their thumbnail text takes that
		// same colour.
		if (b.IsInventoryItem || b.IsStackable2)
		{
			GradeLabel.color = GameDataTables.Instance.GetGradeColor(b.Grade);
			ThumbnailLabel.color = Color.white;
			ChangeAtlas(value: true);
		}
		else
		{
			GradeLabel.color = GameDataTables.Instance.GetLevelColor(b.Grade2);
			ThumbnailLabel.color = GradeLabel.color;
			ChangeAtlas(value: false);
		}
		MainIcon.spriteName = b.DisplayName;
		MainIcon.color = b.GetIconColor();
		MainIcon.gameObject.SetActive(value: true);
		ThumbnailLabel.text = b.GetMainThumbnailWithBBCode();
		ThumbnailLabel.gameObject.SetActive(value: true);
		// Only inside a rank dungeon, for stackable item 900002, and only when stat entry 178 is
		// positive, the stat value is appended to the thumbnail in yellow BBCode.
		if (GameContext.ClientHandler.IsRankDungeon() && b.IsStackable2 && b.Index == 900002 && 0f < ItemInventory.Instance.Stats[178])
		{
			UILabel sj = ThumbnailLabel;
			string text = sj.text;
			sj.text = text + "[ffff00](+" + ItemInventory.Instance.Stats[178] + ")[-]";
		}
		UpdateState();
	}

	public void UpdateState()
	{
		if (eSlotType == ResultPanel.TabType.Items)
		{
			// Slots with an index below MailCount are unlocked; the rest show the lock button
			// instead.
			if (_Index < GameContext.Options.MailCount)
			{
				ActionButton.gameObject.SetActive(value: false);
				// The cap follows MainIcon's visibility, which SetInfo sets, so an empty unlocked
				// slot shows no cap.
				if (MainIcon.gameObject.activeSelf)
				{
					CapButton.gameObject.SetActive(value: true);
				}
				else
				{
					CapButton.gameObject.SetActive(value: false);
				}
			}
			else
			{
				ActionButton.gameObject.SetActive(value: true);
				CapButton.gameObject.SetActive(value: false);
			}
		}
		else if (eSlotType == ResultPanel.TabType.Materials)
		{
			ActionButton.gameObject.SetActive(value: false);
			CapButton.gameObject.SetActive(value: false);
		}
		// The null check stops an empty slot, whose itemInfo is null, from matching a null
		// currentStack. Matching is by reference.
		if (GameContext.ClientHandler.RunStats.currentStack != null && GameContext.ClientHandler.RunStats.currentStack == itemInfo)
		{
			SelectedMarker.gameObject.SetActive(value: true);
		}
		else
		{
			SelectedMarker.gameObject.SetActive(value: false);
		}
	}

	private void ChangeAtlas(bool value)
	{
		if (value)
		{
			GameObject gameObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
			if (null != gameObject)
			{
				MainIcon.atlas = gameObject.GetComponent<UIAtlas>();
			}
			// The size is set even if the atlas fails to load.
			MainIcon.width = 76;
			MainIcon.height = 76;
		}
		else
		{
			GameObject gameObject2 = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Skills", true);
			if (null != gameObject2)
			{
				MainIcon.atlas = gameObject2.GetComponent<UIAtlas>();
			}
			MainIcon.width = 85;
			MainIcon.height = 85;
		}
	}

	public void OnClickLockBtn()
	{
		// The click sound plays even when a check below returns early.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (eSlotType == ResultPanel.TabType.Materials)
		{
			return;
		}
		// The lock button is only shown for slots at or beyond MailCount, so hidden buttons ignore
		// clicks.
		if (!ActionButton.gameObject.activeSelf)
		{
			return;
		}
		// Checks run in order: ten or more unlocked slots gives the full message, fewer than 200
		// gems gives the gem message, and otherwise the unlock event fires.
		if (10 <= GameContext.Options.MailCount)
		{
			MessagePopup.SimpleMsg("#MSG_ACQUISITION_CNT_FULL", true);
		}
		else if (GameContext.Options.GemBalance < 200)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
		}
		else
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AcquisionItemCnt");
		}
	}
}
