/*
 * Runs a making operation's progress bar and its result display as two coroutines on the panel.
 * AutoMaking sets the Playing state, grows ResultIcon's width from 0 to 560 over 2.3 seconds, then
 * sends a gem or gold request depending on confirmed. CoResult sets the Result state, hides the
 * bar and shows either ResultHint or HintLabel based on isAutoMaking. It then sets the target slot
 * and plays an effect according to makingMode. Both coroutines read and write the shared
 * currentState and finish by calling UpdateState.
 */
using UnityEngine;
using System.Collections;

public partial class MakingPanel : MonoBehaviour
{
    #region private members
    IEnumerator AutoMaking(bool confirmed)
    {
        // The state is set before UpdateState so the refreshed UI reflects Playing.
        currentState = MakingState.Playing;

        // update Beginning UI state
        UpdateState();

        yield return new WaitForEndOfFrame();

        SoundManager.Instance.PlaySND("SkillUpProgress", 0f);
        int progress = 0;
        var startTime = Time.time;
        ResultIcon.gameObject.SetActive(true);

        SoundManager.Instance.PlaySND("Making", 0f);
        // All three loops use the same startTime and the same formula, so the bar grows without a
        // break. The split only replays the "Making" sound at about 1 and 2 seconds. For example,
        // at 1.0 s the width is 560*1/2.3 ≈ 243, and at 2.0 s it is ≈ 486.
        while (Time.time - startTime < 1.0f) {
            progress = (int)(560.0f * (Time.time - startTime) / 2.3f);
            ResultIcon.width = progress;
            yield return new WaitForEndOfFrame();
        }

        SoundManager.Instance.PlaySND("Making", 0f);
        while (Time.time - startTime < 2.0f) {
            progress = (int)(560.0f * (Time.time - startTime) / 2.3f);
            ResultIcon.width = progress;
            yield return new WaitForEndOfFrame();
        }

        SoundManager.Instance.PlaySND("Making", 0f);
        while (Time.time - startTime < 2.3f) {
            progress = (int)(560.0f * (Time.time - startTime) / 2.3f);
            ResultIcon.width = progress;
            yield return new WaitForEndOfFrame();
        }

        // The last loop stops once elapsed time reaches 2.3 s, so the last width it set can fall
        // short of 560 (at 2.29 s it is ≈ 557). This line snaps the bar to full.
        ResultIcon.width = 560;
        yield return new WaitForEndOfFrame();

        // confirmed chooses the gem request over the gold request.
        if (confirmed == true)
            RequestGem();
        else
            RequestGold();
    }

    IEnumerator CoResult()
    {
        currentState = MakingState.Result;

        yield return new WaitForEndOfFrame();

        ResultIcon.gameObject.SetActive(false);
        // isAutoMaking chooses between the ResultHint tween and the error sound with HintLabel.
        if (isAutoMaking) {
            ResultHint.gameObject.SetActive(true);
            HintLabel.gameObject.SetActive(false);
            UITweener hintTweener = ResultHint.GetComponent<UITweener>();
            // The tween is reset before it is enabled, so it replays from its start on every
            // result.
            hintTweener.ResetToBeginning();
            hintTweener.enabled = true;
        } else {
            SoundManager.Instance.PlaySND("Error", 0f);
            ResultHint.gameObject.SetActive(false);
            HintLabel.gameObject.SetActive(true);
            UITweener labelTweener = HintLabel.GetComponent<UITweener>();
            labelTweener.ResetToBeginning();
            labelTweener.enabled = true;
        }

        yield return new WaitForEndOfFrame();

        if (makingMode == global::ActionLabel.ActionMode.MAT_SHARD) {
            PlayEffect(true);
            SetTargetSlot(resultItem);
            // MAT_SHARD also re-sorts the inventory and fires EVENT_UpdateInventory.
            ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 0);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        } else if (makingMode == global::ActionLabel.ActionMode.MAT_SACRIFICESTONE) {
            // MAT_SACRIFICESTONE plays the effect without changing the target slot.
            PlayEffect(true);
        } else if (makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL || makingMode == global::ActionLabel.ActionMode.FUNC_SETITEMATTR) {
            SetTargetSlot(resultItem);
            PlayEffect(true);
        } else if (makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT) {
            SetTargetSlot(resultItem);
            PlayEffect(true);
        } else if (makingMode == global::ActionLabel.ActionMode.EventSkull) {
            // EventSkull is the one mode that checks isAutoMaking again to choose between the
            // success and failure presentations.
            if (isAutoMaking) {
                SetTargetSlot(resultItem);
                PlayEffect(true);
            } else {
                // A failed EventSkull clears the target slot instead of showing the result item.
                SetTargetSlot(null);
                PlayFailureEffect(true);
            }
        } else if (makingMode == global::ActionLabel.ActionMode.EventCostume || makingMode == global::ActionLabel.ActionMode.EventSet) {
            SetTargetSlot(resultItem);
            PlayEffect(true);
        } else if (makingMode == global::ActionLabel.ActionMode.FUNC_SPECIALWEAPON
            || makingMode == global::ActionLabel.ActionMode.EventSpecialNumber
            || makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT2
            || makingMode == global::ActionLabel.ActionMode.FUNC_EVENTHALLOWEENCOSTUME
            || makingMode == global::ActionLabel.ActionMode.MAT_MAGICDEFENCE
            || makingMode == global::ActionLabel.ActionMode.MAT_PHYSICALDEFENCE
            || makingMode == global::ActionLabel.ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE
            || makingMode == global::ActionLabel.ActionMode.MAT_MAGICDAMAGE) {
            SetTargetSlot(resultItem);
            PlayEffect(true);
        } else if (makingMode == global::ActionLabel.ActionMode.MAT_PHYSICALDAMAGE
            || makingMode == global::ActionLabel.ActionMode.FUNC_GEMPARTS
            || makingMode == global::ActionLabel.ActionMode.FUNC_QUIVER) {
            SetTargetSlot(resultItem);
            PlayEffect(true);
        }

        // Modes not listed here make no change to the slot or effect, but the UI is still
        // refreshed for the Result state.
        UpdateState();
    }
    #endregion
}
