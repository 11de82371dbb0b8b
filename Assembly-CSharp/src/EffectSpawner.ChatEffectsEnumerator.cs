/*
 * Hand-written iterator that yields one end-of-frame wait, then, if any player characters exist,
 * picks one at random and spawns seven rock projectiles in a row above it under the owner's
 * parent. State moves 0 to 1 to -1, and Dispose ends it early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class EffectSpawner : TagPrefabDestroyer
{
	private sealed partial class ChatEffectsEnumerator : IDisposable, IEnumerator, IEnumerator<object>
	{
		internal EffectSpawner Owner;
		internal object CurrentItem;
		internal bool Disposed;
		internal int State;

		object IEnumerator<object>.Current
		{
			get
			{
				return this.CurrentItem;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.CurrentItem;
			}
		}

		public bool MoveNext()
		{
			int state = this.State;
			// State drops to -1 first, so an unknown state or a throw leaves the iterator
			// finished.
			this.State = -1;
			switch (state)
			{
			case 0:
				this.CurrentItem = new WaitForEndOfFrame();
				// If disposed before this step, State stays -1 and the next MoveNext spawns
				// nothing.
				if (!this.Disposed)
				{
					this.State = 1;
				}
				return true;
			case 1:
				if (0 < GameContext.ClientHandler.ItemList.Count)
				{
					int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
					PlayerCharacter target = GameContext.ClientHandler.ItemList[index];
					UnityEngine.GameObject parent = this.Owner.transform.parent.gameObject;
					WeaponConfig value;
					if (GameDataTables.Instance.SkillParamsByName.TryGetValue("RockByMap", out value))
					{
						for (int i = 0; i < 7; i++)
						{
							UnityEngine.GameObject gameObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + value.FireSound, parent);
							// Offsets i*3-9 give x from -9 to +9 around the target, at height 10.
							gameObject.transform.localPosition = new UnityEngine.Vector3(target.transform.localPosition.x + (float)i * 3f - 9f, 10f, 0f);
							gameObject.GetComponent<SkillProjectile>().PlayByMap(value);
						}
					}
				}
				this.State = -1;
				break;
			}
			return false;
		}

		public void Dispose()
		{
			this.Disposed = true;
			this.State = -1;
		}

		public void Reset()
		{
			// Rewinding is unsupported; a replay needs a new instance.
			throw new NotSupportedException();
		}
	}
}
