public partial class ItemMakerPanel : UiPanel
{
    private sealed partial class ProgressRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
    {
        /// <summary>
        /// Dispose ends the routine. With state at -1 any later MoveNext hits the default case and
        /// returns false, and the disposed flag stops a step that is already running from setting a
        /// next state.
        /// </summary>
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            disposed = true;
            state = -1;
        }
        public bool MoveNext()
        {
            // The state is read and reset to -1 before any work, so a step that throws or finishes
            // without choosing a next state leaves the routine ended.
            int step = state;
            state = -1;
            switch (step)
            {
                // The first step puts the panel into Playing, relabels and recolors the action
                // button, refreshes state, closes the item detail and plays the progress sound,
                // then yields one end-of-frame wait.
                case 0:
                    owner.panelState = PanelState.Playing;
                    owner.ActionButton.text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_PLAYING");
                    owner.ActionButton.color = UnityEngine.Color.white;
                    owner.UpdateState();
                    owner.CloseItemDetail();
                    owner.SetDontTouchObj(false);
                    SoundManager.Instance.PlaySND("SkillUpProgress", 0f);
                    current = new UnityEngine.WaitForEndOfFrame();
                    if (!disposed)
                    {
                        state = 1;
                    }
                    return true;
                // The second step starts the chest, icon and button tweens and records the start
                // time. It then falls through to the shared timing check instead of yielding, so
                // the first fill value is set in this same frame.
                case 1:
                    owner.PlayChest();
                    owner.gemIcon.ResetToBeginning();
                    owner.gemIcon.PlayForward();
                    // The three branches play the same tweens. Revive and Alchemy need the badge to
                    // be active, but Quenching always plays them.
                    if (owner.craftMode == CraftMode.Revive && owner.BonusBadge.activeSelf)
                    {
                        owner.sideMenuRoot.ResetToBeginning();
                        owner.sideMenuRoot.PlayForward();
                        owner.herbIcon.ResetToBeginning();
                        owner.herbIcon.PlayForward();
                        owner.shardRoot.ResetToBeginning();
                        owner.shardRoot.PlayForward();
                    }
                    else
                    {
                        if (owner.craftMode == CraftMode.Alchemy && owner.BonusBadge.activeSelf)
                        {
                            owner.sideMenuRoot.ResetToBeginning();
                            owner.sideMenuRoot.PlayForward();
                            owner.herbIcon.ResetToBeginning();
                            owner.herbIcon.PlayForward();
                            owner.shardRoot.ResetToBeginning();
                            owner.shardRoot.PlayForward();
                        }
                        else
                        {
                            if (owner.craftMode == CraftMode.Quenching)
                            {
                                owner.sideMenuRoot.ResetToBeginning();
                                owner.sideMenuRoot.PlayForward();
                                owner.herbIcon.ResetToBeginning();
                                owner.herbIcon.PlayForward();
                                owner.shardRoot.ResetToBeginning();
                                owner.shardRoot.PlayForward();
                            }
                        }
                    }
                    owner.ActionButton.GetComponent<TweenScale>().ResetToBeginning();
                    owner.ActionButton.GetComponent<TweenScale>().PlayForward();
                    frame = 0;
                    startTime = UnityEngine.Time.time;
                    break;
                // Later steps skip all setup and only rerun the timing check below.
                case 2:
                    break;
                default:
                    return false;
            }
            // While less than holdDelay seconds have passed, the check box value grows linearly
            // from 0 toward 560 and the routine yields again in state 2.
            if (UnityEngine.Time.time - startTime < owner.holdDelay)
            {
                // Example: with holdDelay 2 and 0.5 s elapsed, this gives 560 * 0.5 / 2 = 140. The
                // cast truncates toward zero.
                frame = (int)(560f * (UnityEngine.Time.time - startTime) / owner.holdDelay);
                owner.RightCheckBox.value = frame;
                current = new UnityEngine.WaitForEndOfFrame();
                if (!disposed)
                {
                    state = 2;
                }
                return true;
            }
            // Once the delay has elapsed the value is pinned to exactly 560, because the last
            // in-loop frame can fall short of it.
            owner.RightCheckBox.value = 560;
            // pendingCallback runs once, after the fill completes, and only if it has been set.
            if (owner.pendingCallback != null)
            {
                owner.pendingCallback();
            }
            state = -1;
            return false;
        }
        /// <summary>
        /// Both Current getters return the last yielded object, which is an end-of-frame wait in
        /// every step of this routine.
        /// </summary>
        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return current;
            }
        }
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            // Restarting is not supported, so replaying needs a new routine instance.
            throw new System.NotSupportedException();
        }
        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return current;
            }
        }
    }
    private sealed partial class CoConfirmRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
    {
        /// <summary>
        /// panel is used in the second step without a null check, so it must be set before that
        /// step runs. state defaults to 0, which selects the first step.
        /// </summary>
        internal ItemMakerPanel panel;
        internal object current;
        internal bool disposed;
        internal int state;
        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return current;
            }
        }
        /// <summary>
        /// This routine has two steps. The first plays the making sound and waits one end of frame,
        /// and the second reveals the result.
        /// </summary>
        public bool MoveNext()
        {
            int step = state;
            state = -1;
            switch (step)
            {
                case 0:
                    SoundManager.Instance.PlaySND("Making", 0f);
                    current = new UnityEngine.WaitForEndOfFrame();
                    if (!disposed)
                    {
                        state = 1;
                    }
                    return true;
                // This step makes the gem and herb icons fully opaque, replays the shard tween,
                // stops the button's scale tween and opens the chest. It then switches the panel
                // to Result and relabels the button before PostUpdateState.
                case 1:
                    panel.gemIcon.GetComponent<UISprite>().alpha = 1f;
                    panel.herbIcon.GetComponent<UISprite>().alpha = 1f;
                    panel.shardIcon.ResetToBeginning();
                    panel.shardIcon.PlayForward();
                    panel.ActionButton.GetComponent<TweenScale>().enabled = false;
                    panel.OpenChest();
                    panel.panelState = PanelState.Result;
                    panel.ActionButton.text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_NOTHING");
                    panel.PostUpdateState();
                    state = -1;
                    break;
            }
            // Every path except the first step's yield reaches here, so MoveNext reports
            // completion after the result step or when the state is -1 or unknown.
            return false;
        }
        [System.Diagnostics.DebuggerHiddenAttribute]
        public CoConfirmRoutine()
        {
        }
    }
}
