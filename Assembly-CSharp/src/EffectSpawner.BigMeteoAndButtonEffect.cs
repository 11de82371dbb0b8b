/*
 * Two hand-written coroutine state machines nested in EffectSpawner spawn map-driven projectiles
 * above a randomly picked entry of GameContext.ClientHandler.ItemList. Each first yields one
 * WaitForEndOfFrame, then looks up a named config in GameDataTables.Instance.SkillParamsByName and
 * instantiates the prefab named by its FireSound under the owner's parent object. BigMeteoState
 * spawns one projectile, while ButtonEffectSequence spawns five at the same entry, 0.2 seconds
 * apart. Progress lives in the integer state field, and Dispose sets it to -1 to end the sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using MessageDef;
using System.Collections.Generic;
using meldelin;
public partial class EffectSpawner : TagPrefabDestroyer
{
	private sealed class BigMeteoState : IEnumerator, IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal EffectSpawner owner;
		internal object current;
		internal bool stopRequested;
		internal int state;
		object System.Collections.Generic.IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return current;
			}
		}
		object IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return current;
			}
		}
		[System.Diagnostics.DebuggerHidden]
		public BigMeteoState()
		{
		}
		[System.Diagnostics.DebuggerHidden]
		public void Dispose()
		{
			stopRequested = true;
			state = -1;
		}
		public bool MoveNext()
		{
			// Casting to uint turns -1 into a value no case matches, so a finished or disposed
			// machine returns false.
			uint pc = (uint)state;
			state = -1;
			switch ( pc )
			{
				case 0:
					{
						current = new WaitForEndOfFrame();
						// When a stop was requested, state stays -1, so the next call ends the
						// coroutine without spawning.
						if ( !stopRequested )
						{
							state = 1;
						}
						return true;
					}
					
				case 1:
					{
						// With an empty list nothing spawns and the coroutine ends.
						if ( 0 < GameContext.ClientHandler.ItemList.Count )
						{
							int t_Index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
							PlayerCharacter t_PlayerNode = GameContext.ClientHandler.ItemList[t_Index];
							GameObject t_Obj = owner.transform.parent.gameObject;
							WeaponConfig t_LocalizationInfo;
							if ( GameDataTables.Instance.SkillParamsByName.TryGetValue("BigMeteoByMap", out t_LocalizationInfo) )
							{
								GameObject t_Effect = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + t_LocalizationInfo.FireSound, t_Obj);
								// Only x follows the picked entry: an entry at local x 3 gives an
								// x between -2 and 8, with y fixed at 10 and z at 0.
								t_Effect.transform.localPosition = new Vector3(t_PlayerNode.transform.localPosition.x + UnityEngine.Random.Range(-5f, 5f), 10f, 0f);
								t_Effect.GetComponent<SkillProjectile>().PlayByMap(t_LocalizationInfo);
							}
						}
						state = -1;
						break;
					}
			}
			return false;
		}
		[System.Diagnostics.DebuggerHidden]
		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
	private sealed partial class ButtonEffectSequence : IEnumerator, IDisposable, System.Collections.Generic.IEnumerator<object>
	{
		internal int index;
		internal PlayerCharacter spawnPoint;
		internal GameObject parentObject;
		internal WeaponConfig effectData;
		internal int loopCount;
		internal GameObject spawned;
		internal EffectSpawner owner;
		internal object current;
		internal bool disposed;
		internal int state;
		public bool MoveNext()
		{
			uint pc = (uint)state;
			state = -1;
			switch ( pc )
			{
				case 0:
					{
						current = new WaitForEndOfFrame();
						if ( !disposed )
						{
							state = 1;
						}
						return true;
					}
					
				case 1:
					{
						if ( !( 0 < GameContext.ClientHandler.ItemList.Count ) )
						{
							return false;
						}
						// The entry is picked once, so all five projectiles share it and differ
						// only in their random x offsets.
						index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
						spawnPoint = GameContext.ClientHandler.ItemList[index];
						parentObject = owner.transform.parent.gameObject;
						effectData = null;
						if ( !GameDataTables.Instance.SkillParamsByName.TryGetValue("SnowBallByMap", out effectData) )
						{
							return false;
						}
						// loopCount runs from 0 to 4, giving five spawns, and case 2 increments it
						// after each wait.
						loopCount = 0;
						break;
					}
					
				case 2:
					{
						loopCount++;
						break;
					}
					
				// This covers state -1 after Dispose or completion.
				default:
					return false;
			}
			if ( loopCount < 5 )
			{
				spawned = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + effectData.FireSound, parentObject);
				spawned.transform.localPosition = new Vector3(spawnPoint.transform.localPosition.x + UnityEngine.Random.Range(-5f, 5f), 10f, 0f);
				spawned.GetComponent<SkillProjectile>().PlayByMap(effectData);
				current = new WaitForSeconds(0.2f);
				if ( !disposed )
				{
					state = 2;
				}
				return true;
			}
			state = -1;
			return false;
		}
		object IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return current;
			}
		}
		object IEnumerator<object>.Current
		{
			get
			{
				return current;
			}
		}
		[System.Diagnostics.DebuggerHidden]
		public void Dispose()
		{
			disposed = true;
			state = -1;
		}
		[System.Diagnostics.DebuggerHidden]
		public void Reset()
		{
			// Rerunning the sequence needs a new instance.
			throw new System.NotSupportedException();
		}
	}
}
