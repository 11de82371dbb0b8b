/*
 * A Unity UI panel for seven numbered characteristics (1 to 7): it shows the one for the selected
 * tab with its tier, experience bar and five rows of passive options, and offers release, upgrade,
 * passive selection, reset, characteristic change and class-set actions. Each action handler
 * checks lobby mode and whether a change is pending, sends a network message, then adjusts local
 * balances and slot state itself. Cost-bearing actions go through a confirmation popup whose
 * callback does the work. Shared fields hold the viewed tab and slot, the clicked passive and the
 * slot under change. Every path ends in UpdateState, which redraws the panel in a fixed order.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using MessageDef;

public class CharacteristicPanel : UiPanel {
	/// <summary>
	/// One-based tab index from 1 to 7. It keys GetCharacteristic, selects the UpdateTabName case
	/// and, minus one, indexes TierMarks. It starts at 1, so Awake loads the first tab's slot.
	/// </summary>
	int curViewIdx = 1;
	/// <summary>
	/// Slot for curViewIdx, reloaded on every tab click. It can be null when the manager has no
	/// slot for that index; UpdateCharacteristic then shows the unreleased layout and most handlers
	/// return early.
	/// </summary>
	CharacteristicManager.CharacterSlot viewCharacteristic;
	/// <summary>
	/// Passive last clicked in a tier row. It is null until the first click, and UpdateDetail hides
	/// the select mark while it is null; tab clicks do not clear it.
	/// </summary>
	SkillData passiveData;
	/// <summary>
	/// Slot whose ChangeValue is above zero, recomputed by UpdateChangeCharacteristic on each
	/// refresh. While it is set, closing, passive selection, set changes, set linking and opening
	/// the detail panel are refused with a center message.
	/// </summary>
	CharacteristicManager.CharacterSlot upgradeCharacteristic;
	
	/// <summary>
	/// Gold cost of the next upgrade, filled by UpdateCharacteristic and then checked and deducted
	/// by OnClickUpgradeBtn and _Upgrade.
	/// </summary>
	ProtectedInt upgradeGold = new ProtectedInt();
	/// <summary>
	/// Herb cost of the next upgrade; UpdateCharacteristic sets it to 1 for tiers below 5.
	/// </summary>
	ProtectedInt upgradeHerb = new ProtectedInt();
	
	/// <summary>
	/// Five tier rows made in Awake; row i shows the passive group for tier i+1.
	/// </summary>
	List<TierOptionPanel> icList = new List<TierOptionPanel>();
	
	/// <summary>
	/// Set once the player confirms an upgrade popup. Later exp upgrades on the same tab then skip
	/// the plain confirmation, though reaching 100 exp still asks. Every tab click clears it.
	/// </summary>
	bool upgradeBossMode = false;
	
	public UILabel TitleLabel;
	
	/// <summary>
	/// One icon and name pair in the title area; UpdateMain fills Emblems in order of the
	/// characteristics that have selections and always writes indices 0 to 2.
	/// </summary>
	[System.Serializable]
	public class CharacteristicEmblem
	{
		public UISprite iconSpr;
		public UILabel nameLbl;
	}
	public CharacteristicEmblem[] Emblems;
	
	public UISprite PassiveIcon;
	public UILabel PassiveNameLabel;
	public UILabel PassiveTabLabel;
	public UILabel PassiveTierLabel;
	public UILabel PassiveDescLabel;
	public GameObject PassiveSelectMark;
	
	public UILabel TabNameLabel;
	public UILabel TierLabel;
	public UISprite TabIcon;
	public UILabel TabDescLabel;
	
	public UIGrid TierGrid;
	
	public UILabel PercentLabel;
	public UISprite ProgressBar;
	public GameObject UnreleasedMark;
	public GameObject ResetButton;
	public GameObject UpgradeButton;
	/// <summary>
	/// Indexed by characteristic index minus one, so seven entries cover tabs 1 to 7.
	/// </summary>
	public GameObject[] TierMarks;
	public UISprite StatusSprite;
	public GameObject ReleasedMark;
	
	public UILabel UpgradeGainLabel;
	public UILabel GoldCostLabel;
	
	public GameObject DescriptionPopup;
	
	public UILabel CountLabel;
	
	/// <summary>
	/// SetButtonSprites and SetNameLabels share the same set index (0 to 5 from GetSetTabIndex), so
	/// the two arrays need equal length.
	/// </summary>
	public UISprite[] SetButtonSprites;
	public UILabel[] SetNameLabels;
	
	public UISprite SetLinkSprite;
	public UISprite SetLinkIconSprite;
	
	public GameObject ChangeButton;
	public GameObject ChangeReadyMark;
	
	/// <summary>
	/// Builds the five tier rows under TierGrid, clears the passive detail labels and loads the
	/// first tab's slot. It does not draw anything; the refresh happens in OnEnable.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		// 티어 패널(ClassPanelTier) 생성
		GameObject tierTemp = ResourceLoader.Instance.Load<GameObject>("Prefabs/ClassPanelTier", false);			
		GameObject tempObj = null;
		// Five rows match tiers 1 to 5 and the five-step loop in UpdateCharacteristic.
		for(int i=0; i<5; i++)
		{
			tempObj = Object.Instantiate(tierTemp) as GameObject;
			tempObj.transform.parent = TierGrid.transform;
			tempObj.transform.localScale = Vector3.one;
			
			icList.Add(tempObj.GetComponent<TierOptionPanel>());
		}
		// Called after all rows are parented so the grid lays out the whole set at once.
		TierGrid.Reposition();
		
		// 초기화
		PassiveIcon.spriteName = string.Empty;
		PassiveTabLabel.text = string.Empty;
		PassiveTierLabel.text = string.Empty;
		PassiveNameLabel.text = string.Empty;
		PassiveDescLabel.text = string.Empty;
		UpgradeGainLabel.text = string.Empty;
		
		// Setting the slot here lets the first OnEnable refresh show tab 1 without a click.
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
	}
	
	void Update()
	{
		// Escape closes the panel only when the effect panel is not on top, so Escape there does
		// not also close this panel.
		if(IsEscape() && !UiPanel.IsShow("CharacteristicEffectPanel"))
		{
			OnClickCloseBtn();
		}
	}
	
	public void OnClickPassive(GroupData info, int slotNo)
	{
		// Callback passed to every TierOptionPanel row. It picks info.Skills[slotNo] as the
		// current passive, fills its detail labels and then redraws so the select mark reflects
		// the new passive.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		passiveData = info.Skills[slotNo];
		UpdatePassiveDetail();
		
		UpdateState();
	}
	
	// 닫기
	public void OnClickCloseBtn()
	{
		// Close works in layers: an open detail panel is hidden first and nothing else happens. In
		// the lobby, closing is refused while a change is pending; otherwise stats are recomputed,
		// the pad panel is shown and the notified flag is cleared and saved only if it was set.
		// Outside the lobby, the panel and top bar are simply hidden.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(UiPanel.IsShow("CharacterDetailPanel"))
		{
			UiPanel.Hide("CharacterDetailPanel");
			return;
		}
		
		if(GameContext.ClientHandler.IsLobbyMode())
		{
			if(upgradeCharacteristic != null)
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", GameContext.GetLocalizeString("#MSG_CHARACTERISTIC_CHANGING"));
				return;
			}
			
			ItemInventory.Instance.UpdateStat();
			Back();
			Hide();
			UiPanel.Show("PadPanel");
			EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
			
			if(GameContext.Options.Notified)
			{
				GameContext.Options.Notified = false;
				GameContext.Options.Save();
			}
		}
		else
		{
			Hide();
			UiPanel.Hide("TopBarPanel");
		}
	}
	
	// 클래스 설정 텍스트
	void UpdateMain()
	{
		// Scans characteristics 1 to 7. Each slot with selections fills the next emblem and
		// appends its index to the title key; for example, selections on 2, 5 and 7 build
		// "#CLASSNAME_257". Null slots are skipped and their TierMarks keep whatever state they
		// had.
		CharacteristicManager.CharacterSlot tempCharacteristic = null;
		
		int findCnt = 0;
		StringBuilder sb = new StringBuilder();
		sb.Append("#CLASSNAME_");
		
		for(int i=1; i<=7; ++i)
		{
			tempCharacteristic = CharacteristicManager.Instance.GetCharacteristic(i);
			
			if(tempCharacteristic == null)
			{
				continue;
			}
			
			if(0 < tempCharacteristic.SelectedCount)
			{
				Emblems[findCnt].iconSpr.spriteName = GameDataTables.Instance.GetCharacteristicIconName(i);
				Emblems[findCnt].nameLbl.text = GameDataTables.Instance.GetCharacteristicName(i);
				sb.Append(i);
				
				++findCnt;
				
				TierMarks[i-1].SetActive(true);
	
			}
			else
			{
				TierMarks[i-1].SetActive(false);
			}
		}
		
		// Only exactly three selected characteristics give a combined title. With fewer, the
		// fallback title is used and the remaining emblems get icon 0 and an empty name.
		if(findCnt == 3)
		{
			TitleLabel.text = GameContext.GetLocalizeString(sb.ToString());
		}
		else
		{
			TitleLabel.text = GameContext.GetLocalizeString("#CLASSNAME_UNKNOWNHERO");
			
			for(int i=findCnt; i < 3; ++i)
			{
				Emblems[i].iconSpr.spriteName = GameDataTables.Instance.GetCharacteristicIconName(0);	// 0: 미지의 용사
				Emblems[i].nameLbl.text = string.Empty;
			}
		}
	}
	
	// 검술 탭
	public void OnClickTabSwordsmanship()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		// All seven tab handlers differ only in this index: each reloads the slot, clears
		// upgradeBossMode so the upgrade confirmation is asked again on the new tab, and redraws.
		curViewIdx = 1;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 탐색 탭
	public void OnClickTabHunt()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		curViewIdx = 2;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 마법 탭
	public void OnClickTabMagic()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		curViewIdx = 3;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 수비 탭
	public void OnClickTabDefense()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		curViewIdx = 4;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 신비 탭
	public void OnClickTabMystery()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		curViewIdx = 5;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 고통 탭
	public void OnClickTabPain()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		curViewIdx = 6;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 원소 탭
	public void OnClickTabElement()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		curViewIdx = 7;
		viewCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		
		upgradeBossMode = false;
		
		UpdateState();
	}
	
	// 특성 해금을 모두 한 경우 true 반환
	bool IsAllReleaseCharacteristic()
	{
		// Returns false at the first missing or inactive slot, so true means all seven slots exist
		// and are active. The change button is hidden and refused in that case.
		CharacteristicManager.CharacterSlot tempCharacteristic = null;
		
		for(int i=1; i<=7; ++i)
		{
			tempCharacteristic = CharacteristicManager.Instance.GetCharacteristic(i);
			
			if(tempCharacteristic == null)
			{
				return false;
			}
			
			// 없다면
			if(tempCharacteristic.IsActive == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	// 현재 설정된 고유특성
	void UpdateChangeCharacteristic()
	{
		// Takes the first slot, in order 1 to 7, with ChangeValue above zero, or null if there is
		// none. This means at most one slot is tracked, and manager state overrides any value a
		// handler assigned earlier.
		CharacteristicManager.CharacterSlot tempCharacteristic = null;
		
		for(int i=1; i<=7; ++i)
		{
			tempCharacteristic = CharacteristicManager.Instance.GetCharacteristic(i);
			
			if(tempCharacteristic == null)
			{
				continue;
			}
			
			if(0 < tempCharacteristic.ChangeValue)
			{
				upgradeCharacteristic = tempCharacteristic;
				return;
			}
		}
		
		upgradeCharacteristic = null;
	}
	
	// 패시브 선택 가능 여부 표시
	void UpdateDetail()
	{
		// The mark is hidden first and shown only when every condition below holds.
		PassiveSelectMark.SetActive(false);
		
		if(passiveData == null)
		{
			return;
		}
		
		CharacteristicManager.CharacterSlot tempCharacteristic = CharacteristicManager.Instance.GetCharacteristic(passiveData);
		if(tempCharacteristic == null)
		{
			return;
		}
		
		// passiveData.Rank - tempCharacteristic.SelectedCount == 1 : 현재 선택 개수와 패시브 티어 간격이 1 이어야 한다.(2선택 안하고 3선택 되는 것 방지)
		if((passiveData.Rank <= tempCharacteristic.Tier) && (passiveData.Rank-tempCharacteristic.SelectedCount == 1) && (!CharacteristicManager.Instance.IsSelected(passiveData.SkillId, passiveData.Rank)) && (CharacteristicManager.Instance.EquipSkillCount < GameDataTables.Instance.GetCharacteristicCnt(GameContext.Options.RewardStage)) && CharacteristicManager.Instance.CheckPassiveSelect(passiveData.SkillId))
		{
			PassiveSelectMark.SetActive(true);
		}
		
		// 특성 변경 중에는 패시브 선택 불가
		if(upgradeCharacteristic != null)
		{
			PassiveSelectMark.SetActive(false);
		}
	}
	
	// 패시브 상세 조회
	void UpdatePassiveDetail()
	{
		// Nothing changes while passiveData is null, so the labels keep the last passive shown.
		// The tab name is copied from TabNameLabel as set by the last UpdateTabName.
		if(passiveData != null)
		{
			PassiveIcon.spriteName = passiveData.SkillName;
			PassiveTabLabel.text = TabNameLabel.text;
			PassiveTierLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TIER") + " " + passiveData.Rank;
			PassiveNameLabel.text = GameContext.GetLocalizeString(passiveData.IconPath);
			PassiveDescLabel.text = GameContext.GetLocalizeString(passiveData.Summary);
		}
	}
	
	// 업그레이드 비용 및 자원 표시 
	void UpdateCharacteristic()
	{
		// 현재 고유 특성 설정 상태에 따른 갱신
		UpdateChangeCharacteristic();	
		
		// Recomputing upgradeCharacteristic first means the button and label logic below sees the
		// current change state.
		CharacteristicManager.CharacterSlot tempCharacteristic = null;
		GroupData groupData = null;
		tempCharacteristic = CharacteristicManager.Instance.GetCharacteristic(curViewIdx);
		if(tempCharacteristic != null)
		{
			for(int i=0; i<5; ++i)
			{
				// A tier with no group in Record.Groups leaves its row as previously drawn.
				if(tempCharacteristic.Record.Groups.TryGetValue(i+1, out groupData))
				{
					// Rows below the slot's tier are unlocked and get the selection from Get(i+1);
					// higher rows are locked and get -1.
					if(i < viewCharacteristic.Tier)
					{
						icList[i].Init(true, viewCharacteristic.Get(i+1), groupData, OnClickPassive);
					}
					else
					{
						icList[i].Init(false, -1, groupData, OnClickPassive);
					}
				}
				
			}
		}
		

		// 내부 티어, 레벨
		if(viewCharacteristic != null)
		{
			TierLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TIER") + " " + viewCharacteristic.Tier;
			// Grade colors are indexed from zero, so tier 1 uses color 0.
			TierLabel.color = GameDataTables.Instance.GetGradeColor(viewCharacteristic.Tier-1);
			
			// A full tier shows 100% and a full bar whatever its stored exp is.
			if(viewCharacteristic.IsFullTier() == true)
			{
				PercentLabel.text = "100%";
				ProgressBar.width = 233;	// 만렙인 경우 보별로 괜히 작아 보이지 않도록 
			}
			else
			{
				PercentLabel.text = viewCharacteristic.Exp.ToString() + "%";
				// The 233-pixel bar scales by 2.33 per percent and is clamped above 100. Example:
				// exp 40 gives (int)93.2 = 93 pixels.
				ProgressBar.width = 100 < viewCharacteristic.Exp ? 233 : (int)(2.33f * viewCharacteristic.Exp);
			}
			
			UnreleasedMark.SetActive(viewCharacteristic.IsActive == false);
			
			if(viewCharacteristic.IsActive == true)
			{
				StatusSprite.color = new Color(1.0f, 0.5f, 0.0f);
			}
			else
			{
				StatusSprite.color = Color.white;
			}
			
			ReleasedMark.SetActive(viewCharacteristic.IsActive == true);
			
			// Below tier 5 the cost comes from the table for the current tier. At tier 5 the
			// upgrade button is hidden and the cost fields are not recomputed.
			if(viewCharacteristic.Tier < 5)
			{
				upgradeGold.Value = GameDataTables.Instance.GetCharacteristicUpgradeGoldCost(viewCharacteristic.Tier);
				upgradeHerb.Value = 1;
				
				UpgradeButton.SetActive(viewCharacteristic.IsActive == true);
			}
			else
			{
				UpgradeButton.SetActive(false);
			}
			
			// 패시브를 선택했으면 초기화 버튼 표시
			if(0 < viewCharacteristic.SelectedCount)
			{
				ResetButton.SetActive(true);
			}
			else
			{
				ResetButton.SetActive(false);
			}
			
			// 2티어 이하에서만 특성 변경 가능
			if(2 < viewCharacteristic.Tier)
			{
				ChangeButton.SetActive(false);
			}
			else if(viewCharacteristic.IsActive == true && upgradeCharacteristic == null && !IsAllReleaseCharacteristic())
			{
				ChangeButton.SetActive(true);
			}
			else
			{
				ChangeButton.SetActive(false);
			}
		}
		else
		{
			TierLabel.text = string.Empty;
			
			PassiveSelectMark.SetActive(false);
			
			UnreleasedMark.SetActive(true);
			ResetButton.SetActive(false);
			UpgradeButton.SetActive(false);
			
			StatusSprite.color = Color.white;
			
			ReleasedMark.SetActive(false);
			
			// With no slot, the cost shown is the table entry for tier 0.
			upgradeGold.Value = GameDataTables.Instance.GetCharacteristicUpgradeGoldCost(0);
			
			ChangeButton.SetActive(false);
		}
		
		GoldCostLabel.text = upgradeGold.Value.ToString("#,0");
		
		// A pending change hides the release, upgrade and reset controls on every tab.
		if(upgradeCharacteristic != null)
		{
			UnreleasedMark.SetActive(false);
			UpgradeButton.SetActive(false);
			ResetButton.SetActive(false);
			
			// 해금되지 않은 다른 특성을 보고 있으면 변경 대상 표시
			if(viewCharacteristic != null && (viewCharacteristic.IsActive == false) && (viewCharacteristic != upgradeCharacteristic))
			{
				ChangeReadyMark.SetActive(true);
			}
			else
			{
				ChangeReadyMark.SetActive(false);
			}
			
			// During a change the count label names the slot being changed, in green. Otherwise it
			// shows equipped passives against the limit for RewardStage.
			CountLabel.text = string.Format(GameContext.GetLocalizeString("#CLASSPANEL_CHARACTERISTIC_CHANGEREADY"), GameDataTables.Instance.GetCharacteristicName(upgradeCharacteristic.Key));
			CountLabel.color = Color.green;
		}
		else
		{
			CountLabel.text = string.Format(GameContext.GetLocalizeString("#CLASSPANEL_CHARACTERISTIC"), CharacteristicManager.Instance.EquipSkillCount, GameDataTables.Instance.GetCharacteristicCnt(GameContext.Options.RewardStage));
			
			CountLabel.color = Color.white;
			
			ChangeReadyMark.SetActive(false);
		}
	}
	
	// 타입에 따른 설정
	void UpdateTabName()
	{
		// There is no default case, so an index outside 1 to 7 leaves the tab labels unchanged.
		switch(curViewIdx)
		{
		case 1:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_SWORDSMANSHIP");
			TabIcon.spriteName = "Swordsmanship";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_SWORDSMANSHIP_DESC");
			break;
		case 2:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_HUNT");
			TabIcon.spriteName = "Hunt";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_HUNT_DESC");
			break;
		case 3:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_MAGIC");
			TabIcon.spriteName = "Magic";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_MAGIC_DESC");
			break;
		case 4:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_DEFENSE");
			TabIcon.spriteName = "Defense";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_DEFENSE_DESC");
			break;
		case 5:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_MYSTERY");
			TabIcon.spriteName = "Mystery";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_MYSTERY_DESC");
			break;
		case 6:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_PAIN");
			TabIcon.spriteName = "Pain";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_PAIN_DESC");
			break;
		case 7:
			TabNameLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TAB_ELEMENT");
			TabIcon.spriteName = "Element";
			TabDescLabel.text = GameContext.GetLocalizeString("#CHARACTERISTIC_ELEMENT_DESC");
			break;
		}
	}
	
	// 세트 정보
	void UpdateSetInfo()
	{
		// The set at ClassSetIndex is drawn green and the others white with gray names. The link
		// toggle is green when SetLink is on.
		for(int i=0; i<SetButtonSprites.Length; i++)
		{
			if(i == GameContext.Options.ClassSetIndex)
			{
				SetButtonSprites[i].color = Color.green;
				SetNameLabels[i].color = Color.green;
			}
			else
			{
				SetButtonSprites[i].color = Color.white;
				SetNameLabels[i].color = Color.gray;
			}
		}
		
		if(GameContext.Options.SetLink)
		{
			SetLinkSprite.color = Color.green;
			SetLinkIconSprite.color = Color.green;
		}
		else
		{
			SetLinkSprite.color = Color.white;
			SetLinkIconSprite.color = Color.gray;
		}
	}
		
	// 전체 업데이트
	void UpdateState()
	{
		// Order matters. UpdateMain runs before UpdateTabName, and UpdatePassiveDetail (called by
		// OnClickPassive before this) copies the tab name from the previous refresh. UpdateDetail
		// runs before UpdateCharacteristic recomputes upgradeCharacteristic.
		UpdateMain();		// 현재 세팅된 클래스 정보
		UpdateDetail();		// 선택된 정보
		UpdateTabName();	// 선택된 탭 이름
		UpdateCharacteristic();		// 진화 누를 시 필요 자원 정보
		UpdateSetInfo();	// 세트 정보
	}
	
	void OnEnable()
	{
		// Listeners are added on enable and removed in OnDisable with the same handlers, so
		// notifications redraw the panel only while it is visible.
		EventDispatcher.Instance.AddListener("EVENT_NotifyAddCharacteristic", OnNotifyAddCharacteristic);
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeCharacteristic", OnNotifyUpgradeCharacteristic);
		
		UpdateState();
		
		// The description popup opens on every enable while no characteristic slot has been
		// selected.
		if(CharacteristicManager.Instance.SelectedSlotCount == 0)
			DescriptionPopup.SetActive(true);
		else
			DescriptionPopup.SetActive(false);
	}
	
	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyAddCharacteristic", OnNotifyAddCharacteristic);
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeCharacteristic", OnNotifyUpgradeCharacteristic);
	}
	
	/// <summary>
	/// Both notifications just redraw from the manager's current state.
	/// </summary>
	void OnNotifyAddCharacteristic()
	{
		UpdateState();
	}
	
	void OnNotifyUpgradeCharacteristic()
	{
		UpdateState();
	}
	
	// 패시브 선택
	public void OnClickPassiveSelectBtn()
	{
		// The selection is refused outside the lobby, during a change, with no slot for the
		// passive, at the equip limit, or when CheckPassiveSelect fails for the slot.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(upgradeCharacteristic != null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", GameContext.GetLocalizeString("#MSG_CHARACTERISTIC_CHANGING"));
			return;
		}
		
		CharacteristicManager.CharacterSlot tempCharacteristic = CharacteristicManager.Instance.GetCharacteristic(passiveData);
		if(tempCharacteristic == null)
		{
			return;
		}
		
		if(GameDataTables.Instance.GetCharacteristicCnt(GameContext.Options.RewardStage) <= CharacteristicManager.Instance.EquipSkillCount)
		{
			MessagePopup.SimpleMsg("#MSG_CHARACTERISTIC_MAX_SELECT", true);
			return;
		}
		
		if(!CharacteristicManager.Instance.CheckPassiveSelect(tempCharacteristic.Key))
		{
			MessagePopup.SimpleMsg("#MSG_CHARACTERISTIC_IS_FULL", true);
			return;
		}
		
		// Set runs before the message is built, so the selected count and passive mask sent are
		// the updated values.
		tempCharacteristic.Set(passiveData.Rank, passiveData.MaxRank);
		
		Send_Msg_C_SelectPassive info = new Send_Msg_C_SelectPassive();
		info.characteristic = tempCharacteristic.Key;
		info.selected_cnt = tempCharacteristic.SelectedCount;
		info.passive = tempCharacteristic.PassiveMask;
		GameContext.LoginNetwork.Send(info);
		
		UpdateState();
	}
	
	// 패시브 초기화
	public void OnClickResetBtn()
	{
		// The reset needs at least one selection and 100 gems. The cost popup's callback does the
		// actual reset.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(viewCharacteristic == null)
		{
			return;
		}
		
		if(viewCharacteristic.SelectedCount <= 0)
		{
			return;
		}
		
		if(GameContext.Options.GemBalance < 100)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		
		MessagePopup.AskCostMsg("#MSG_ASK_RESETCHARACTERISTIC", 100, 0, OnAskResetResult);
	}
	
	void OnAskResetResult(int result)
	{
		if(result == 1)
		{
			// The message carries the gem balance before the 100 is deducted locally. The slot's
			// selections are then cleared and the panel redrawn.
			Send_Msg_C_ResetPassive info = new Send_Msg_C_ResetPassive();
			info.characteristic = viewCharacteristic.Key;
			info.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(info);
			
			GameContext.Options.GemBalance -= 100;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			
			viewCharacteristic.Reset();
			
			UpdateState();
		}
	}
	
	public void OnClickChangeCharacteristicReleaseBtn()
	{
		// Completes a pending change onto the viewed slot. That slot must exist and be inactive, a
		// change must be pending, and the viewed slot must not be the one being changed.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(viewCharacteristic == null)
		{
			return;
		}
		
		// 이미 해금되어 있다면
		if(viewCharacteristic.IsActive == true)
		{
			return;
		}
		
		// 변경 준비 상태여야 사용 가능
		if(upgradeCharacteristic == null)
		{
			return;
		}
		
		if(viewCharacteristic == upgradeCharacteristic)
		{
			return;
		}
		
		// The question names the slot being changed first and the target second.
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_CHARACTERISTIC_CHANGEDONE"), GameDataTables.Instance.GetCharacteristicName(upgradeCharacteristic.Key), GameDataTables.Instance.GetCharacteristicName(viewCharacteristic.Key)), OnAskChangeCharacteristicReleaseResult);
	}
	
	// 특성 변환 완료 결과
	void OnAskChangeCharacteristicReleaseResult(int button)
	{
		if(button == 1)
		{
			// The loading panel is shown before sending. ChangeDone then updates both slots
			// locally, and the next refresh recomputes upgradeCharacteristic from their
			// ChangeValue.
			UiPanel.Show("LoadingPanel");
			
			Send_Msg_C_SetCharacteristic info = new Send_Msg_C_SetCharacteristic();
			info.characteristic = upgradeCharacteristic.Key;
			info.new_characteristic = viewCharacteristic.Key;
			GameContext.LoginNetwork.Send(info);
			
			// 해금처리
			upgradeCharacteristic.ChangeDone(viewCharacteristic);
			
			UpdateState();
		}
	}
	
	public void OnClickChangeCharacteristicBtn()
	{
		// Starts a change of the viewed slot. It must be active, at tier 2 or less, and at least
		// one characteristic must still be unreleased. The 1000-gem balance is checked only after
		// the player confirms the cost popup.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(viewCharacteristic == null)
		{
			return;
		}
		
		// 해금되지 않았으면
		if(viewCharacteristic.IsActive == false)
		{
			return;
		}
		
		// 2티어 이하에서만 가능
		if(2 < viewCharacteristic.Tier)
		{
			return;
		}
		
		// 모든 특성이 해금되었다면
		if(IsAllReleaseCharacteristic())
		{
			return;
		}
		
		MessagePopup.AskCostMsgNoLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_CHANGECHARACTERISTIC"), GameDataTables.Instance.GetCharacteristicName(viewCharacteristic.Key)), 1000, 0, OnAskChangeCharacteristicResult);
	}
	
	void OnAskChangeCharacteristicResult(int result)
	{
		if(result == 1)
		{
			// 사용가능한 현금이 있으면
			if(GameContext.Options.GemBalance < 1000)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
				return;
			}
			
			// 변경 처리
			UiPanel.Show("LoadingPanel");
			
			Send_Msg_C_ChangeCharacteristic info = new Send_Msg_C_ChangeCharacteristic();
			// The gem balance is sent before the local 1000 deduction, as in the other paid
			// actions.
			info.characteristic = viewCharacteristic.Key;
			info.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(info);
			
			GameContext.Options.GemBalance -= 1000;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			
			viewCharacteristic.ChangeReady();
			
			// 고유특성에 추가
			upgradeCharacteristic = viewCharacteristic;
			
			UpdateState();
		}
	}
	
	// 설명 팝업 닫기
	public void OnClickDescOkBtn()
	{
		DescriptionPopup.SetActive(false);
	}
	
	// 특성 해금
	public void OnClickReleaseBtn()
	{
		// A release needs an inactive slot, RewardStage of at least 100, a free release slot for
		// that stage, and 3000 gems.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(viewCharacteristic == null)
		{
			return;
		}
		
		// 해금 여부 체크
		if(viewCharacteristic.IsActive == true)
		{
			return;
		}
		
		// 레벨 체크
		if(GameContext.Options.RewardStage < 100)
		{
			MessagePopup.SimpleMsg("#MSG_CHARACTERITIC_PLAYER_LEVEL", true);
			return;
		}
		
		// 해금 슬롯 체크
		if(GameDataTables.Instance.GetCharacteristicReleaseCnt(GameContext.Options.RewardStage) <= CharacteristicManager.Instance.SelectedSlotCount)
		{
			MessagePopup.SimpleMsg("#MSG_LIMIT_CHARACTERITIC_CNT", true);
			return;
		}
		
		// 사용가능한 현금이 있으면
		if(GameContext.Options.GemBalance < 3000)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		
		MessagePopup.AskCostMsgNoLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_RELEASECHARACTERISTIC"), GameDataTables.Instance.GetCharacteristicName(viewCharacteristic.Key)), 3000, 0, OnAskReleaseResult);
	}
	
	public void OnClickCharacterDetailBtn()
	{
		// Toggles the detail panel. In the lobby, opening it recomputes stats first and is refused
		// during a change; outside the lobby it opens without either step.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(UiPanel.IsShow("CharacterDetailPanel"))
		{
			UiPanel.Hide("CharacterDetailPanel");
		}
		else
		{
			if(GameContext.ClientHandler.IsLobbyMode())
			{
				// 변신 특성 여부 파악 후 반영
				if(upgradeCharacteristic != null)
				{
					EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", GameContext.GetLocalizeString("#MSG_CHARACTERISTIC_CHANGING"));
					return;
				}
				
				ItemInventory.Instance.UpdateStat();
			}
			
			UiPanel.Show("CharacterDetailPanel", 0, null, null);
		}
	}
	
	void OnAskReleaseResult(int result)
	{
		// Unlike the other callbacks, this one neither changes the slot locally nor calls
		// UpdateState; the redraw is left to the listeners registered in OnEnable. The gem balance
		// is sent before the 3000 is deducted.
		if(result == 1)
		{
			UiPanel.Show("LoadingPanel");
			
			// 서버에 보낼 패킷
			Send_Msg_C_AddCharacteristic data = new Send_Msg_C_AddCharacteristic();
			data.characteristic = viewCharacteristic.Key;
			data.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(data);
			
			GameContext.Options.GemBalance -= 3000;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		}
	}
	
	// 업그레이드 확인
	public void OnClickUpgradeBtn()
	{
		// Gold and herb are checked against the costs computed in the last UpdateCharacteristic.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(viewCharacteristic == null)
		{
			return;
		}
		
		// 보유 자원 체크
		if(GameContext.Options.CoinCount < upgradeGold.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			return;
		}
		
		if(GameContext.Options.HerbCount < upgradeHerb.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_HERB", true);
			return;
		}
		
		if(100 <= viewCharacteristic.Exp)
		{
			// At 100 exp the popup asks about a tier-up and shows the chance for the next tier in
			// "0.#%" format; for example, 0.25 shows as "25%".
			MessagePopup.SimpleYesNoMsg(string.Format(GameContext.GetLocalizeString("#MSG_ASK_UPGRADECHARACTERISTIC_TIERUP"), GameDataTables.Instance.GetCharacteristicTierUpChance(viewCharacteristic.Tier+1).ToString("0.#%")), OnAskUpgradeResult);
		}
		else if(upgradeBossMode)
		{
			_Upgrade();
		}
		else
		{
			MessagePopup.SimpleYesNoMsg("#MSG_ASK_UPGRADECHARACTERISTIC", OnAskUpgradeResult);
		}
	}
	void OnAskUpgradeResult(int result)
	{
		// Confirming either popup sets upgradeBossMode, so later plain upgrades on this tab go
		// straight to _Upgrade.
		if(result == 1)
		{
			upgradeBossMode = true;
			_Upgrade();
		}
	}
	
	void _Upgrade()
	{
		// At 100 exp only a tier-up request is sent and the slot is not changed locally. Otherwise
		// Upgrade applies the gain locally before anything is sent.
		Send_Msg_C_UpgradeCharacteristic info = new Send_Msg_C_UpgradeCharacteristic();
		
		// 100%면
		if(100 <= viewCharacteristic.Exp)
		{
			info.tier_up = true;
		}
		else
		{
			info.tier_up = false;
			
			int u = viewCharacteristic.Upgrade();
			// A zero gain aborts before the message is sent and before any resources are deducted.
			if(u == 0)
			{
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			
			// The gain is shown as "+u" (for example, 7 shows "+7"). Each tween is reset before it
			// plays, so repeated upgrades restart the animation.
			UpgradeGainLabel.text = u.ToString("+#");
			UpgradeGainLabel.GetComponent<TweenScale>().ResetToBeginning();
			UpgradeGainLabel.GetComponent<TweenScale>().PlayForward();
			UpgradeGainLabel.GetComponent<TweenAlpha>().ResetToBeginning();
			UpgradeGainLabel.GetComponent<TweenAlpha>().PlayForward();
			UpgradeGainLabel.GetComponent<TweenPosition>().ResetToBeginning();
			UpgradeGainLabel.GetComponent<TweenPosition>().PlayForward();
			
			UpdateState();
		}

		// These fields are read after Upgrade, so the message carries the new tier and exp. Gold
		// and herb are sent before the local deduction.
		info.characteristic = viewCharacteristic.Key;
		info.tier = viewCharacteristic.Tier;
		info.exp = viewCharacteristic.Exp;
		info.gold = GameContext.Options.CoinCount;
		info.herb = GameContext.Options.HerbCount;
		GameContext.LoginNetwork.Send(info);
		
		GameContext.Options.CoinCount -= upgradeGold.Value;

		GameContext.Options.HerbCount -= upgradeHerb.Value;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
	}
	
	// 세트 선택
	public void OnClickClassSet(GameObject obj)
	{
		// A set change is refused without HasPendingGift, outside the lobby, or during a change.
		// It requires a different valid index from GetSetTabIndex.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(!GameContext.Options.HasPendingGift)
		{
			MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
			return;
		}
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(upgradeCharacteristic != null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", GameContext.GetLocalizeString("#MSG_CHARACTERISTIC_CHANGING"));
			return;
		}
		
		int setIdx = GetSetTabIndex(obj.name);
		if(setIdx == GameContext.Options.ClassSetIndex)
		{
			return;
		}
		
		if(0 <= setIdx)
		{
			GameContext.Options.ClassSetIndex = setIdx;
		}
		else
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		
		Send_Msg_C_SetClassSet info = new Send_Msg_C_SetClassSet();
		info.class_set = GameContext.Options.ClassSetIndex;
		GameContext.LoginNetwork.Send(info);
		
		// Stats are recomputed in every branch. When linking is on and SetSetLink succeeds, the
		// equip-state event is fired; otherwise the characteristic-update event is fired.
		if(GameContext.Options.SetLink)
		{
			if(GameContext.PanelHandler.SetSetLink(GameContext.Options.ClassSetIndex))
			{
				ItemInventory.Instance.UpdateStat();
				EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
			}
			else
			{
				ItemInventory.Instance.UpdateStat();
				EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
			}
		}
		else
		{
			ItemInventory.Instance.UpdateStat();
			EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
		}
		
		UpdateState();
	}
	
	// 세트 연동
	public void OnClickSetLinkBtn()
	{
		// Flipping SetLink also sets Notified, so the next lobby close saves the options.
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(!GameContext.Options.HasPendingGift)
		{
			MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
			return;
		}
		
		if(GameContext.ClientHandler.IsLobbyMode() == false)
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		
		if(upgradeCharacteristic != null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", GameContext.GetLocalizeString("#MSG_CHARACTERISTIC_CHANGING"));
			return;
		}
		
		GameContext.Options.SetLink = !GameContext.Options.SetLink;
		GameContext.Options.Notified = true;
		
		UpdateSetInfo();
		
		// Turning the link off only recolors the set info. Turning it on applies the link for the
		// current set and refreshes equipment state when SetSetLink succeeds.
		if(GameContext.Options.SetLink && GameContext.PanelHandler.SetSetLink(GameContext.Options.ClassSetIndex))
		{
			ItemInventory.Instance.UpdateStat();
			EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
		}
	}
	
	int GetSetTabIndex(string name)
	{
		// Maps the clicked object's name "Set1" to "Set6" onto indices 0 to 5, and returns -1 for
		// any other name, which OnClickClassSet reports as an error.
		if(name.CompareTo("Set1") == 0)
		{
			return 0;
		}
		if(name.CompareTo("Set2") == 0)
		{
			return 1;
		}
		if(name.CompareTo("Set3") == 0)
		{
			return 2;
		}
		if(name.CompareTo("Set4") == 0)
		{
			return 3;
		}
		if(name.CompareTo("Set5") == 0)
		{
			return 4;
		}
		if(name.CompareTo("Set6") == 0)
		{
			return 5;
		}
		return -1;
	}
}
