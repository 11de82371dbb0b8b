/*
 * Runs the title screen and story startup of ConnectionController2 as Unity coroutine iterators
 * that read and write the owner's views and flags. PanelSequenceIterator hides the title and
 * status label, locks the story, waits DelaySeconds, fades the title in, and then polls on a 300
 * or 15 second timer until server selection is closed, the connection step is 0 and
 * ServerListPanel is hidden. At that point it plays the story music and starts CoStory.
 * StoryRoutine hides the same views, marks loading, waits, then resets storyIndex and calls
 * OnFinishedStory. Every MoveNext sets its state to -1 before running a step, so the routine ends
 * unless that step picks a next state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ConnectionController2 : UiPanel
{
   private sealed partial class PanelSequenceIterator : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
   {
      internal ConnectionController2 Owner;
      internal float DelaySeconds;
      internal object Current;
      internal bool IsDisposed;
      /// <summary>
      /// Holds 0 at start, 1 after the first wait, and 2 or 3 while polling; -1 means finished.
      /// States 2 and 3 run the same code and only record which wait length was chosen.
      /// </summary>
      internal int State;

      public bool MoveNext()
      {
         // Casting to uint turns -1 into a very large value, so a finished iterator falls to the
         // default case and returns false.
         uint state = (uint)State;
         State = -1;
         switch (state)
         {
            case 0:
               Owner.TitleView.gameObject.SetActive(false);
               Owner.StatusLabel.gameObject.SetActive(false);
               Owner.isReady = false;
               Owner.isStoryLocked = true;
               Owner.isLoading = false;
               Current = new UnityEngine.WaitForSeconds(DelaySeconds);
               // After Dispose the state stays -1, so this wait is still yielded, but the next
               // MoveNext returns false.
               if (!IsDisposed)
               {
                  State = 1;
               }
               return true;

            case 1:
               Owner.FadeInTitle();
               // The "press any key" prompt and its scale tween are enabled only while
               // isConnecting is set.
               if (Owner.isConnecting)
               {
                  Owner.currentStatusKey = "#PRESS_ANY_KEY";
                  Owner.StatusLabel.text = GameContext.GetLocalizeString(Owner.currentStatusKey);
                  Owner.StatusLabel.GetComponent<TweenScale>().enabled = true;
               }
               break;

            case 2:
            case 3:
               // For example, with UseLongIdleWait off, the first check runs 15 seconds after the
               // title fades in and repeats every 15 seconds until all three conditions hold.
               if (!GameContext.IsServerSelectionOpen && ConnectionController.Instance.CurrentStep == 0 && !UiPanel.IsShow("ServerListPanel"))
               {
                  SoundManager.Instance.PlayBGM("BGM_Story");
                  // Returning false here ends the title sequence once the story coroutine has been
                  // started, with a delay argument of 0.
                  Owner.StartCoroutine("CoStory", 0f);
                  State = -1;
                  return false;
               }
               break;

            default:
               return false;
         }

         // States 1, 2 and 3 all reach this point to schedule the next poll.
         if (GameContext.Options.UseLongIdleWait)
         {
            Current = new UnityEngine.WaitForSeconds(300f);
            if (!IsDisposed)
            {
               State = 2;
            }
         }
         else
         {
            Current = new UnityEngine.WaitForSeconds(15f);
            if (!IsDisposed)
            {
               State = 3;
            }
         }
         return true;
      }

      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Reset()
      {
         // Restarting a sequence needs a new iterator instance, because Reset is not supported.
         throw new System.NotSupportedException();
      }

      object System.Collections.IEnumerator.Current
      {
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return this.Current;
         }

      }

      object System.Collections.Generic.IEnumerator<object>.Current
      {
         get
         {
            return this.Current;
         }
      }

      public void Dispose()
      {
         IsDisposed = true;
         State = -1;
      }
   }
   private sealed class StoryRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
   {
      internal float DelaySeconds;
      internal ConnectionController2 Owner;
      internal object CurrentResult;
      internal bool IsDisposed;
      internal int StateIndex;
      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Dispose()
      {
         IsDisposed = true;
         StateIndex = -1;
      }

      public bool MoveNext()
      {
         uint state = (uint)StateIndex;
         StateIndex = -1;
         switch (state)
         {
            case 0:
               Owner.TitleView.gameObject.SetActive(false);
               Owner.StatusLabel.gameObject.SetActive(false);
               Owner.isReady = false;
               // Unlike the title sequence, this routine unlocks the story and sets isLoading
               // while its wait runs.
               Owner.isStoryLocked = false;
               Owner.isLoading = true;
               CurrentResult = new UnityEngine.WaitForSeconds(DelaySeconds);
               if (!IsDisposed)
               {
                  StateIndex = 1;
               }
               return true;

            case 1:
               // storyIndex is reset before OnFinishedStory runs. The routine always ends after
               // this step.
               Owner.storyIndex = 0;
               Owner.OnFinishedStory();
               StateIndex = -1;
               break;
         }
         // Every state other than 0 ends here with false, including the step after
         // OnFinishedStory.
         return false;
      }

      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Reset()
      {
         throw new System.NotSupportedException();
      }

      object System.Collections.IEnumerator.Current
      {
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return this.CurrentResult;
         }

      }
      object System.Collections.Generic.IEnumerator<object>.Current
      {
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return this.CurrentResult;
         }

      }
   }
   private sealed partial class ConnectRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
   {
      internal ConnectionController2 Owner;
      internal object CurrentResult;
      internal bool IsDisposed;
      internal int StateIndex;
      /// <summary>
      /// Dispose uses the same -1 finished marker as the other routines.
      /// </summary>
      [System.Diagnostics.DebuggerHiddenAttribute]
      public void Dispose()
      {
         IsDisposed = true;
         StateIndex = -1;
      }

      object System.Collections.Generic.IEnumerator<object>.Current
      {
         [System.Diagnostics.DebuggerHiddenAttribute]
         get
         {
            return this.CurrentResult;
         }

      }
   }
}
