/*
 * Manages the lobby's NGUI panels and runs the network and event pumps each frame. Panels are
 * created from PanelPrefabs the first time they are shown, parented under UiCamera and cached by
 * name, so later calls reuse the same instance. Before each panel is shown, _ChangeFont swaps its
 * label fonts to match the current language, and OnNotifyUpdateLanguage re-applies this to open
 * panels. Queued popup messages go out one at a time through MsgPanel. A timed input lock is
 * counted down in FixedUpdate, and a stack of panels can be reopened with Back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;

public class LobbyController : MonoBehaviour 
{
	private Dictionary<string, UiPanel> panels = new System.Collections.Generic.Dictionary<string, UiPanel>();
	private List<UiPanel> panelStack = new System.Collections.Generic.List<UiPanel>();
	private List<Font> fonts = new System.Collections.Generic.List<UnityEngine.Font>();
	private List<MessagePopup.MsgData> msgQueue = new System.Collections.Generic.List<MessagePopup.MsgData>();
	/// <summary>
	/// Reports the flag set by InputLock and InputDelay, not anything about msgQueue.
	/// </summary>
	public bool msg
	{
	get
		{
			return this.inputLocked;
		}
	}
	public enum LobbyMode
	{
	Default,
	Loaded,
}
	public LobbyController.LobbyMode Mode;
	public Camera UiCamera;
	public Camera EffectCamera;
	public GameObject[] PanelPrefabs;
	private float inputDelay;
	private bool inputLocked;

	/// <summary>
	/// Locks input now; FixedUpdate clears the lock once delay seconds have counted down.
	/// </summary>
	public void InputDelay(float delay)
	{
		this.InputLock(true);
		this.inputDelay = delay;
	}

	private void OnNotifyUpdateLanguage()
	{
		// Only re-fonts when Japanese is the current or fallback language; for any other pair the
		// panels are left as they are.
		if (GameContext.Options.FallbackLanguage != (int)SystemLanguage.Japanese && GameContext.Options.Language != (int)SystemLanguage.Japanese)
		{
			return;
		}
		
		foreach (KeyValuePair<string, UiPanel> it in this.panels)
		{
			if (null != it.Value && it.Value.gameObject.activeSelf)
				this._ChangeFont(it.Value);
		}	
	}

	private System.Collections.IEnumerator CoDebugLog(float f)
	{
		while (true)
		{
			yield return new WaitForSeconds(f);
		}
	}

	private void OnEnable()
	{		
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", this.OnNotifyUpdateLanguage);
	}

	private void OnDisable()
	{		
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", this.OnNotifyUpdateLanguage);
	}

	private void Awake()
	{
		UiPanel.Manager = this;
		
		// The order matters: _ChangeFont uses index 0 for non-Japanese text and index 1 for
		// Japanese.
		this.fonts.Add(ResourceLoader.Instance.Load<UnityEngine.Font>("Fonts/NanumBarunGothicBold", true));
		this.fonts.Add(ResourceLoader.Instance.Load<UnityEngine.Font>("Fonts/SourceHanSansJP-Bold", true));
	}

	private void FixedUpdate()
	{
		EventDispatcher.Instance.Run();
		
		
		if (0f < this.inputDelay)
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so a delay of 0.5 with a
			// 0.02 step unlocks after 25 calls.
			this.inputDelay -= UnityEngine.Time.deltaTime;
			if (this.inputDelay <= 0f)
			{
				this.inputDelay = 0f;
				this.InputLock(false);
			}
		}
	}

	private void Update()
	{
		GameContext.LoginNetwork.Run();
		GameContext.GameNetwork.Run();
		
		
		// Holds queued messages back while a message or level-up panel is visible, so only one
		// popup shows at a time.
		if (0 < this.msgQueue.Count && !this.IsShow("MsgPanel") && !this.IsShow("LevelUpEffectPanel"))
		{
			this.ShowMsg();
		}
	}

	private void Start()
	{
		GameDataTables.Instance.LoadSoundInfo();
		
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo("Logo") == 0)
		{
			// -1 is SleepTimeout.NeverSleep, which keeps the screen awake.
			UnityEngine.Screen.sleepTimeout = -1;
			
			UiPanel.Show("LogoPanel");
		}
		else
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo("Game") == 0)
		{
			// Options, monetization and data tables are only loaded here when Mode is Loaded; in
			// Default mode they are left alone.
			if (this.Mode == LobbyController.LobbyMode.Loaded)
			{
				GameContext.Options.Load();
				
				GameContext.Options.LoadLastInfo();
				
				MonetizationManager.Instance.Init();
				
				GameDataTables.Instance.Load();
			}
			
			UiPanel.Show("EtcPanel");
			
			UiPanel.Show("LoadingImagePanel");
			
			// Started by name, so the string must match the coroutine method below.
			this.StartCoroutine("CoStartLobbyMode", 0.5f);
		}
	}

	private System.Collections.IEnumerator CoStartLobbyMode(float fSec)
	{
		yield return new WaitForSeconds(fSec);
		EventDispatcher.Instance.FireEvent(true, "EVENT_StartLobbyMode");
	}

	/// <summary>
	/// Switches NGUI's mouse and touch handling on the UI camera, unlike InputLock, which only sets
	/// the flag.
	/// </summary>
	public void InputLockEx(bool bLock)
	{
		(this.UiCamera.gameObject.GetComponent("UICamera") as UICamera).useMouse = !bLock;
		(this.UiCamera.gameObject.GetComponent("UICamera") as UICamera).useTouch = !bLock;
	}

	public void InputLock(bool bLock)
	{
		this.inputLocked = bLock;
	}

	/// <summary>
	/// Linear search by prefab name that returns null when nothing matches.
	/// </summary>
	private UnityEngine.GameObject GetPanelObjByName(string panelName)
	{
		for (int i = 0; i < this.PanelPrefabs.Length; ++i)
		{
			if (panelName == this.PanelPrefabs[i].name)
			{
				return this.PanelPrefabs[i];
			}
		}
		return null;
	}

	public void AddStack(UiPanel ui)
	{
		this.panelStack.Add(ui);
	}

	private void _ChangeFont(UiPanel panel)
	{
		// SortOrder is used here as a record of the language already applied to this panel, so a
		// panel is re-fonted at most once per language change.
		if (panel.SortOrder == GameContext.Options.Language)
		{
			return;
		}
		
		UILabel[] labels = panel.gameObject.GetComponentsInChildren<UILabel>(true);
		
		string fontName = "NanumBarunGothicBold";
		
		Font font = null;
		
		panel.SortOrder = GameContext.Options.Language;
		
		// Japanese maps labels using the Korean font to fonts[1]; any other language maps labels
		// using the Japanese font to fonts[0].
		if (GameContext.Options.Language == (int)SystemLanguage.Japanese)
		{
			fontName = "NanumBarunGothicBold";
			
			font = this.fonts[1];
		}
		else
		{
			fontName = "SourceHanSansJP-Bold";
			
			font = this.fonts[0];
		}
		
		for (int i = 0; i < labels.Length; ++i)
		{
			// The scan stops at the first label that already has the target font, so labels after
			// it are not checked.
			if (labels[i].font == font)
				break;
				
			if (labels[i].font.name.CompareTo(fontName) == 0)
				labels[i].font = font;
		}
	}

	private void ShowMsg()
	{
		// FIFO order: the oldest message is shown first, then removed from the queue.
		this.Show("MsgPanel", this.msgQueue[0], null, null);
		this.msgQueue.RemoveAt(0);
	}

	public void AddMsg(MessagePopup.MsgData msg)
	{
		this.msgQueue.Add(msg);
	}

	public void Show(UiPanel ui)
	{
		this._ChangeFont(ui);
		
		NGUITools.SetActive(ui.gameObject, true);
	}

	public void Show(string panelName)
	{
		UiPanel ret = null;
		if (!this.panels.TryGetValue(panelName, out ret))
		{
			// Lazy creation: the instance is renamed to panelName so that Add registers it under
			// the same key later lookups use.
			UnityEngine.GameObject go = UnityEngine.Object.Instantiate(this.GetPanelObjByName(panelName)) as UnityEngine.GameObject;
			go.name = panelName;
			go.transform.parent = this.UiCamera.transform;
			go.transform.localPosition = go.GetComponent<UiPanel>().OriginPosition;
			go.transform.localScale = UnityEngine.Vector3.one;
			this.Add(go.GetComponent<UiPanel>());
			this._ChangeFont(go.GetComponent<UiPanel>());
			
			NGUITools.SetActive(go, true);
		}
		else
		{
			this._ChangeFont(ret);
			
			NGUITools.SetActive(ret.gameObject, true);
		}
	}

	public void Show(string panelName, object param1, object param2 = null, object param3 = null)
	{
		UiPanel ret = null;
		if (!this.panels.TryGetValue(panelName, out ret))
		{
			UnityEngine.GameObject go = UnityEngine.Object.Instantiate(this.GetPanelObjByName(panelName)) as UnityEngine.GameObject;
			go.name = panelName;
			go.transform.parent = this.UiCamera.transform;
			go.transform.localPosition = go.GetComponent<UiPanel>().OriginPosition;
			go.transform.localScale = UnityEngine.Vector3.one;
			ret = go.GetComponent<UiPanel>();
			this.Add(ret);
			this._ChangeFont(go.GetComponent<UiPanel>());
			
			NGUITools.SetActive(go, true);
		}
		else
		{
			this._ChangeFont(ret);
			
			NGUITools.SetActive(ret.gameObject, true);
		}
		// Runs after activation, so the panel is already active when it receives its parameters.
		ret.OnParam(param1, param2, param3);
	}

	public UiPanel GetPanel(string panelName)
	{
		UiPanel ret = null;
		if (this.panels.TryGetValue(panelName, out ret))
		{
			return ret;
		}
		return null;
	}

	public void Hide(UiPanel ui)
	{
		NGUITools.SetActive(ui.gameObject, false);
	}

	public bool IsShow(string panelName)
	{
		UiPanel ret = null;
		if (this.panels.TryGetValue(panelName, out ret))
		{
			return ret.gameObject.activeSelf;
		}
		return false;
	}

	public void Hide(string panelName)
	{
		UiPanel ret = null;
		if (this.panels.TryGetValue(panelName, out ret))
		{
			NGUITools.SetActive(ret.gameObject, false);
		}
	}

	/// <summary>
	/// Reactivates the most recently pushed panel and pops it; the current panel is not hidden
	/// here.
	/// </summary>
	public void Back()
	{
		if (0 < this.panelStack.Count)
		{
			int lastIndex = this.panelStack.Count - 1;
			NGUITools.SetActive(this.panelStack[lastIndex].gameObject, true);
			this.panelStack.RemoveAt(lastIndex);
		}
	}

	public void ClearStack()
	{
		this.panelStack.Clear();
	}

	public void Add(UiPanel ui)
	{
		// Dictionary.Add throws if a panel with the same object name is already registered.
		this.panels.Add(ui.gameObject.name, ui);
	}

	public void Del(UiPanel ui)
	{
		// Unregisters the panel without destroying it, so a later Show by that name creates a new
		// instance.
		this.panels.Remove(ui.gameObject.name);
	}

	public void DestroyPanel(string panelName)
	{
		UiPanel ret = null;
		if (this.panels.TryGetValue(panelName, out ret))
		{
			this.panels.Remove(panelName);
			// The panel is unregistered first, so the next Show creates it again from its prefab.
			UnityEngine.Object.Destroy(ret.gameObject);
		}
	}
}
