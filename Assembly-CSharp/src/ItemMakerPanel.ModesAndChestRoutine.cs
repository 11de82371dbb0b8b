/*
 * Runs the failure step of the item maker panel as a hand-written coroutine. CoFailure returns a
 * CoChestRoutine bound to the panel, and each MoveNext call advances its State counter. The first
 * step plays the error sound and waits one end of frame. The second step switches the icons,
 * chest, button and panel state to their failed look.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class ItemMakerPanel : UiPanel
{
    private enum CraftMode
    {
        Revive,
        Alchemy,
        Quenching,
        Touch
    }

    private enum PanelState
    {
        Idle,
        Selected,
        Playing,
        Chest,
        Result,
        Failed
    }

    // Started by name after a failed craft; shows the failure text.
    private IEnumerator CoFailure()
    {
        // Owner must be set before the first MoveNext, because step 1 reads every panel field
        // through it.
        CoChestRoutine routine = new CoChestRoutine();
        routine.Owner = this;
        return routine;
    }

    private sealed partial class CoChestRoutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        public bool MoveNext()
        {
            // Casting to uint makes the finished state -1 match no case, so later calls return
            // false.
            uint num = (uint)this.State;
            this.State = -1;
            switch (num) {
            case 0u:
                SoundManager.Instance.PlaySND("Error", 0f);
                this.CurrentValue = new WaitForEndOfFrame();
                // When SkipRequested is set, State stays -1, so the next call ends the routine
                // without applying the failure display.
                if (!this.SkipRequested) {
                    this.State = 1;
                }
                return true;
            case 1u:
                this.Owner.gemIcon.GetComponent<UISprite>().alpha = 1f;
                this.Owner.herbIcon.GetComponent<UISprite>().alpha = 1f;
                this.Owner.shardIcon.ResetToBeginning();
                this.Owner.shardIcon.PlayForward();
                this.Owner.ActionButton.GetComponent<TweenScale>().enabled = false;
                this.Owner.StopChest();
                this.Owner.panelState = PanelState.Failed;
                this.Owner.ExtraPanelA.SetActive(true);
                this.Owner.ActionButton.text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_FAILURE");
                this.Owner.ActionButton.color = Color.red;
                // Runs after panelState becomes Failed, so any refresh sees the failed state.
                this.Owner.PostUpdateState();
                this.State = -1;
                break;
            }
            return false;
        }

        object IEnumerator.Current {
            [DebuggerHidden]
            get {
                return this.CurrentValue;
            }
        }
    }
}
