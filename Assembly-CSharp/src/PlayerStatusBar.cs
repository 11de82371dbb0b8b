/*
 * Shows a floating label that tracks a target object, either as an HP bar or as a level-and-name
 * tag with the bar hidden. Both setup methods point the required TargetLabelFollower at the
 * target, use the name label as its off-screen indicator, give both bar images one size, then
 * refresh the fill. The fill comes from cached current and maximum HP, which UpdateHP replaces
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TargetLabelFollower))]
public class PlayerStatusBar : TagPrefabDestroyer
{
	public GameObject RootPanel;
	public Text NameLabel;
	public Image ProgressFill;
	public Image ProgressBackground;

	private float mCurHP;
	private float mMaxHP;
	private TargetLabelFollower mWatcher;

	public void SetName(string name, int level)
    {
        // The level goes on the first line and the name on the second; level 5 gives "Lv.5" above
        // the name.
        NameLabel.text = "Lv." + level + "\n" + name;
        
        // The text color is looked up by level in the shared data tables.
        NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
	}
	//-----------------------------------------------------------------------------
	public void Set(GameObject obj, float max, Vector2 size)
	{
		mWatcher = GetComponent<TargetLabelFollower> ();
		mWatcher.TargetObject = obj;
		mWatcher.OffscreenIndicator = NameLabel.gameObject;
		mWatcher.HeightOffset = 0.0f;
		
		RootPanel.SetActive (false);
		NameLabel.text = string.Empty;
		
		// The bar starts full, because current equals max and the fill is 1.
		mCurHP = max;
		mMaxHP = max;

		ProgressFill.gameObject.SetActive(true);
		ProgressBackground.gameObject.SetActive(true);

		ProgressFill.rectTransform.sizeDelta = size;
		ProgressBackground.rectTransform.sizeDelta = size;

		UpdateState();
	}
	
	public void SetName(GameObject obj, string strPlayerName, int lv, Vector2 size)
	{
		mWatcher = GetComponent<TargetLabelFollower> ();
		mWatcher.TargetObject = obj;
		mWatcher.OffscreenIndicator = NameLabel.gameObject;
		mWatcher.HeightOffset = 0;
		
		RootPanel.SetActive (true);
		NameLabel.text = "Lv." + lv + "\n" + strPlayerName;
        
		NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(lv);
		
		mCurHP = 0;
		mMaxHP = 0;
		
		ProgressFill.gameObject.SetActive(false);
		ProgressBackground.gameObject.SetActive(false);
		
		ProgressFill.rectTransform.sizeDelta = size;
		ProgressBackground.rectTransform.sizeDelta = size;
		
		UpdateState();
	}

	public void UpdateHP(float value, float max)
	{
		mCurHP = value; 
		mMaxHP = max;

		UpdateState();
	}

	private void UpdateState()
	{
        if (null != ProgressFill)
        {
            // The fill is current over max, so 30 of 120 gives 0.25.
            ProgressFill.fillAmount = mCurHP / mMaxHP;
        }
	}
}
