/*
 * Animates the outcome of an attribute change on the selected item. It hides the panel's controls,
 * then polls each frame until IsBusy becomes true. For every label with a positive tier, it cycles
 * filler text over a few fixed-update steps before settling on the final attribute text and
 * colour. Held slots run 3 steps showing their own attribute, while other slots run 7 steps
 * showing random rolls from the item category's attribute list. Afterwards, highlight tweens
 * restart, any max or target result fires a notice and releases the sacrifice item, the state
 * returns to Idle, buttons refresh and IsBusy is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class AttrChangePanel : MonoBehaviour
{
    IEnumerator CoDisplayAfterAttr()
    {
        // Applying is the default outcome, and label results may replace it with Locked or
        // Predicted.
        CurrentState = PanelState.Applying;
        NoAttrRoot.gameObject.SetActive(false);
        ActionRoot.gameObject.SetActive(false);
        ApplyRoot.gameObject.SetActive(false);
        BusyPanel.gameObject.SetActive(false);
        GoldPanel.gameObject.SetActive(false);

        for (int i = 0; i < HoldSlots.Length; i++)
        {
            HoldSlots[i].holdBtn.SetActive(false);
        }

        // IsBusy brackets the whole animation, since it is set elsewhere before this loop exits
        // and cleared here at the end.
        while (IsBusy == false)
        {
            yield return new WaitForEndOfFrame();
        }

        int cycleIndex = 0;
        int stepsLeft = 0;
        int cycleIndex2 = 0;
        float rangeMin = 0f;
        float rangeMax = 0f;
        float rolledValue = 0f;
        ItemModifier currentAttr = null;
        List<ItemModifier> attrList = null;
        // If the category has no entry, attrList stays null and non-held labels fall back to
        // cycling names by index.
        GameDataTables.Instance.AttrInfosById.TryGetValue(SelectedItem.GetCategory(), out attrList);

        for (int i = 0; i < AttrChangeLabels.Length; i++)
        {
            // Null or tier-zero entries blank their label and never touch CurrentState.
            if (AttrChangeEntries[i] == null || AttrChangeEntries[i].Tier <= 0)
            {
                AttrChangeLabels[i].text = string.Empty;
                continue;
            }

            // 레이블 연출을 위한 설정
            if (HoldSlots[i].bHold == true)
            {
                stepsLeft = 3;
            }
            else
            {
                stepsLeft = 7;
            }
            // The tween and colour are reset so highlights from a previous run do not show during
            // the cycling.
            AttrChangeLabels[i].GetComponent<TweenScale>().enabled = false;
            AttrChangeLabels[i].color = Color.white;

            // 효과 연출(딜레이)
            while (stepsLeft > 0)
            {
                if (HoldSlots[i].bHold == true)
                {
                    AttrChangeLabels[i].text = GameDataTables.Instance.GetAttrName(AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount) + string.Format("        {0}", GameDataTables.Instance.GetAttrValueString(AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount));
                }
                else if (attrList != null)
                {
                    // cycleIndex2 is never reset between labels, so each label continues where the
                    // previous one stopped, and the modulo keeps it inside the list.
                    currentAttr = attrList[cycleIndex2 % attrList.Count];
                    GameDataTables.Instance.GetBaseAttrMinAndMax(currentAttr, ref rangeMin, ref rangeMax);
                    rolledValue = UnityEngine.Random.Range(rangeMin, rangeMax);

                    AttrChangeLabels[i].text = GameDataTables.Instance.GetAttrName(currentAttr.Kind, rolledValue) + string.Format("        {0}", GameDataTables.Instance.GetAttrValueString(currentAttr.Kind, rolledValue));
                }
                else
                {
                    // Shows tier cycleIndex + 1 with value 0, so the names walk upward one tier
                    // per step.
                    AttrChangeLabels[i].text = GameDataTables.Instance.GetAttrName(cycleIndex + 1, 0f);
                }

                yield return new WaitForFixedUpdate();

                // At a time scale of 2 or more, each step waits one extra fixed update.
                if (2f <= Time.timeScale)
                {
                    yield return new WaitForFixedUpdate();
                }

                cycleIndex++;
                stepsLeft--;
                cycleIndex2++;
                // When cycleIndex reaches 235, 235 + 1 = 236 triggers the reset, so the fallback
                // shows tiers 1 through 235.
                if (236 <= cycleIndex + 1)
                {
                    cycleIndex = 0;
                }
            }

            if (HoldSlots[i].bHold == true)
            {
                AttrChangeLabels[i].color = Color.gray;
            }
            else
            {
                AttrChangeLabels[i].color = Color.white;
                // Only non-held labels are tested for a maximum value, and only with
                // IsAltCostEnabled does a maximum switch the state to Locked.
                if (GameDataTables.Instance.GetMaxAttr(SelectedItem.Info, AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount) == true)
                {
                    AttrChangeLabels[i].color = Color.yellow;
                    AttrChangeLabels[i].GetComponent<TweenScale>().enabled = true;
                    if (IsAltCostEnabled)
                    {
                        CurrentState = PanelState.Locked;
                    }
                }
                else
                {
                    AttrChangeLabels[i].color = Color.green;
                    AttrChangeLabels[i].alpha = 1.0f;
                }
            }

            // Checked after the max test, so a targeted attribute shows Predicted. Later
            // labels overwrite CurrentState, so the last label that reached max or target decides
            // the notice.
            if (HoldSlots[i].bHold == false && IsTargetAttr(AttrChangeEntries[i].Tier))
            {
                CurrentState = PanelState.Predicted;
                AttrChangeLabels[i].GetComponent<TweenScale>().enabled = true;
                AttrChangeLabels[i].text = "▶▶  " + GameDataTables.Instance.GetAttrName(AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount) + string.Format("        {0}", GameDataTables.Instance.GetAttrValueString(AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount));
            }
            else
            {
                AttrChangeLabels[i].text = GameDataTables.Instance.GetAttrName(AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount) + string.Format("        {0}", GameDataTables.Instance.GetAttrValueString(AttrChangeEntries[i].Tier, AttrChangeEntries[i].Amount));
            }
        }

        for (int i = 0; i < AttrChangeLabels.Length; i++)
        {
            // Enabled tweens are restarted only after every label is final, so all highlighted
            // labels begin their scale animation from the start.
            if (AttrChangeLabels[i] != null && AttrChangeLabels[i].GetComponent<TweenScale>().enabled == true)
            {
                AttrChangeLabels[i].GetComponent<TweenScale>().ResetToBeginning();
            }
        }

        if (CurrentState == PanelState.Locked)
        {
            // Locked and Predicted share the same clean-up: show a notice, unmark and drop the
            // sacrifice item, notify with PendingItem, refresh state, then return to Idle.
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterInfoMsgByKey", "#GUIDE_CHANGEATTR_MAXMSG");
            if (SacrificeItem != null)
            {
                SacrificeItem.IsMarked = false;
                SacrificeItem = null;

                EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateItemCheck", PendingItem);
                UpdateState();
            }
            CurrentState = PanelState.Idle;
        }
        else if (CurrentState == PanelState.Predicted)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterInfoMsgByKey", "#GUIDE_CHANGEATTR_TARGETMSG");
            if (SacrificeItem != null)
            {
                SacrificeItem.IsMarked = false;
                SacrificeItem = null;

                EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateItemCheck", PendingItem);
                UpdateState();
            }
            CurrentState = PanelState.Idle;
        }
        else if (CurrentState == PanelState.Applying)
        {
            // No label reached max or target, so the panel simply returns to Idle.
            CurrentState = PanelState.Idle;
        }

        UpdateBtn();

        // Cleared last, after the buttons are refreshed.
        IsBusy = false;
    }
}
