/*
 * Two coroutine enumerators that drop map skill projectiles near a randomly chosen player. Each
 * yields one end-of-frame wait, then picks a player, looks up a WeaponConfig by name and
 * instantiates the prefab named by its FireSound under the EffectSpawner's parent, 10 units high.
 * The first fires six rain shots 0.2 seconds apart. The second fires one thunderbolt and ends.
 * Both end without spawning if there are no players or the config name is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
#pragma warning disable 1592
public partial class EffectSpawner : TagPrefabDestroyer
{
    
	private sealed partial class EffectSpawnIterator : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal EffectSpawner Owner;
		internal object Current;
		internal bool Disposing;
		/// <summary>
		/// Resume point: 0 at start, 1 after the frame wait, 2 after each shot delay; any other
		/// value ends the routine.
		/// </summary>
		internal int State;
		internal int RandomIndex;
		internal PlayerCharacter Point;
		internal UnityEngine.GameObject Parent;
		internal WeaponConfig Entry;
		internal int Index;
		internal UnityEngine.GameObject Spawned;

		object System.Collections.IEnumerator.Current
		{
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

		public bool MoveNext()
		{
			int num = this.State;
			// Cleared before dispatch. Each yield restores it only when not disposing, so after
			// Dispose the next MoveNext returns false.
			this.State = -1;
			switch (num)
			{
			case 0:
				this.Current = new UnityEngine.WaitForEndOfFrame();
				if (!this.Disposing)
				{
					this.State = 1;
				}
				return true;
			case 1:
				if (0 >= GameContext.ClientHandler.Players.Count)
				{
					return false;
				}
				// Integer Random.Range excludes its upper bound, giving 0..Count-1. The Count
				// check above avoids Range(0, 0).
				this.RandomIndex = UnityEngine.Random.Range(0, GameContext.ClientHandler.Players.Count);
				this.Point = GameContext.ClientHandler.Players[this.RandomIndex];
				this.Parent = this.Owner.transform.parent.gameObject;
				this.Entry = null;
				if (!GameDataTables.Instance.SkillParamsByName.TryGetValue("RainShotByMap", out this.Entry))
				{
					return false;
				}
				this.Index = 0;
				break;
			case 2:
				this.Index++;
				break;
			default:
				return false;
			}
			// Index runs 0 to 5, so six shots. A 0.2 s wait follows each one, including the last.
			if (this.Index >= 6)
			{
				return false;
			}
			this.Spawned = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + this.Entry.FireSound, this.Parent);
			// Point is fixed in state 1, so all shots centre on one player: a player at x 4 gives
			// shots between 1 and 7.
			this.Spawned.transform.localPosition = new UnityEngine.Vector3(this.Point.transform.localPosition.x + UnityEngine.Random.Range(-3f, 3f), 10f, 0f);
			this.Spawned.GetComponent<SkillProjectile>().PlayByMap(this.Entry);
			this.Current = new UnityEngine.WaitForSeconds(0.2f);
			if (!this.Disposing)
			{
				this.State = 2;
			}
			return true;
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Dispose()
		{
			// Makes later yields leave State at -1, so the iterator will not resume.
			this.Disposing = true;
			this.State = -1;
		}
	}

	private sealed partial class ChatEffectRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal EffectSpawner owner;
	
		internal object current;

		internal bool stopRequested;

		internal int state;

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
			int num = this.state;
			this.state = -1;
			switch (num)
			{
			case 0:
				this.current = new UnityEngine.WaitForEndOfFrame();
				if (!this.stopRequested)
				{
					this.state = 1;
				}
				return true;
			case 1:
				if (0 < GameContext.ClientHandler.Players.Count)
				{
					int num2 = UnityEngine.Random.Range(0, GameContext.ClientHandler.Players.Count);
					PlayerCharacter player = GameContext.ClientHandler.Players[num2];
					UnityEngine.GameObject gameObject = this.owner.transform.parent.gameObject;
					WeaponConfig config;
					if (GameDataTables.Instance.SkillParamsByName.TryGetValue("ThunderBoltByMap", out config))
					{
						UnityEngine.GameObject gameObject2 = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + config.FireSound, gameObject);
						// The ±5 spread is wider than the rain shots' ±3.
						gameObject2.transform.localPosition = new UnityEngine.Vector3(player.transform.localPosition.x + UnityEngine.Random.Range(-5f, 5f), 10f, 0f);
						gameObject2.GetComponent<SkillProjectile>().PlayByMap(config);
					}
				}
				// State 1 always returns false, so this routine yields only once and spawns at
				// most one projectile.
				this.state = -1;
				break;
			}
			return false;
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		public void Dispose()
		{
			this.stopRequested = true;
			this.state = -1;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
}
