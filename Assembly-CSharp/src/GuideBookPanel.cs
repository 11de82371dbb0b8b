/*
 * Builds a tabbed guide-book panel. On Awake it creates one entry from a shared prefab for each
 * qualifying record in three game data tables, places the entries in three grids, and fills two
 * labels with localized text. One private field, targetState, decides which of five tab objects is
 * visible. UpdateState hides every tab, shows the chosen one, re-lays out that tab's grid if it
 * has one and resets its scroll view. Awake, OnEnable and the tab buttons all go through
 * UpdateState, and the close button or escape key hides the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuideBookPanel : UiPanel
{
    public GameObject[] TabObjects;
    public UILabel TitleLabel;
    public UIScrollView FirstTabScroll;
    public UILabel BodyLabel;
    public UIScrollView SecondTabScroll;
    public UIScrollView ThirdTabScroll;
    public UIGrid PrimaryGrid;
    public UIScrollView FourthTabScroll;
    public UIGrid SecondaryGrid;
    public UIScrollView FifthTabScroll;
    public UIGrid TertiaryGrid;
    /// <summary>
    /// Starts on Info, so the first UpdateState shows tab 0. The value lasts across hide and show,
    /// so reopening shows the last tab chosen.
    /// </summary>
    private GuideBookPanel.TabKind targetState = GuideBookPanel.TabKind.Info;
    public override void Awake()
    {
        base.Awake();
        // The one prefab is cloned for all three grids; each clone is set up by ItemEntryView.Init
        // with an entry kind and a data record.
        GameObject _obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/GuideBookPanelItem", false);
        GameObject obj = null;
        foreach (System.Collections.Generic.KeyValuePair<int, ItemData> current in GameDataTables.Instance.ItemsById)
        {
            // Items whose tier maps to category 90 get no entry.
            if (GameDataTables.Instance.GetItemIndexToCategory(current.Value.Tier) == 90)
            {
                continue;
            }
            // An entry is created only when IsDisabled is true; records with false are skipped.
            if (!current.Value.IsDisabled)
            {
                continue;
            }
            obj = GameObject.Instantiate<GameObject>(_obj);
            // Setting transform.parent keeps the world transform and changes the local one, so the
            // next line resets local scale to one.
            obj.transform.parent = this.PrimaryGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<ItemEntryView>().Init(ItemEntryView.EntryKind.Item, current.Value);
        }
        // EntriesById maps each key to a list, and every record in every list is checked with the
        // same IsDisabled test.
        foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ItemData>> current2 in GameDataTables.Instance.EntriesById)
        {
            for (int i = 0; i < current2.Value.Count; i++)
            {
                if (!current2.Value[i].IsDisabled)
                {
                    continue;
                }
                obj = GameObject.Instantiate<GameObject>(_obj);
                obj.transform.parent = this.SecondaryGrid.transform;
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<ItemEntryView>().Init(ItemEntryView.EntryKind.Item, current2.Value[i]);
            }
        }
        foreach (System.Collections.Generic.KeyValuePair<int, CharacterStats> current3 in GameDataTables.Instance.EquipmentById)
        {
            // Records whose Gold is 2 are skipped. The rest are set up with the Skill entry kind
            // rather than Item.
            if (current3.Value.Gold == 2)
            {
                continue;
            }
            obj = GameObject.Instantiate<GameObject>(_obj);
            obj.transform.parent = this.TertiaryGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<ItemEntryView>().Init(ItemEntryView.EntryKind.Skill, current3.Value);
        }
        // Each += appends the next localized string in the order written, so reordering these
        // lines reorders the shown text.
        TitleLabel.text = GameContext.GetLocalizeString("#GUIDEPANEL_INFO_1");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_1_2");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_2");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_2_2");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_5");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_6");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_6_2");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_6_3");
        TitleLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_4");
        BodyLabel.text = GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_2");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_3");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_4");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_5");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_6");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_7");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_8");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_9");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_3_10");
        BodyLabel.text += GameContext.GetLocalizeString("#GUIDEPANEL_INFO_4");
        // Runs here so the grids filled above are laid out right away. OnEnable runs it again
        // after Awake on first activation.
        this.UpdateState();
    }
    private void OnEnable()
    {
        // Restores the saved tab and resets its scroll position each time the panel is shown
        // again.
        this.UpdateState();
    }
    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        this.Hide();
    }
    /// <summary>
    /// The tab is chosen by the clicked object's exact name, using an ordinal CompareTo equal to 0.
    /// A name that matches no case leaves targetState unchanged, but the current tab is still
    /// refreshed.
    /// </summary>
    public void OnClickTab(GameObject go)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (go.name.CompareTo("Info") == 0)
        {
            this.targetState = GuideBookPanel.TabKind.Info;
        }
        else
        {
            if (go.name.CompareTo("Dungeon") == 0)
            {
                this.targetState = GuideBookPanel.TabKind.Dungeon;
            }
            else
            {
                if (go.name.CompareTo("Items") == 0)
                {
                    this.targetState = GuideBookPanel.TabKind.Items;
                }
                else
                {
                    if (go.name.CompareTo("SetItems") == 0)
                    {
                        this.targetState = GuideBookPanel.TabKind.SetItems;
                    }
                    else
                    {
                        if (go.name.CompareTo("Skills") == 0)
                        {
                            this.targetState = GuideBookPanel.TabKind.Skills;
                        }
                    }
                }
            }
        }
        this.UpdateState();
    }
    /// <summary>
    /// Needs at least five TabObjects; each tab uses the array slot at its enum value minus one, so
    /// SetItems (4) uses index 3.
    /// </summary>
    private void UpdateState()
    {
        // All tabs are turned off first, so only one is active even if an earlier call left
        // several on.
        for (int i = 0; i < this.TabObjects.Length; i++)
        {
            this.TabObjects[i].SetActive(false);
        }
        switch (this.targetState)
        {
            case GuideBookPanel.TabKind.Info:
                this.TabObjects[0].SetActive(true);
                this.FirstTabScroll.ResetPosition();
                break;
            case GuideBookPanel.TabKind.Dungeon:
                this.TabObjects[1].SetActive(true);
                this.SecondTabScroll.ResetPosition();
                break;
            case GuideBookPanel.TabKind.Items:
                this.TabObjects[2].SetActive(true);
                // Only the three list tabs have a grid to reposition. Info and Dungeon only reset
                // their scroll views.
                this.PrimaryGrid.Reposition();
                this.ThirdTabScroll.ResetPosition();
                break;
            case GuideBookPanel.TabKind.SetItems:
                this.TabObjects[3].SetActive(true);
                this.SecondaryGrid.Reposition();
                this.FourthTabScroll.ResetPosition();
                break;
            case GuideBookPanel.TabKind.Skills:
                this.TabObjects[4].SetActive(true);
                this.TertiaryGrid.Reposition();
                this.FifthTabScroll.ResetPosition();
                break;
        }
    }
    private void Update()
    {
        // Checked every frame while the panel is active; it closes through the same path as the
        // close button, sound included.
        if (base.IsEscapeTopMenu())
        {
            this.OnClickCloseBtn();
        }
    }
    /// <summary>
    /// Values start at 1, and UpdateState uses value minus one as the TabObjects index.
    /// </summary>
    private enum TabKind
    {
        Info = 1,
        Dungeon = 2,
        Items = 3,
        SetItems = 4,
        Skills = 5
    }
}
