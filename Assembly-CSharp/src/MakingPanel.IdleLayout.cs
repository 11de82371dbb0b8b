/*
 * Puts the making panel into its idle layout. It stops the success and failure effects, returns
 * the title to its static localized text, and hides the result, content and action roots. It then
 * shows the controls for the current makingMode. For modes with a fixed price it stores that price
 * in costInfo and shows it with group separators. Material and item modes call
 * UpdateSelectedMaterial, UpdateStateMakingCnt or UpdateSelectedItem after everything has been
 * hidden. A mode that matches no branch leaves all these roots hidden and costInfo unchanged.
 */
using UnityEngine;

public partial class MakingPanel : MonoBehaviour
{
    private void OnNone()
    {
        PlayEffect(false);
        PlayFailureEffect(false);
        EffectRoot.SetActive(false);

        // Disabling the tween stops any running title animation, and alpha is set back to 1 in
        // case a result state faded it. The UILocalize key is reset along with the text, so the
        // title goes back to LocalizeKey.
        titleLabel.GetComponent<TweenScale>().enabled = false;
        titleLabel.alpha = 1f;
        titleLabel.GetComponent<UILocalize>().key = LocalizeKey;
        titleLabel.Text = GameContext.GetLocalizeString(LocalizeKey);

        // Everything is hidden first and each branch below turns on only what its mode needs, so
        // nothing from the previous mode's layout remains visible.
        ResultIcon.gameObject.SetActive(false);
        ResultHint.gameObject.SetActive(false);
        HintLabel.gameObject.SetActive(false);

        ContentRoot.SetActive(false);
        ConfirmObject.SetActive(false);
        AutoMakingObject.SetActive(false);
        MaterialRoot.SetActive(false);
        ItemRoot.SetActive(false);

        if (makingMode == global::ActionLabel.ActionMode.MAT_SACRIFICESTONE)
        {
            ConfirmObject.SetActive(true);
            // The price grows with the sacrifice count. For example, if GetSacrificeCnt returns 3,
            // costInfo becomes 300000 and the label shows "300,000" under a comma group separator.
            costInfo.Value = GetSacrificeCnt() * 100000;
            CostLabel.Text = costInfo.Value.ToString("#,0");
        }
        else if (makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT)
        {
            ConfirmObject.SetActive(true);
            DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTBELT_DESC");
            costInfo.Value = 1000;
            CostLabel.Text = costInfo.Value.ToString("#,0");
        }
        else if (makingMode == global::ActionLabel.ActionMode.EventSkull)
        {
            ConfirmObject.SetActive(true);
            AutoMakingObject.SetActive(true);
            _UpdateStateEventSkullLbl();
        }
        else if (makingMode == global::ActionLabel.ActionMode.EventCostume)
        {
            ConfirmObject.SetActive(true);
            // The label shows the player's event ticket count next to a cost of 1 ticket.
            CountLabel.Text = GameContext.Options.EventTicketCount.ToString("#,0");
            costInfo.Value = 1;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTCOSTUME_DESC");
        }
        else if (makingMode == global::ActionLabel.ActionMode.EventSet)
        {
            ConfirmObject.SetActive(true);
            costInfo.Value = 200;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            // The default description is written only when no material is selected. Otherwise
            // DescriptionLabel keeps the text it already had.
            if (SelectedMaterialId == 0)
            {
                DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSET_DESC");
            }
        }
        else if (makingMode == global::ActionLabel.ActionMode.FUNC_SPECIALWEAPON)
        {
            ConfirmObject.SetActive(true);
            costInfo.Value = 10;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            if (SelectedMaterialId == 0)
            {
                DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPON_10018_DESC");
            }
        }
        else if (makingMode == global::ActionLabel.ActionMode.EventSpecialNumber)
        {
            ConfirmObject.SetActive(true);
            // A cost of 0 still goes through the same format and shows "0".
            costInfo.Value = 0;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSPECIALNUMBER_DESC");
        }
        else if (makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT2)
        {
            ConfirmObject.SetActive(true);
            costInfo.Value = 7;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            // Only this mode and the Halloween costume mode make the description object active
            // here. The other branches change only its text.
            DescriptionLabel.gameObject.SetActive(true);
            DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTHALLOWEENBELT_DESC");
        }
        else if (makingMode == global::ActionLabel.ActionMode.FUNC_EVENTHALLOWEENCOSTUME)
        {
            ConfirmObject.SetActive(true);
            costInfo.Value = 1000;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            DescriptionLabel.gameObject.SetActive(true);
            DescriptionLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTHALLOWEENCOSTUME_DESC");
        }
        else if (makingMode == global::ActionLabel.ActionMode.MAT_MAGICDEFENCE || makingMode == global::ActionLabel.ActionMode.MAT_PHYSICALDEFENCE)
        {
            MaterialRoot.SetActive(true);
            // ExtraSlotRoot, IdleObjectB and the C/D buttons are only switched on in this method
            // and never hidden at its start. A later call for another mode leaves them as they
            // were.
            ExtraSlotRoot.SetActive(true);
            IdleObjectB.SetActive(true);
            ConfirmObject.SetActive(true);
            // The selected material is refreshed before the making count, so the count is computed
            // with the current selection.
            UpdateSelectedMaterial();
            UpdateStateMakingCnt();
        }
        else if (makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL || makingMode == global::ActionLabel.ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE)
        {
            ConfirmObject.SetActive(true);
            UpdateStateMakingCnt();
        }
        else if (makingMode == global::ActionLabel.ActionMode.MAT_MAGICDAMAGE || makingMode == global::ActionLabel.ActionMode.MAT_PHYSICALDAMAGE
            || makingMode == global::ActionLabel.ActionMode.MAT_SPEED)
        {
            ConfirmObject.SetActive(true);
            ButtonC.SetActive(true);
            ButtonD.SetActive(true);
            UpdateStateMakingCnt();
        }
        else if (makingMode == global::ActionLabel.ActionMode.FUNC_GEMPARTS || makingMode == global::ActionLabel.ActionMode.FUNC_QUIVER
            || makingMode == global::ActionLabel.ActionMode.FUNC_BELT || makingMode == global::ActionLabel.ActionMode.FUNC_PENDANT
            || makingMode == global::ActionLabel.ActionMode.FUNC_MANTLE || makingMode == global::ActionLabel.ActionMode.FUNC_RING
            || makingMode == global::ActionLabel.ActionMode.FUNC_AMULET || makingMode == global::ActionLabel.ActionMode.FUNC_PSYCHOEGG)
        {
            // Item modes write their price of 100 to AmountLabel instead of CostLabel. Their
            // layout comes from ItemRoot and UpdateSelectedItem(true), not from ConfirmObject.
            costInfo.Value = 100;
            AmountLabel.Text = costInfo.Value.ToString("#,0");
            AutoMakingObject.SetActive(true);
            ItemRoot.SetActive(true);
            UpdateSelectedItem(true);
        }
        else if (makingMode == global::ActionLabel.ActionMode.TestHealBelt || makingMode == global::ActionLabel.ActionMode.TestWeapon
            || makingMode == global::ActionLabel.ActionMode.TestHealBelt2)
        {
            // All three test modes share a fixed cost of 1000, shown as "1,000".
            costInfo.Value = 1000;
            CostLabel.Text = costInfo.Value.ToString("#,0");
            ConfirmObject.SetActive(true);
        }
        else if (makingMode == global::ActionLabel.ActionMode.TestCostume)
        {
            ConfirmObject.SetActive(true);
            // This matches the EventCostume branch except that DescriptionLabel is not set.
            CountLabel.Text = GameContext.Options.EventTicketCount.ToString("#,0");
            costInfo.Value = 1;
            CostLabel.Text = costInfo.Value.ToString("#,0");
        }
    }
}
