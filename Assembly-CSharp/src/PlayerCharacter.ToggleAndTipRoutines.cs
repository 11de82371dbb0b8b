/*
 * Hand-written iterator state machines that run as Unity coroutines on PlayerCharacter.
 * BehaviourToggleRoutine waits Delay seconds and then enables Target once. TipRoutine waits 3
 * seconds and then shows a random localized tip above Owner every 14 seconds until it is disposed.
 * Each routine keeps its progress in StepIndex and yields its wait objects through CurrentYield.
 * Callers must fill in the fields before the first MoveNext; StepIndex starts at its default of 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

#pragma warning disable 0114

public partial class PlayerCharacter : MonoBehaviour
{
    private sealed class BehaviourToggleRoutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// Wait time in seconds before Target is enabled. It is read only on the first MoveNext.
        /// </summary>
        internal float Delay;
        internal Behaviour Target;
        internal object CurrentYield;
        internal bool IsStopped;
        internal int StepIndex;
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        public BehaviourToggleRoutine()
        {
        }
        
        public bool MoveNext()
        {
          int step = this.StepIndex;
          // StepIndex is cleared before dispatch, so a step that does not schedule another leaves
          // the routine finished. Any later MoveNext then falls through and returns false.
          this.StepIndex = -1;
          switch (step)
          {
              case 0:
                this.CurrentYield = new WaitForSeconds(this.Delay);
                // Once Dispose has run, the wait is still yielded, but no next step is armed.
                if (!this.IsStopped)
                {
                  this.StepIndex = 1;
                }
                return true;
              case 1:
                this.Target.enabled = true;
                this.StepIndex = -1;
                break;
          }
          return false;
        }
        
        object IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.CurrentYield;
            }
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        object IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.CurrentYield;
            }
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            // Sets IsStopped, so a pending step will not reschedule, and sets StepIndex to -1, so
            // the next MoveNext returns false.
            this.IsStopped = true;
            this.StepIndex = -1;
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            // Rewinding is not supported, so a finished routine cannot be restarted.
            throw new NotSupportedException();
        }
    }

    private sealed class TipRoutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal int RandomIndex;
        internal GameObject SpawnedObject;
        internal SpeechBubble Popup;
        internal PlayerCharacter Owner;
        internal object CurrentYield;
        internal bool IsStopped;
        internal int StepIndex;
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        public TipRoutine()
        {
        }
        
        public bool MoveNext()
        {
          int step = this.StepIndex;
          this.StepIndex = -1;
          switch (step)
          {
              case 0:
                this.CurrentYield = new WaitForSeconds(3f);
                if (!this.IsStopped)
                {
                  this.StepIndex = 1;
                }
                return true;
              case 1:
                // Cases 1 and 2 both leave the switch and reach the tip display below. Step 2
                // therefore repeats that display indefinitely.
                this.RandomIndex = 0;
                break;
              case 2:
                break;
              default:
                return false;
          }
          // The int overload of Range excludes its upper bound, so the index is 0 to 55. With "#0"
          // formatting, an index of 7 gives the key "#TIP_7".
          this.RandomIndex = UnityEngine.Random.Range(0, 56);
          // The dialog prefab is created under GameContext.LoadingImageObject. Its SpeechBubble
          // component is then pointed at the owner's GameObject with the localized text.
          this.SpawnedObject = CacheManager.Instance.Instantiate("InGameUI/Prefabs/Dialog", GameContext.LoadingImageObject);
          this.Popup = this.SpawnedObject.GetComponent<SpeechBubble>();
          this.Popup.Set(this.Owner.gameObject, GameContext.GetLocalizeString("#TIP_" + this.RandomIndex.ToString("#0")), 12f, true);
          this.CurrentYield = new WaitForSeconds(14f);
          if (!this.IsStopped)
          {
            // Step 2 returns here after each 14-second wait, until the routine is disposed.
            this.StepIndex = 2;
          }
          return true;
        }
        
        object IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.CurrentYield;
            }
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        object IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.CurrentYield;
            }
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            this.IsStopped = true;
            this.StepIndex = -1;
        }
        
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    private sealed partial class DropRoutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// Only DropRoutine's fields are declared here. Its MoveNext and members are defined in
        /// another part of the class.
        /// </summary>
        internal float roll;
        internal float chance;
        internal int dropCount;
        internal bool iceDropDone;
        internal int dropIndex;
        internal PlayerCharacter owner;
        internal object current;
        internal bool disposed;
        internal int state;
    }
}
