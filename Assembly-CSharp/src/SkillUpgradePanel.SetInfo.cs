/*
 * Fills a skill upgrade panel from a skill item and handles its close button. Enabling the panel
 * subscribes to the upgrade-result event and hides the detail and chest views; SetInfo copies
 * display data and up to four amounts, then resets state; closing clears sacrifice items and fires
 * a close notification.
 */
using UnityEngine;

public partial class SkillUpgradePanel : MonoBehaviour
{
    #region Setting

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // While Locked, the click sound still plays but the panel stays open.
        if (Locked) return;
        ItemInventory.Instance.ResetSacrificeItem();
        gameObject.SetActive(false);
        EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCloseSkillUpPanel");
    }

    #endregion

    #region EventHandling

    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_UpgradeSkillResult", new ValueCallback<object>(OnUpgradeSkillResult));
        DetailButtonA.gameObject.SetActive(false);
        DetailButtonB.gameObject.SetActive(false);
        ChestPanel.SetActive(false);
        ChestClosePanel.SetActive(false);
    }

    #endregion

    #region Misc.

    public void SetInfo(ItemInventory.SkillItem skillInfo)
    {
        currentSkill = skillInfo;
        SkillIcon.SpriteName = skillInfo.DisplayName;
        SkillIcon.IconColor = skillInfo.GetIconColor();
        NameLabel.Text = skillInfo.GetDisplayName();
        PartsLabel.Text = skillInfo.GetPartsName();
        FirstAmount = skillInfo.Data.FirstAmount;
        SecondAmount = skillInfo.Data.SecondAmount;
        // Third and fourth amounts start at zero, so a skill that skips the table lookup keeps
        // only the two amounts from its data.
        ThirdAmount = 0f;
        FourthAmount = 0f;
        // Only "staminabomb" skips the lookup; every other skill passes all four amounts to
        // GetSkillParam by reference.
        if (currentSkill.Data.SkillName.CompareTo("staminabomb") != 0)
        {
            GameDataTables.Instance.GetSkillParam(currentSkill.Data.SkillType, ref FirstAmount, ref SecondAmount, ref ThirdAmount, ref FourthAmount);
        }
        ResetState();
    }

    #endregion
}
