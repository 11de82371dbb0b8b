/*
 * Shows a two-entry reward panel. OnParam fills the title, a message chosen by Kind and two
 * ShopPurchasePanel entries from one RewardEventArgs. The panel closes from the close button, or
 * when a clicked entry reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardPanel : UiPanel
{
    /// <summary>
    /// Holds the data for both entries. Id, Code and Rarity are shared, and the other fields go to
    /// either the first or the second entry.
    /// </summary>
    public class RewardEventArgs
    {
        public string Caption = string.Empty;

        public string Id = string.Empty;

        public string Subtitle = string.Empty;

        public int Kind;

        public int Cost;

        public string Code = string.Empty;

        public string Title = string.Empty;

        public ItemSlot.SlotKind Rarity = ItemSlot.SlotKind.Chest_Default;

        public int Amount;

        public int Bonus;

        public ChestPanel.OpenMode Slot = ChestPanel.OpenMode.None;

        public ChestPanel.OpenMode SecondarySlot = ChestPanel.OpenMode.None;
    }

    public UILabel TitleLabel;

    public ShopPurchasePanel[] ItemSlots;

    public UILabel MessageLabel;

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        Hide();
    }

    /// <summary>
    /// Hides only when the entry's OnClickBtn returns true, so a false result leaves the panel
    /// open.
    /// </summary>
    public void OnClickCostBtn(ShopPurchasePanel button)
    {
        if (button.OnClickBtn())
        {
            Hide();
        }
    }

    public override void OnParam(object param, object param2, object param3)
    {
        // The explicit cast throws if param is another type, while null passes through and leaves
        // the panel unchanged.
        RewardEventArgs paramData = (RewardEventArgs)param;
        if (paramData != null)
        {
            TitleLabel.text = paramData.Caption;
            // Kind 0 picks the gold description, and any other value picks the general one.
            if (paramData.Kind == 0)
            {
                MessageLabel.text = GameContext.GetLocalizeString("#PICKMSGPANEL_GOLD_DESC");
            }
            else
            {
                MessageLabel.text = GameContext.GetLocalizeString("#PICKMSGPANEL_DESC");
            }
            // ItemSlots must hold at least two elements.
            ItemSlots[0].Init(paramData.Id, paramData.Code, paramData.Title, paramData.Kind, paramData.Amount, paramData.Rarity, paramData.Slot);
            ItemSlots[1].Init(paramData.Id, paramData.Code, paramData.Subtitle, paramData.Cost, paramData.Bonus, paramData.Rarity, paramData.SecondarySlot);
        }
    }
}
