/*
 * A Unity coroutine enumerator that releases its owner's object after a delay. The first MoveNext
 * yields a WaitForSeconds of Delay. If IsOnce is false, the second call hands the owner's game
 * object to CacheManager under a prefab path chosen by the owner's role, then the sequence ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerCharacter : MonoBehaviour
{
    private sealed partial class DestroyAfterRoutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal float Delay;
        internal bool IsOnce;
        internal PlayerCharacter owner;
        internal object current;
        internal int state;

        object IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return current;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public DestroyAfterRoutine()
        {
        }

        public bool MoveNext()
        {
            int previous = state;
            // Setting -1 before the switch makes any unmatched state, including a finished one,
            // fall through and return false.
            state = -1;
            switch (previous)
            {
                case 0:
                    current = new WaitForSeconds(Delay);
                    // With IsOnce true, state stays -1, so the next call ends the sequence without
                    // releasing the object.
                    if (!IsOnce)
                    {
                        state = 1;
                    }

                    return true;
                case 1:
                    // The path is folder plus the owner's name; an enemybullet named X gives
                    // "InGameObject/Prefabs/X".
                    if (owner.Role == PlayerCharacter.CharacterRole.enemybullet)
                    {
                        CacheManager.Instance.DestroyResource("InGameObject/Prefabs/" + owner.name, owner.gameObject, 1f);
                    }
                    else
                    {
                        CacheManager.Instance.DestroyResource("Characters/Prefabs/" + owner.name, owner.gameObject, 1f);
                    }

                    state = -1;
                    break;
            }

            return false;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            // To run again, create a new instance.
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            // After Dispose, no later MoveNext releases the object.
            IsOnce = true;
            state = -1;
        }

        object IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return current;
            }
        }
    }
}
