/*
 * Holds three coroutine enumerators nested in ItemMakerPanel that advance through numbered states,
 * resuming from a stored state value on each MoveNext. LockRoutine plays the "SkillUp" sound and
 * yields one WaitForEndOfFrame. On the next step it switches the owner panel to its Result state,
 * shows the icons and chest, and writes a green success text with attribute lines onto the action
 * button before calling PostUpdateState. Each Dispose shown sets a flag and a state of -1, and
 * each Reset throws NotSupportedException.
 */
using UnityEngine;

public partial class ItemMakerPanel : UiPanel
{
  private sealed partial class CoConfirmRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
  {
    [System.Diagnostics.DebuggerHiddenAttribute]
    object System.Collections.IEnumerator.Current
    {
        [System.Diagnostics.DebuggerHiddenAttribute]
        get
        {
            return this.current;
        }
    }
    [System.Diagnostics.DebuggerHiddenAttribute]
    public void Dispose()
    {
        this.disposed = true;
        this.state = -1;
    }
    [System.Diagnostics.DebuggerHiddenAttribute]
    public void Reset()
    {
      // Rewinding is not supported, so running the sequence again needs a fresh enumerator.
      throw new System.NotSupportedException();
    }
  }
  
  private sealed class LockRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
  {
    /// <summary>
    /// Must be assigned before the first MoveNext, since the second step reads and changes many of
    /// the panel's fields.
    /// </summary>
    internal ItemMakerPanel Owner;
    
    internal object current;
    
    internal bool disposed;
    
    /// <summary>
    /// 0 runs the first step, 1 runs the result step, and -1 means finished or disposed.
    /// </summary>
    internal int state;
    
    [System.Diagnostics.DebuggerHiddenAttribute]
    public void Reset()
    {
        throw new System.NotSupportedException();
    }
    [System.Diagnostics.DebuggerHiddenAttribute]
    object System.Collections.Generic.IEnumerator<object>.Current
    {
        [System.Diagnostics.DebuggerHiddenAttribute]
        get
        {
            return this.current;
        }
    }
    public bool MoveNext()
    {
        uint currentState = (uint)this.state;
        // Setting -1 before the switch means the routine stays finished unless a step explicitly
        // stores its next state.
        this.state = -1;
        switch (currentState)
        {
        case 0u:
            SoundManager.Instance.PlaySND("SkillUp", 0f);
            this.current = new UnityEngine.WaitForEndOfFrame();
            // Once disposed, the state stays -1, so the next MoveNext falls through to return
            // false and the result step never runs.
            if (!this.disposed)
            {
                this.state = 1;
            }
            // Returns true even when disposed, so the caller still receives the end-of-frame wait.
            return true;
        case 1u:
            this.Owner.panelState = ItemMakerPanel.PanelState.Result;
            this.Owner.EmptyPanel.SetActive(true);
            this.Owner.gemIcon.GetComponent<UISprite>().alpha = 1f;
            this.Owner.herbIcon.GetComponent<UISprite>().alpha = 1f;
            // Resetting first makes the shard tween replay from its start on every success, not
            // only the first time.
            this.Owner.shardIcon.ResetToBeginning();
            this.Owner.shardIcon.PlayForward();
            this.Owner.ActionButton.GetComponent<TweenScale>().enabled = false;
            this.Owner.OpenChest();
            // The color tags wrap the localized success line in green, and each attribute segment
            // appended below closes its own color with [-].
            this.Owner.ActionButton.text = string.Concat("[00ff00]", GameContext.GetLocalizeString("#ITEMMAKERPANEL_SUCCESS"), "[-]");
            this.Owner.ActionButton.color = UnityEngine.Color.white;
            this.Owner.MessageLabel.gameObject.SetActive(false);
            // Alchemy lists the main and the legendary attribute, Touch lists only the
            // legendary one, and any other mode shows just the success line.
            if (this.Owner.craftMode == ItemMakerPanel.CraftMode.Alchemy)
            {
                this.Owner.ActionButton.text += "\n\n";
                this.Owner.ActionButton.text += GameDataTables.Instance.GetDamageElementBBCode(this.Owner.selectedItem.GetMainAttrType());
                this.Owner.ActionButton.text += this.Owner.selectedItem.GetMainAttrString() + "[-]";
                this.Owner.ActionButton.text += "\n";
                this.Owner.ActionButton.text += GameDataTables.Instance.GetGradeBBCode(4);
                this.Owner.ActionButton.text += this.Owner.selectedItem.GetLegendAttrString(false) + "[-]";
            }
            else if (this.Owner.craftMode == ItemMakerPanel.CraftMode.Touch)
            {
                this.Owner.ActionButton.text += "\n\n";
                this.Owner.ActionButton.text += GameDataTables.Instance.GetGradeBBCode(4);
                this.Owner.ActionButton.text += this.Owner.selectedItem.GetLegendAttrString(false) + "[-]";
            }
            this.Owner.PostUpdateState();
            this.state = -1;
            break;
        }
        // Reached after the result step and for any other state value, including -1, which ends
        // the coroutine.
        return false;
    }
    [System.Diagnostics.DebuggerHiddenAttribute]
    object System.Collections.IEnumerator.Current
    {
        [System.Diagnostics.DebuggerHiddenAttribute]
        get
        {
            return this.current;
        }
    }
    [System.Diagnostics.DebuggerHiddenAttribute]
    public void Dispose()
    {
        this.disposed = true;
        this.state = -1;
    }
  }
  
  private sealed partial class CoChestRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
  {
    internal ItemMakerPanel Owner;
    
    internal object CurrentValue;
    
    /// <summary>
    /// Set by Dispose together with a State of -1.
    /// </summary>
    internal bool SkipRequested;
    
    internal int State;
    
    [System.Diagnostics.DebuggerHiddenAttribute]
    public void Reset()
    {
        throw new System.NotSupportedException();
    }
    [System.Diagnostics.DebuggerHiddenAttribute]
    object System.Collections.Generic.IEnumerator<object>.Current
    {
        [System.Diagnostics.DebuggerHiddenAttribute]
        get
        {
            return this.CurrentValue;
        }
    }
    
    [System.Diagnostics.DebuggerHiddenAttribute]
    public void Dispose()
    {
        this.SkipRequested = true;
        this.State = -1;
    }
  }
}
