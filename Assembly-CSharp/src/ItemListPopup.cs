/*
 * Fills a grid with one language button per entry in GameInfo.Languages when the popup wakes, and
 * hides the popup with a click sound on Escape or the close button.
 */
using UnityEngine;

public class ItemListPopup : UiPanel
{
    public UIGrid ItemGrid;

    void Update()
    {
        if (IsEscape())
        {
            OnClickCloseBtn();
        }
    }

    public override void Awake()
    {
        base.Awake();
        GameObject a = ResourceLoader.Instance.Load<GameObject>("Prefabs/LanguagePanelItem", true);
        GameObject b = null;

        for (int c = 0; c < GameInfo.Languages.Length; c++)
        {
            b = Instantiate(a) as GameObject;
            b.transform.parent = ItemGrid.transform;
            b.transform.localScale = Vector3.one;
            b.GetComponent<LanguageButton>().Init(GameInfo.Languages[c]);
        }

        // Runs once, after every button is parented, so the grid arranges all of them together.
        ItemGrid.Reposition();
    }

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        this.Hide();
    }
}
