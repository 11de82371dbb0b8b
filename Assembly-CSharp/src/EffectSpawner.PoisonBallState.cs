/*
 * Spawns ten poison projectiles over a random entry of the client's item list, as an enumerator
 * that yields Unity wait instructions. MoveNext waits one frame, picks the anchor, looks up the
 * "PoisonBallByMap" skill params, then spawns one projectile every 0.2 seconds under the owner's
 * parent. State is the resume point: 0 start, 1 after the frame wait, 2 after a spawn, -1
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class EffectSpawner : TagPrefabDestroyer
{
    private sealed partial class PoisonBallState : IEnumerator, System.IDisposable, IEnumerator<object>
    {
        internal EffectSpawner Owner;
        internal object Yielded;
        internal bool Disposed;
        internal int State;
        internal int Index;
        internal PlayerCharacter Anchor;
        internal GameObject Parent;
        internal WeaponConfig Entry;
        internal int Step;
        internal GameObject Spawned;

        object IEnumerator.Current
        {
            get
            {
                return Yielded;
            }
        }

        public void Dispose()
        {
            Disposed = true;
            State = -1;
        }

        object IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return Yielded;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            // State is cleared to -1 before dispatch, so any path that sets no new state ends the
            // sequence.
            State = -1;
            switch (state)
            {
                case 0:
                    Yielded = new WaitForEndOfFrame();
                    // Once disposed, State stays -1 and the next MoveNext returns false instead of
                    // resuming.
                    if (!Disposed)
                    {
                        State = 1;
                    }
                    return true;
                case 1:
                    // An empty list or a missing skill entry ends the sequence with nothing
                    // spawned.
                    if (0 < GameContext.ClientHandler.ItemList.Count)
                    {
                        Index = Random.Range(0, GameContext.ClientHandler.ItemList.Count);
                        Anchor = GameContext.ClientHandler.ItemList[Index];
                        Parent = Owner.transform.parent.gameObject;
                        Entry = null;
                        if (GameDataTables.Instance.SkillParamsByName.TryGetValue("PoisonBallByMap", out Entry))
                        {
                            Step = 0;
                            break;
                        }
                    }
                    State = -1;
                    return false;
                case 2:
                    Step++;
                    break;
                default:
                    return false;
            }

            // Step starts at 0 and case 2 adds one after each spawn, so Steps 0 through 9 give ten
            // spawns.
            if (Step < 10)
            {
                Spawned = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + Entry.FireSound, Parent);
                // X is the anchor's local x plus up to 5 either way, e.g. anchor x 3 gives -2 to
                // 8; height is fixed at 10.
                Spawned.transform.localPosition = new Vector3(Anchor.transform.localPosition.x + Random.Range(-5f, 5f), 10f, 0f);
                Spawned.GetComponent<SkillProjectile>().PlayByMap(Entry);
                Yielded = new WaitForSeconds(0.2f);
                if (!Disposed)
                {
                    State = 2;
                }
                return true;
            }

            State = -1;
            return false;
        }

        [System.Diagnostics.DebuggerHidden]
        public void Reset()
        {
            // Restarting is not supported.
            throw new System.NotSupportedException();
        }
    }
}
