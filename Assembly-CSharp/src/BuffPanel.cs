/*
 * Shows one character's health bar, name, level and a recycled set of buff icons, with an optional
 * detail view. Init, with either a character or a UI kind, sets the target and calls _Init. After
 * that, the coroutine started in OnEnable calls UpdateState every 0.1 seconds. UpdateState redraws
 * the bar when hp changes, either as one ratio or as stacked boss layers, then UpdateBuff matches
 * the icons to the target's buff list plus extra local-player buffs. A three-state machine, driven
 * by button clicks and dispatched events, decides which of the grid, scroll view and description
 * text are visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffPanel : MonoBehaviour {
	/// <summary>
	/// Default and Extended show hp as a value over BaseDamage with a single ratio bar; Alternate
	/// shows only the value and draws stacked boss layers. Extended also skips the level and icon
	/// sync in UpdateState.
	/// </summary>
	public enum BattleMode
	{
		Default   = 1,
		Alternate = 2,
		Extended  = 3,
	}
	
	/// <summary>
	/// Main shows BuffGrid, BuffDetail shows the scroll view of detail entries, and DetailInfo
	/// shows one description text; OnClickCloseBtn steps back one level at a time.
	/// </summary>
	private enum PanelState
	{
		Main		= 1,
		BuffDetail	= 2,
		DetailInfo	= 3,
	}
	
	public  BattleMode 		Mode = BattleMode.Default;
	public 	UILabel 		NameLabel;
	public  UILabel 		LevelLabel;
	public  UILabel 		ValueLabel;
	public  UISprite 		MainBar;
	public 	SpriteRenderer 	PrimaryIcon;
	public 	SpriteRenderer 	SecondaryIcon;
	public  UIGrid 		BuffGrid;
	public  GameObject      DetailPanel;
	public  UIScrollView    DetailScrollView;
	public  UIGrid 	    DetailGrid;
	public  UILabel 	    DetailTitleLabel;
	public  UILabel 	    TitleLabel;
	public  UISprite 	    ShadowBar;

	/// <summary>
	/// Only 0 makes Init(int) bind the local player; any other value leaves the target unset, so
	/// CoUpdate does nothing on its ticks.
	/// </summary>
	private int				miUIKind = 0;
	private PlayerCharacter	mpkTarget;
	/// <summary>
	/// The target's BuffList, read on every tick by UpdateBuff.
	/// </summary>
	private BuffManager2	mpkTargetBaseStats;
	
	/// <summary>
	/// Last level shown in Default mode, so the label is only rewritten when the stage changes; the
	/// training ground branch of Init seeds it too.
	/// </summary>
	private int				miOwnerLevel;
	/// <summary>
	/// Last hp drawn. UpdateState redraws only when the current hp differs, so a target still at 0
	/// hp is not drawn on the first tick.
	/// </summary>
	private float			mfHp;
	/// <summary>
	/// MainBar width captured in Awake, used as the width of a full bar.
	/// </summary>
	private float			mpiFullWidthValue;
	/// <summary>
	/// Despite the name, this holds the fill fraction of the bar currently drawn, used for width
	/// and shadow brightness.
	/// </summary>
	private float			mfMaxHp;
	/// <summary>
	/// Number of boss layers, 1 to 6, chosen in _Init from BaseDamage.
	/// </summary>
	private float			mfMaxBossBarValue;
	/// <summary>
	/// Hp held by one boss layer, BaseDamage divided by the layer count.
	/// </summary>
	private float			mfBossBarOffsetValue;
	
	private GameObject mpBuffIconObject 		= null;
	private GameObject mpBuffDetailInfoObject	= null;
	
	/// <summary>
	/// Bumped for each created or reused entry and used as its object name, so with onCustomSort
	/// the grids order entries by creation.
	/// </summary>
	private int miInstanceID        = 0;
	
	private PanelState meState          = PanelState.Main;
	/// <summary>
	/// Holds every icon, inactive ones included; CreateBuff takes inactive entries out to reuse
	/// them.
	/// </summary>
	private List<BuffStatusView> mpBuffList   = new List<BuffStatusView>();
	private List<BuffStatusView> mpBuffDetailInfoList = new List<BuffStatusView>();
	
	void Awake()
	{
		mpBuffIconObject = ResourceLoader.Instance.Load<GameObject>("Prefabs/Buff", true);
		mpBuffDetailInfoObject = ResourceLoader.Instance.Load<GameObject>("Prefabs/BuffInfo", true);
		
		// Must be read before anything changes MainBar.width, or the full width would be wrong.
		mpiFullWidthValue = MainBar.width;
		
		BuffGrid.onCustomSort = onCustomSort;
		// DetailPanel is optional; every detail path checks it before touching DetailGrid or
		// DetailInfo entries.
		if (null != DetailPanel)
		{
			DetailGrid.onCustomSort = onCustomSort;
		}
	}
	
	void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateNickname", new VoidCallback(OnNotifyUpdateNickname));
		EventDispatcher.Instance.AddListener("EVENT_ShowBuffDetailInfo", new ValueCallback<object>(OnShowBuffDetailInfo));
		EventDispatcher.Instance.AddListener("EVENT_NotifyGameEnd", new VoidCallback(OnNotifyGameEnd));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));

		// Enabling always returns to the Main view before the first refresh.
		meState = PanelState.Main;
		UpdateBuffUI();
		// Loops forever, skipping ticks while no target is bound.
		StartCoroutine("CoUpdate");
	}
	
	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateNickname", new VoidCallback(OnNotifyUpdateNickname));
		EventDispatcher.Instance.RemoveListener("EVENT_ShowBuffDetailInfo", new ValueCallback<object>(OnShowBuffDetailInfo));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyGameEnd", new VoidCallback(OnNotifyGameEnd));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));
	}
	
	IEnumerator CoUpdate () {
		while (true) {
			if (null != mpkTarget)
	        {
	        	UpdateState();
	        }
	        
	  		yield return new WaitForSeconds(0.1f);
		}
	}	  
	
	/// <summary>
	/// Compares by name length first, so numeric names sort by value: "9" comes before "10" even
	/// though "1" &lt; "9" as text. Names of equal length fall back to string.Compare.
	/// </summary>
	static public int onCustomSort(Transform a, Transform b)
	{
		if (a.name.Length < b.name.Length)
		{
			return -1;
		}
		else if (a.name.Length > b.name.Length)
		{
			return 1;
		}
		
		return string.Compare(a.name, b.name);
	}    
	
	/// <summary>
	/// Only hides the views; they stay in the lists, and HasBuff shows again any that still report
	/// IsActive on the next tick.
	/// </summary>
	void OnNotifyLoadingCompleted()
	{
		for (int i = 0; i < mpBuffList.Count; i++) 
		{
			mpBuffList[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < mpBuffDetailInfoList.Count; i++) 
		{
			mpBuffDetailInfoList[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The nickname and its reward-stage color apply only to the panel bound to the local player.
	/// </summary>
	void OnNotifyUpdateNickname()
	{
		if (mpkTarget == GameContext.ClientHandler.LocalPlayer)
		{
			NameLabel.text  = GameContext.Options.PlayerName;
			NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(GameContext.Options.RewardStage);
		}
	}
	
	void OnNotifyUpdateLanguage()
	{
		// Only the two detail states have a title to retranslate; Main needs nothing.
		if(DetailPanel != null)
		{
	        switch (meState)
	        {
			case PanelState.BuffDetail:
                    TitleLabel.text	= GameContext.GetLocalizeString("#BOSSPANEL_BUFF");
				break;
			case PanelState.DetailInfo:
                    TitleLabel.text	= GameContext.GetLocalizeString("#GUIDEPANEL_DETAIL");
				break;
	        default:
				break;
			}
		}
	}
	
	void UpdateState()
	{
		if (BattleMode.Extended == Mode)
		{
		}
		else
		{
			// The level label is refreshed only in Default mode, and only when the reward stage
			// differs from the cached value.
			if (BattleMode.Default == Mode && miOwnerLevel != GameContext.Options.RewardStage)
			{
				miOwnerLevel = GameContext.Options.RewardStage;
				LevelLabel.text = "Lv." + GameContext.Options.RewardStage;
			}
			
			// Mirrors the target's renderer sprites, assigning only on change.
			if (PrimaryIcon.sprite != mpkTarget.CapeRenderer.sprite)
			{
				PrimaryIcon.sprite = mpkTarget.CapeRenderer.sprite;
			}
			
			if (SecondaryIcon.sprite != mpkTarget.BackRenderer.sprite)
			{
				SecondaryIcon.sprite = mpkTarget.BackRenderer.sprite;
			}
		}

		// All bar work is skipped unless hp moved since the last tick.
		if (mfHp != mpkTarget.CurrentHp)
		{
			mfHp = mpkTarget.CurrentHp;

			if (BattleMode.Default == Mode || BattleMode.Extended == Mode)
			{
                ValueLabel.text = mfHp.ToString("#,0") + " / " + mpkTarget.BaseDamage.ToString("#,0");
				// BaseDamage serves as the full value: hp 450 of 1000 gives 0.45, so the bar is
				// 45% wide and yellow (above 0.3, not above 0.6).
				mfMaxHp = mfHp / mpkTarget.BaseDamage;
				MainBar.width = (int)(mpiFullWidthValue * mfMaxHp);
				
				if (mfMaxHp > 0.6f)
				{
					MainBar.color = Color.green * 0.9f;
				}
				else if (mfMaxHp > 0.3f)
				{
					MainBar.color = Color.yellow * 0.9f;
				}
				else
				{
					MainBar.color = Color.red * 0.9f;
				}
			}
			else
			{
				ValueLabel.text = mfHp.ToString("#,0");
				// Alternate mode shows only the current value, and the layered bar carries the
				// ratio.
				ProcessBossBar();
			}
		}

		// Buff sync and grid layout run on every tick whether or not hp changed.
		UpdateBuff();

		BuffGrid.Reposition();

		// The detail grid is laid out only while the panel is visible.
		if (null != DetailPanel && DetailPanel.activeSelf)
		{
			DetailGrid.Reposition();
		}
	}
	
	void ProcessBossBar()
	{
		// Finds the lowest layer i whose upper bound (i+1)/N × BaseDamage is at least hp. With
		// BaseDamage 300000 (N = 3) and hp 250000, the bounds 100000 and 200000 fail and 300000
		// passes, giving barLevel 2. If hp exceeds BaseDamage, no bound passes and barLevel stays
		// 0.
		int barLevel = 0;
		for (int i = 0; i < (int)mfMaxBossBarValue; ++i)
		{
			if (mfHp <= mpkTarget.BaseDamage * ((i + 1) / mfMaxBossBarValue))
			{
				barLevel = i;
				break;
			}
		}
		
		if( 0 < barLevel )
		{
			// Subtracts the full layers below: 250000 − 200000 = 50000, then dividing by the
			// 100000 per layer gives 0.5, a half-width bar.
			mfMaxHp = mfHp - mpkTarget.BaseDamage * ((barLevel) / mfMaxBossBarValue);
		}
		else
		{
			// On the bottom layer the whole hp is the partial amount.
			mfMaxHp = mfHp;
		}
		
		mfMaxHp /= mfBossBarOffsetValue;
		
		MainBar.width = (int)(mpiFullWidthValue * mfMaxHp);
		
		// Multiplying a Color by a float also scales alpha, so alpha is set back to 1 right after.
		MainBar.color = GetBossBarColor(barLevel) * 0.85f;
		MainBar.alpha = 1.0f;
		
		if( 0 < barLevel )
		{
			// The shadow shows the next layer down in its color, brightening as the current layer
			// empties: fill 0.5 gives a factor of 0.55, and fill 0 gives 0.65.
			ShadowBar.color = GetBossBarColor(barLevel - 1) * (0.45f + 0.2f * (1.0f - mfMaxHp));
			ShadowBar.alpha = 1.0f;
		}
		else
		{
			// The bottom layer has nothing beneath it, so the shadow is hidden.
			ShadowBar.alpha = 0;
		}
	}
	
	void UpdateBuff()
	{
		// For each buff the target holds, an existing matching view is shown again or a new one is
		// added, separately for the icon grid and the detail list.
		for (int i = 0; i < mpkTargetBaseStats.Buffs.Count; i++)
		{
			if (false == HasBuff(mpkTargetBaseStats.Buffs[i].BuffType, 
			                    mpkTargetBaseStats.Buffs[i].BuffIndex))
			{
				AddBuff(mpkTargetBaseStats.Buffs[i].BuffType, 
			   	        mpkTargetBaseStats.Buffs[i].BuffIndex);
			}
			
			if (null != DetailPanel && false == HasBuffDetailInfo(mpkTargetBaseStats.Buffs[i].BuffType,
			                                                             mpkTargetBaseStats.Buffs[i].BuffIndex))
			{
				AddBuffDetailInfo(mpkTargetBaseStats.Buffs[i].BuffType, 
				   	              mpkTargetBaseStats.Buffs[i].BuffIndex);
			}
		}
		
		// The owner's panel also gets type-0 entries at fixed indices. Index 29 is always added,
		// 28 while RewardStage is below 300, and the rest when the matching drop-rate buff is
		// valid and the given event buff is absent.
		if (null != mpkTarget && mpkTarget.IsOwnedByLocalPlayer)
		{
			if (false == HasBuff(0, 29))
			{
				AddBuff(29);
			}
			
			if (null != DetailPanel && false == HasBuffDetailInfo(0, 29))
			{
				AddBuffDetailInfo(29);
			}
			
			if (GameContext.Options.RewardStage < 300)
			{
				if (false == HasBuff(0, 28))
				{
					AddBuff(28);
				}
				
				if (null != DetailPanel && false == HasBuffDetailInfo(0, 28))
				{
					AddBuffDetailInfo(28);
				}
			}
			
			if (BuffManager.DropRate.IsValidBuffExpUp() && false == BuffManager.DropRate.HasEventBuff(21))
			{
				if (false == HasBuff(0, 8))
				{
					AddBuff(8);
				}
				
				if (null != DetailPanel && false == HasBuffDetailInfo(0, 8))
				{
					AddBuffDetailInfo(8);
				}
			}
			
			if (BuffManager.DropRate.IsValidBuffGoldUp() && false == BuffManager.DropRate.HasEventBuff(22))
			{
				if (false == HasBuff(0, 9))
				{
					AddBuff(9);
				}
				
				if (null != DetailPanel && false == HasBuffDetailInfo(0, 9))
				{
					AddBuffDetailInfo(9);
				}
			}
			
			if (BuffManager.DropRate.IsValidBuffKeyUp() && false == BuffManager.DropRate.HasEventBuff(23))
			{
				if (false == HasBuff(0, 19))
				{
					AddBuff(19);
				}
				
				if (null != DetailPanel && false == HasBuffDetailInfo(0, 19))
				{
					AddBuffDetailInfo(19);
				}
			}
			
			if (BuffManager.DropRate.IsValidBuffSpeedUpByGem() || BuffManager.DropRate.IsValidBuffSpeedUp())
			{
				if (false == BuffManager.DropRate.HasEventBuff(24))
				{
					if (false == HasBuff(0, 20))
					{
						AddBuff(20);
					}
					
					if (null != DetailPanel && false == HasBuffDetailInfo(0, 20))
					{
						AddBuffDetailInfo(20);
					}
				}
			}
		}
	}

	/// <summary>
	/// Resets the bar to full width and hides the value label in Alternate mode inside an ice
	/// dungeon or secret room.
	/// </summary>
	public void _Init()
	{
		MainBar.width = (int)mpiFullWidthValue;
		if (GameContext.ClientHandler.IsIceDungeon() && BattleMode.Alternate == Mode)
		{
			ValueLabel.gameObject.SetActive(false);
		}
		else if (GameContext.ClientHandler.IsSecretRoom() && BattleMode.Alternate == Mode)
		{
			ValueLabel.gameObject.SetActive(false);
		}
		else
		{
			ValueLabel.gameObject.SetActive(true);
		}
		
		if (BattleMode.Alternate == Mode)
		{
            // Layer count grows with BaseDamage: below 1e4 gives 1, below 1e5 gives 2, below 1e6
            // gives 3, below 1e8 gives 4, below 1e10 gives 5, and anything else gives 6. This
            // needs mpkTarget bound first.
            if (mpkTarget.BaseDamage < 10000f)
				mfMaxBossBarValue = 1.0f;
            else if (mpkTarget.BaseDamage < 100000f)
				mfMaxBossBarValue = 2.0f;
            else if (mpkTarget.BaseDamage < 1e+06f)
				mfMaxBossBarValue = 3.0f;
            else if (mpkTarget.BaseDamage < 1e+08f)
				mfMaxBossBarValue = 4.0f;
            else if (mpkTarget.BaseDamage < 1e+10f)
				mfMaxBossBarValue = 5.0f;
			else
				mfMaxBossBarValue = 6.0f;
			
			// ProcessBossBar divides by this value, so a full layer maps to a fill of 1.
			mfBossBarOffsetValue = mpkTarget.BaseDamage / mfMaxBossBarValue;

            ShadowBar.width = (int)mpiFullWidthValue;
		}
	}

	/// <summary>
	/// Applies visibility for meState. Main touches detail objects only if DetailPanel exists,
	/// while the detail states use them directly.
	/// </summary>
	void UpdateBuffUI()
	{
		switch (meState)
		{
		case PanelState.Main:
			BuffGrid.gameObject.SetActive(true);
			if (null != DetailPanel)
			{
				DetailPanel.SetActive(false);
                DetailTitleLabel.gameObject.SetActive(false);
			}
			break;
		case PanelState.BuffDetail:
                TitleLabel.text	= GameContext.GetLocalizeString("#BOSSPANEL_BUFF");
			DetailScrollView.gameObject.SetActive(true);
			BuffGrid.gameObject.SetActive(false);
			DetailTitleLabel.gameObject.SetActive(false);
			break;
		case PanelState.DetailInfo:
                TitleLabel.text	= GameContext.GetLocalizeString("#GUIDEPANEL_DETAIL");
			DetailTitleLabel.gameObject.SetActive(true);
			BuffGrid.gameObject.SetActive(false);
			DetailScrollView.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// True when no target is bound or the target is dead.
	/// </summary>
	public bool IsDeadTarget()
	{
		if (null != mpkTarget && !mpkTarget.IsDead)
		{
			return false;
		}
		
		return true;
	}
	 
	/// <summary>
	/// Binds the target and its buff list. Labels are set only for a known role, and the level
	/// comes from the first game-mode check that matches. A secret room inside legend mode replaces
	/// the name with "???".
	/// </summary>
	public void Init(PlayerCharacter a_pkTarget)
	{
		mpkTarget = 		 a_pkTarget;
		mpkTargetBaseStats = mpkTarget.BuffList;
		if (a_pkTarget.Role != PlayerCharacter.CharacterRole.Unknown)
		{
	        NameLabel.text = GameContext.GetLocalizeString(mpkTarget.Data.NameId);

			if (GameContext.ClientHandler.IsHuntMode())
			{
	            LevelLabel.text = "Lv." + GameContext.ClientHandler.HuntLevel;
			}
			else if (GameContext.ClientHandler.IsIceDungeon())
			{
	            LevelLabel.text = "Lv." + GameContext.ClientHandler.DungeonLevel;
			}
			else if (GameContext.ClientHandler.IsBossMode())
			{
	            LevelLabel.text = "Lv." + GameContext.ClientHandler.BossLevel;
			}
			else if (GameContext.ClientHandler.IsLegendMode())
			{
				if (GameContext.ClientHandler.IsSecretRoom())
				{
	                NameLabel.text = "???";
				}
	            LevelLabel.text = "Lv." + GameContext.ClientHandler.RaidLevel;
			}
			else if (GameContext.ClientHandler.IsRankDungeon())
			{
	            LevelLabel.text = "Lv." + GameContext.ClientHandler.RankDungeonInfo.Level;
			}
			else if (GameContext.ClientHandler.IsTrainingGround())
			{
				// The training ground also seeds the cached level with the stage number.
				miOwnerLevel = DefenseStageMode.Instance.StageNumber;
	            LevelLabel.text = "Lv." + miOwnerLevel;
			}
		}

		_Init();
	}
	
	/// <summary>
	/// Kind 0 binds the local player and shows the option name and reward-stage color; _Init runs
	/// for every kind.
	/// </summary>
	public void Init(int iUIKind)
	{
		miUIKind = iUIKind;
		if (miUIKind == 0)
		{
			mpkTarget 			 = GameContext.ClientHandler.LocalPlayer;
			mpkTargetBaseStats 	 = mpkTarget.BuffList;
	        NameLabel.text 	 	 = GameContext.Options.PlayerName;
			NameLabel.color 	 = GameDataTables.Instance.GetPlayerLevelColor(GameContext.Options.RewardStage);
		}
		_Init();
	}
	
	/// <summary>
	/// CreateBuff has already removed a reused view from mpBuffList, so adding here puts it back
	/// once, at the end. Non-Default modes draw icons at 1.2 scale.
	/// </summary>
	void AddBuff(int iBuffType, int iIndex)
	{
		GameObject pkGameObject = null;
		BuffStatusView pkBuff = null;
		
		pkGameObject = CreateBuff();
		pkGameObject.transform.parent = BuffGrid.transform;
	
		if (BattleMode.Default == Mode)
		{
			pkGameObject.transform.localScale = Vector3.one;
		}
		else
		{
			pkGameObject.transform.localScale = Vector3.one * 1.2f;
		}
	
		pkBuff = pkGameObject.GetComponent<BuffStatusView>();
		pkBuff.Init(mpkTarget, iBuffType, iIndex);
	
		mpBuffList.Add(pkBuff);
	}
	
	/// <summary>
	/// The type-0 variant used for the local-player extras always uses unit scale.
	/// </summary>
	void AddBuff(int iIndex)
	{
		GameObject pkGameObject = null;
		BuffStatusView pkBuff = null;

		pkGameObject = CreateBuff();
		pkGameObject.transform.parent = BuffGrid.transform;
		pkGameObject.transform.localScale = Vector3.one;
		
		pkBuff = pkGameObject.GetComponent<BuffStatusView>();
		pkBuff.Init(mpkTarget, 0, iIndex);
		
		mpBuffList.Add(pkBuff);
	}
	
	void AddBuffDetailInfo(int iIndex)
	{
		GameObject pkGameObject = null;
		BuffStatusView pkBuff = null;
		
		pkGameObject = CreateBuffDetail();
		pkGameObject.transform.parent = DetailGrid.transform;
		pkGameObject.transform.localScale = Vector3.one;
		
		pkBuff = pkGameObject.GetComponent<BuffStatusView>();
		pkBuff.Init(mpkTarget, 0, iIndex);
		
		mpBuffDetailInfoList.Add(pkBuff);
	}
	
	void AddBuffDetailInfo(int iBuffType, int iIndex)
	{
		GameObject pkGameObject = null;
		BuffStatusView pkBuff = null;
		
		pkGameObject = CreateBuffDetail();
		pkGameObject.transform.parent = DetailGrid.transform;
		pkGameObject.transform.localScale = Vector3.one;
		
		pkBuff = pkGameObject.GetComponent<BuffStatusView>();
		pkBuff.Init(mpkTarget, iBuffType, iIndex);
		
		mpBuffDetailInfoList.Add(pkBuff);
	}
	
	/// <summary>
	/// A match needs IsActive, BuffLevel equal to the type, and buffId equal to the index. As a
	/// side effect it rebinds the target and shows the view again if OnNotifyLoadingCompleted hid
	/// it.
	/// </summary>
	public bool HasBuff(int iBuffType, int iIndex)
	{
		for (int i = 0; i < mpBuffList.Count; i++)
		{
			if (mpBuffList[i].IsActive && 
				mpBuffList[i].BuffLevel == iBuffType &&
				mpBuffList[i].buffId == iIndex)
			{
				mpBuffList[i].SetTarget(mpkTarget);
				
				if (false == mpBuffList[i].gameObject.activeSelf)
				{
					mpBuffList[i].gameObject.SetActive(true);
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same matching and side effects as HasBuff, but over the detail list.
	/// </summary>
	public bool HasBuffDetailInfo(int iBuffType, int iIndex)
	{
		for (int i = 0; i < mpBuffDetailInfoList.Count; i++)
		{
			if (mpBuffDetailInfoList[i].IsActive && 
			    mpBuffDetailInfoList[i].BuffLevel == iBuffType &&
			    mpBuffDetailInfoList[i].buffId == iIndex)
			{
				mpBuffDetailInfoList[i].SetTarget(mpkTarget);
				
				if (false == mpBuffDetailInfoList[i].gameObject.activeSelf)
				{
					mpBuffDetailInfoList[i].gameObject.SetActive(true);
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Reuses the first inactive view, removing it from the list so the caller can add it again, or
	/// instantiates the prefab. Either way it gets a fresh numeric name, so it sorts last in the
	/// grid.
	/// </summary>
	GameObject CreateBuff()
	{
		GameObject pkGameObject = null;
		
		miInstanceID++;
		
		for (int i = 0; i < mpBuffList.Count; i++)
		{
			if (false == mpBuffList[i].IsActive)
			{
				pkGameObject = mpBuffList[i].gameObject;
				mpBuffList.RemoveAt(i);
				pkGameObject.SetActive(true);
				
				pkGameObject.name = miInstanceID.ToString();
				return pkGameObject;
			}
		}
		
		pkGameObject = Instantiate(mpBuffIconObject) as GameObject;
		pkGameObject.name = miInstanceID.ToString();
		
		return pkGameObject;
	}
	
	/// <summary>
	/// Same reuse-or-instantiate rule as CreateBuff, for the detail list and prefab.
	/// </summary>
	GameObject CreateBuffDetail()
	{
		GameObject pkGameObject = null;
		
		miInstanceID++;
		
		for (int i = 0; i < mpBuffDetailInfoList.Count; i++)
		{
			if (false == mpBuffDetailInfoList[i].IsActive)
			{
				pkGameObject = mpBuffDetailInfoList[i].gameObject;
				mpBuffDetailInfoList.RemoveAt(i);
				pkGameObject.SetActive(true);
				
				pkGameObject.name = miInstanceID.ToString();
				return pkGameObject;
			}
		}
		
		pkGameObject = Instantiate(mpBuffDetailInfoObject) as GameObject;
		pkGameObject.name = miInstanceID.ToString();
		
		return pkGameObject;
	}

	/// <summary>
	/// Layer 0, and any value above 5, is red; layers 1 to 5 run orange, yellow, green, blue,
	/// violet.
	/// </summary>
	Color GetBossBarColor(int iLevel)
	{
		switch (iLevel)
		{
		case 1:
			return new Color(1f, 0.5f, 0f);
		case 2:
			return Color.yellow;
		case 3:
			return Color.green;
		case 4:
			return new Color(0f, 0.5f, 1f);
		case 5:
			return new Color(0.5f, 0f, 1f);
		default:
			return Color.red;
		}
	}
	
	/// <summary>
	/// Toggles between Main and BuffDetail, and from DetailInfo it also goes to Main. The click
	/// sound plays even when there is no detail panel.
	/// </summary>
	public void OnClickBuffDetailInfoBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (null == DetailPanel)
		{
			return;
		}
		
		DetailScrollView.ResetPosition();
		DetailGrid.Reposition();

		if (meState == PanelState.Main)
		{
			meState = PanelState.BuffDetail;
			DetailPanel.SetActive(true);
		}
		else
		{
			meState = PanelState.Main;
			DetailPanel.SetActive(false);
		}
		
		UpdateBuffUI();
	}
	
	/// <summary>
	/// Steps back one level: DetailInfo goes to BuffDetail, and any other state goes to Main.
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (PanelState.DetailInfo == meState)
		{
			meState = PanelState.BuffDetail;
			UpdateBuffUI();
		}
		else
		{
			meState = PanelState.Main;
			UpdateBuffUI();
		}
	}
	
	/// <summary>
	/// Acts only for the local player's panel while the buff list is open; the payload must be a
	/// string and becomes the description text.
	/// </summary>
	void OnShowBuffDetailInfo(System.Object kDesc)
	{
		if (mpkTarget == GameContext.ClientHandler.LocalPlayer)
		{
			if (meState == PanelState.BuffDetail)
			{
				meState = PanelState.DetailInfo;
				string skillDesc = (string)kDesc;
				DetailTitleLabel.text = skillDesc;
				UpdateBuffUI();
			}
		}
	}
	
	/// <summary>
	/// Game end returns the local player's panel to Main if it is in either detail state.
	/// </summary>
	void OnNotifyGameEnd()
	{
		if (mpkTarget == GameContext.ClientHandler.LocalPlayer)
		{
			if (meState != PanelState.Main)
			{
				meState = PanelState.Main;
				UpdateBuffUI();
			}
		}
	}
}
