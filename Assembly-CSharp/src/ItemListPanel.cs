/*
 * Shows up to five server entries in a scrolling grid and hides itself once a server is selected.
 * Awake builds a fixed pool of hidden rows from a prefab; each enable fills them from the shared
 * server list and subscribes to the selection event, which disable unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemListPanel : UiPanel
{
	public UIScrollView ScrollView;
	public UIGrid Grid;

	private List<ServerListItem> kw_server_items = new List<ServerListItem>();

	public override void Awake()
	{
		base.Awake();

		GameObject panelItem = ResourceLoader.Instance.Load<GameObject>("Prefabs/ServerListPanelItem", true);

		GameObject item = null;

		// The pool size is fixed, so with seven servers only the first five ever appear.
		for (int i = 0; i < 5; ++i)
		{
			item = Instantiate(panelItem) as GameObject;

			item.transform.parent = this.Grid.transform;
			item.transform.localScale = Vector3.one;

			kw_server_items.Add( item.GetComponent<ServerListItem>() );

			item.SetActive( false );
		}

		this.ScrollView.ResetPosition();
	}

	void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_SelectedServer", new VoidCallback(OnSelectedServer));

		// Rows past the list's end are hidden, so three servers leave rows 3 and 4 inactive.
		for (int i = 0; i < kw_server_items.Count; ++i)
		{
			if (i < GameContext.ServerList.Count)
			{
				kw_server_items[i].Init(GameContext.ServerList[i]);

				kw_server_items[i].gameObject.SetActive(true);
			}
			else
			{
				kw_server_items[i].gameObject.SetActive(false);
			}
		}

		// Lays the grid out again after rows were toggled.
		this.Grid.Reposition();
	}

	void OnDisable()
	{
		// A new delegate still removes the earlier one, since delegates compare by target and
		// method.
		EventDispatcher.Instance.RemoveListener("EVENT_SelectedServer", new VoidCallback(OnSelectedServer));
	}

	void OnSelectedServer()
	{
		Hide();
	}
}
