/*
 * A ranking screen with ten categories. Awake builds a fixed pool of 50 row objects under the grid
 * and subscribes OnGetRank to the "EVENT_GetRank" event. OnEnable and OnClickTab choose the open
 * tab, request that category from the server and redraw at once from cached data. Each category
 * keeps its own next-allowed timestamp, so the same list is requested at most once per 60 seconds
 * of Time.time. Each reply replaces the cached list for its type and redraws the open tab, and
 * OnDestroy removes the subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingPanel : UiPanel
{
	/// <summary>
	/// Scrolled back to its start after every redraw in UpdateState and Awake.
	/// </summary>
	public UIScrollView listScrollView;
	/// <summary>
	/// Parent of the pooled rows. Reposition re-lays them out after rows are shown or hidden.
	/// </summary>
	public UIGrid itemGrid;
	/// <summary>
	/// Seconds of Time.time between two requests for the same category. Reopening a tab inside this
	/// window sends nothing and shows only the cached list.
	/// </summary>
	private const float refreshTime = 60.0f;
	/// <summary>
	/// Pool of 50 rows created in Awake and reused by every tab. Entries past the 50th are stored
	/// in the caches but never get a row.
	/// </summary>
	List<RankInfoPanel> items = new List<RankInfoPanel>();
	
	/// <summary>
	/// The numbers are sent as the request type and compared against recv.type in OnGetRank, so
	/// each value must match the type the replies carry for that list.
	/// </summary>
	private enum RankTab : int
	{
		Level = 1,
		NormalDungeon = 2,
		Staff = 3,
		Sword = 4,
		Bow = 5,
		NormalDungeonWeek = 6,
		Weapon = 7,
		EquippedWeapon = 8,
		IceDungeon = 9,
		IceDungeonWeek = 10,
	}
	
	/// <summary>
	/// Also called from Update when escape is detected, so both paths play the click sound and show
	/// "PadPanel" after hiding this panel.
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		Back();
		Hide();
		UiPanel.Show("PadPanel");
	}
	
	/// <summary>
	/// Next time, in Time.time seconds, at which each category may be requested again. Every value
	/// starts at 0, so a category's first request goes out once Time.time is above 0.
	/// </summary>
	float normalLastRefreshTime = 0;
	float dungeonLastRefreshTime = 0;
	float staffLastRefreshTime = 0;
	float swordLastRefreshTime = 0;
	float bowLastRefreshTime = 0;
	float normalDungeonWeekRefreshTime = 0;
	float weaponRefreshTime = 0;
	float equippedRefreshTime = 0;
	float iceDungeonRefreshTime = 0;
	float iceDungeonWeekRefreshTime = 0;
	/// <summary>
	/// Sends only when the stored time has passed, and moves it 60 seconds ahead before sending. A
	/// request at t=10 blocks repeats until t is above 70, whether or not a reply came. The other
	/// nine Send methods repeat this pattern, each with its own timestamp and RankTab value.
	/// </summary>
	void SendLevel()
	{
		if( normalLastRefreshTime < Time.time )
		{
			normalLastRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.Level;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendNormalDungeon()
	{
		if( dungeonLastRefreshTime < Time.time )
		{
			dungeonLastRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.NormalDungeon;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendStaff()
	{
		if( staffLastRefreshTime < Time.time )
		{
			staffLastRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.Staff;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendSword()
	{
		if( swordLastRefreshTime < Time.time )
		{
			swordLastRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.Sword;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendBow()
	{
		if( bowLastRefreshTime < Time.time )
		{
			bowLastRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.Bow;
			GameContext.LoginNetwork.Send( send );
		}
	}

	void SendNormalDungeonWeek()
	{
		if( normalDungeonWeekRefreshTime < Time.time )
		{
			normalDungeonWeekRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.NormalDungeonWeek;
			GameContext.LoginNetwork.Send( send );
		}
	}



	void SendWeapon()
	{
		if( weaponRefreshTime < Time.time )
		{
			weaponRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.Weapon;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendEquippedWeapon()
	{
		if( equippedRefreshTime < Time.time )
		{
			equippedRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.EquippedWeapon;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendIceDungeon()
	{
		if( iceDungeonRefreshTime < Time.time )
		{
			iceDungeonRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.IceDungeon;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	void SendIceDungeonWeek()
	{
		if( iceDungeonWeekRefreshTime < Time.time )
		{
			iceDungeonWeekRefreshTime = Time.time + refreshTime;
			
			MessageDef.Send_Msg_C_GetRankList send = new MessageDef.Send_Msg_C_GetRankList();
			send.type = (int)RankTab.IceDungeonWeek;
			GameContext.LoginNetwork.Send( send );
		}
	}
	
	/// <summary>
	/// The tab being shown. It starts at Level and keeps its value while the panel is disabled, so
	/// reopening shows the last chosen tab.
	/// </summary>
	RankTab openType = RankTab.Level;
	
	/// <summary>
	/// One cache per tab, kept between openings and replaced whole on each matching reply. Both
	/// dungeon kinds, including ice, use NormalDungeonInfo, and all weapon kinds use ItemInfo.
	/// </summary>
	List<MessageDef.Recv_Msg_C_GetRankList.LevelInfo>				levelRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.LevelInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>		normalDungeonInfos = new List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>				levelStaffRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>				levelSwordRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>				levelBowRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>		normalDungeonWeekInfos = new List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>				weaponRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>				equippedWeaponRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.ItemInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>		iceDungeonRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>();
	List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>		iceDungeonWeekRankInfos = new List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>();
	
	/// <summary>
	/// Ignores anything that is not a rank-list reply. Otherwise it clears the cache matching
	/// recv.type and copies in level_list, normal_dungeon_list or item_list, whichever fits that
	/// type. A reply for another tab only refreshes that tab's cache, because the redraw shows the
	/// open tab. An unknown type changes no cache but still redraws.
	/// </summary>
	void OnGetRank( object obj )
	{
		MessageDef.Recv_Msg_C_GetRankList recv = obj as MessageDef.Recv_Msg_C_GetRankList;
		if( recv == null )
			return;
		
		if( recv.type == (int)RankTab.Level )
		{
			levelRankInfos.Clear();
			for( int i = 0; i < recv.level_list.Count; ++i )
				levelRankInfos.Add( recv.level_list[i] );
		}
		
		if( recv.type == (int)RankTab.NormalDungeon )
		{
			normalDungeonInfos.Clear();
			for( int i = 0; i < recv.normal_dungeon_list.Count; ++i )
				normalDungeonInfos.Add( recv.normal_dungeon_list[i] );
		}
		
		if( recv.type == (int)RankTab.Staff )
		{
			levelStaffRankInfos.Clear();
			for( int i = 0; i < recv.item_list.Count; ++i )
				levelStaffRankInfos.Add( recv.item_list[i] );
		}
		
		if( recv.type == (int)RankTab.Sword )
		{
			levelSwordRankInfos.Clear();
			for( int i = 0; i < recv.item_list.Count; ++i )
				levelSwordRankInfos.Add( recv.item_list[i] );
		}
		
		if( recv.type == (int)RankTab.Bow )
		{
			levelBowRankInfos.Clear();
			for( int i = 0; i < recv.item_list.Count; ++i )
				levelBowRankInfos.Add( recv.item_list[i] );
		}
		
		if( recv.type == (int)RankTab.NormalDungeonWeek )
		{
			normalDungeonWeekInfos.Clear();
			for( int i = 0; i < recv.normal_dungeon_list.Count; ++i )
				normalDungeonWeekInfos.Add( recv.normal_dungeon_list[i] );
		}
		
		if( recv.type == (int)RankTab.Weapon )
		{
			weaponRankInfos.Clear();
			for( int i = 0; i < recv.item_list.Count; ++i )
				weaponRankInfos.Add( recv.item_list[i] );
		}
		
		if( recv.type == (int)RankTab.EquippedWeapon )
		{
			equippedWeaponRankInfos.Clear();
			for( int i = 0; i < recv.item_list.Count; ++i )
				equippedWeaponRankInfos.Add( recv.item_list[i] );
		}
		
		if( recv.type == (int)RankTab.IceDungeon )
		{
			iceDungeonRankInfos.Clear();
			for( int i = 0; i < recv.normal_dungeon_list.Count; ++i )
				iceDungeonRankInfos.Add( recv.normal_dungeon_list[i] );
		}
		
		if( recv.type == (int)RankTab.IceDungeonWeek )
		{
			iceDungeonWeekRankInfos.Clear();
			for( int i = 0; i < recv.normal_dungeon_list.Count; ++i )
				iceDungeonWeekRankInfos.Add( recv.normal_dungeon_list[i] );
		}
		
		// Redraws even when the reply belongs to a hidden tab, which also resets the scroll
		// position.
		UpdateState();
	}
	
	/// <summary>
	/// Asks for the remembered tab, subject to its 60-second window, then draws straight away from
	/// the cache. The rows change again when the reply arrives through OnGetRank.
	/// </summary>
	void OnEnable()
	{
		if( openType == RankTab.Level )
		{
			SendLevel();
		}
		else if( openType == RankTab.NormalDungeon )
		{
			SendNormalDungeon();
		}
		else if( openType == RankTab.Staff )
		{
			SendStaff();
		}
		else if( openType == RankTab.Sword )
		{
			SendSword();
		}
		else if( openType == RankTab.Bow )
		{
			SendBow();
		}
		else if( openType == RankTab.NormalDungeonWeek )
		{
			SendNormalDungeonWeek();
		}
		else if( openType == RankTab.Weapon )
		{
			SendWeapon();
		}
		else if( openType == RankTab.EquippedWeapon )
		{
			SendEquippedWeapon();
		}
		else if( openType == RankTab.IceDungeon )
		{
			SendIceDungeon();
		}
		else if( openType == RankTab.IceDungeonWeek )
		{
			SendIceDungeonWeek();
		}
		
		// Until a reply comes, this shows the previous fetch, or hides every row if the tab has
		// never been loaded.
		UpdateState();
	}
	
	/// <summary>
	/// Fills row i from entry i of the open tab's cache and hides the rest. With 12 entries, rows
	/// 0–11 show ranks 1–12 and rows 12–49 are hidden, and an empty cache hides every row. Each tab
	/// family uses its own row setter: SetLevel, SetNormalDungeon, SetItem or SetIceDungeon.
	/// </summary>
	void UpdateState()
	{
		if( openType == RankTab.Level )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < levelRankInfos.Count )
				{
					// The displayed rank is the list position plus one, so the order comes only
					// from the order of the reply's list.
					items[i].SetLevel( (i+1), levelRankInfos[i].player_id, levelRankInfos[i].name, levelRankInfos[i].level, levelRankInfos[i].exp );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.NormalDungeon )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < normalDungeonInfos.Count )
				{
					items[i].SetNormalDungeon( (i+1), normalDungeonInfos[i].player_id, normalDungeonInfos[i].name, normalDungeonInfos[i].level, normalDungeonInfos[i].dungeon_level, normalDungeonInfos[i].progress_time );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.Staff )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < levelStaffRankInfos.Count )
				{
					items[i].SetItem( (i+1), levelStaffRankInfos[i].player_id, levelStaffRankInfos[i].name, levelStaffRankInfos[i].level, levelStaffRankInfos[i].item_id, levelStaffRankInfos[i].item_index, levelStaffRankInfos[i].grade, levelStaffRankInfos[i].main_attr_type, levelStaffRankInfos[i].main_attr_value );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.Sword )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < levelSwordRankInfos.Count )
				{
					items[i].SetItem( (i+1), levelSwordRankInfos[i].player_id, levelSwordRankInfos[i].name, levelSwordRankInfos[i].level, levelSwordRankInfos[i].item_id, levelSwordRankInfos[i].item_index, levelSwordRankInfos[i].grade, levelSwordRankInfos[i].main_attr_type, levelSwordRankInfos[i].main_attr_value );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.Bow )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < levelBowRankInfos.Count )
				{
					items[i].SetItem( (i+1), levelBowRankInfos[i].player_id, levelBowRankInfos[i].name, levelBowRankInfos[i].level, levelBowRankInfos[i].item_id, levelBowRankInfos[i].item_index, levelBowRankInfos[i].grade, levelBowRankInfos[i].main_attr_type, levelBowRankInfos[i].main_attr_value );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.NormalDungeonWeek )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < normalDungeonWeekInfos.Count )
				{
					items[i].SetNormalDungeon( (i+1), normalDungeonWeekInfos[i].player_id, normalDungeonWeekInfos[i].name, normalDungeonWeekInfos[i].level, normalDungeonWeekInfos[i].dungeon_level, normalDungeonWeekInfos[i].progress_time );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.Weapon )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < weaponRankInfos.Count )
				{
					items[i].SetItem( (i+1), weaponRankInfos[i].player_id, weaponRankInfos[i].name, weaponRankInfos[i].level, weaponRankInfos[i].item_id, weaponRankInfos[i].item_index, weaponRankInfos[i].grade, weaponRankInfos[i].main_attr_type, weaponRankInfos[i].main_attr_value );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.EquippedWeapon )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < equippedWeaponRankInfos.Count )
				{
					items[i].SetItem( (i+1), equippedWeaponRankInfos[i].player_id, equippedWeaponRankInfos[i].name, equippedWeaponRankInfos[i].level, equippedWeaponRankInfos[i].item_id, equippedWeaponRankInfos[i].item_index, equippedWeaponRankInfos[i].grade, equippedWeaponRankInfos[i].main_attr_type, equippedWeaponRankInfos[i].main_attr_value );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.IceDungeon )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < iceDungeonRankInfos.Count )
				{
					items[i].SetIceDungeon( (i+1), iceDungeonRankInfos[i].player_id, iceDungeonRankInfos[i].name, iceDungeonRankInfos[i].level, iceDungeonRankInfos[i].dungeon_level, iceDungeonRankInfos[i].progress_time );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else if( openType == RankTab.IceDungeonWeek )
		{
			for( int i = 0; i < items.Count; ++i )
			{
				if( i < iceDungeonWeekRankInfos.Count )
				{
					items[i].SetIceDungeon( (i+1), iceDungeonWeekRankInfos[i].player_id, iceDungeonWeekRankInfos[i].name, iceDungeonWeekRankInfos[i].level, iceDungeonWeekRankInfos[i].dungeon_level, iceDungeonWeekRankInfos[i].progress_time );
					items[i].gameObject.SetActive( true );
				}
				else
				{
					items[i].gameObject.SetActive( false );
				}
			}
		}
		
		
		// Runs after every activation change so the visible rows close up and the list returns to
		// its start.
		itemGrid.Reposition();
		listScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Matches the clicked button's GameObject name against the tab names. openType is set before
	/// the request so the redraw below and any later reply show the new tab. A name that matches no
	/// tab sends nothing and redraws the current tab.
	/// </summary>
	public void OnClickTab( GameObject btn )
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if( btn.name.CompareTo( "Level" ) == 0 )
		{
			openType = RankTab.Level;
			SendLevel();
		}
		else if( btn.name.CompareTo( "NormalDungeon" ) == 0 )
		{
			openType = RankTab.NormalDungeon;
			SendNormalDungeon();
		}
		else if( btn.name.CompareTo( "Staff" ) == 0 )
		{
			openType = RankTab.Staff;
			SendStaff();
		}
		else if( btn.name.CompareTo( "Sword" ) == 0 )
		{
			openType = RankTab.Sword;
			SendSword();
		}
		else if( btn.name.CompareTo( "Bow" ) == 0 )
		{
			openType = RankTab.Bow;
			SendBow();
		}
		else if( btn.name.CompareTo( "NormalDungeonWeek" ) == 0 )
		{
			openType = RankTab.NormalDungeonWeek;
			SendNormalDungeonWeek();
		}
		else if( btn.name.CompareTo( "Weapon" ) == 0 )
		{
			openType = RankTab.Weapon;
			SendWeapon();
		}
		else if( btn.name.CompareTo( "EquippedWeapon" ) == 0 )
		{
			openType = RankTab.EquippedWeapon;
			SendEquippedWeapon();
		}
		else if( btn.name.CompareTo( "IceDungeon" ) == 0 )
		{
			openType = RankTab.IceDungeon;
			SendIceDungeon();
		}
		else if( btn.name.CompareTo( "IceDungeonWeek" ) == 0 )
		{
			openType = RankTab.IceDungeonWeek;
			SendIceDungeonWeek();
		}
		
		UpdateState();
	}
	
    /// <summary>
    /// Checked every frame while the panel is enabled, and closes the panel the same way the close
    /// button does.
    /// </summary>
    void Update()
    {
        if (IsEscape())
        {
            OnClickCloseBtn();
        }
    }
	
	/// <summary>
	/// Loads the row prefab once and clones it 50 times under the grid. Each clone has localScale
	/// reset to one after reparenting and starts hidden until UpdateState fills it.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		
		GameObject dummyObject = ResourceLoader.Instance.Load<GameObject>("Prefabs/RankPanelItem", false);
		GameObject item = null;
		// 50 is the most rows any tab can show.
		for( int i = 0; i < 50; ++i )
		{
			item = Instantiate<GameObject>(dummyObject);
			// Setting transform.parent keeps the world transform, which is why the local scale is
			// set again on the next line.
			item.transform.parent = itemGrid.transform;
			item.transform.localScale = Vector3.one;
			items.Add( item.GetComponent<RankInfoPanel>() );
			item.SetActive( false );
		}
		
		itemGrid.Reposition();
		listScrollView.ResetPosition();
		
		// Registered in Awake and removed only in OnDestroy, so replies still reach the caches
		// while the panel is disabled.
		EventDispatcher.Instance.AddListener( "EVENT_GetRank", new ValueCallback<object>( OnGetRank ) );
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy ();

		// Removes the OnGetRank handler added in Awake, under the same event name.
		EventDispatcher.Instance.RemoveListener( "EVENT_GetRank", new ValueCallback<object>( OnGetRank ) );
	}
}
