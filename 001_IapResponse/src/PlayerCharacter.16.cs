using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerCharacter : MonoBehaviour {
	private sealed partial class DropRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		public bool MoveNext()
		{
			int previousState = this.state;
			// State is cleared before any work, so a return false or an exception leaves the
			// routine finished. State 0 is the first call and state 1 resumes after a pause.
			this.state = -1;

			if (previousState == 0)
			{
				this.roll = 0.0f;
				this.chance = 0.0f;
				this.dropCount = 0;
				this.iceDropDone = false;

				if (this.owner.Data == null || GameContext.ClientHandler.IsMode(StageController.EventKind.Kind10))
				{
					return false;
				}

				if (this.owner.Role == CharacterRole.Variant1)
				{
					this.dropCount = this.owner.Data.DropCount;

					if (GameContext.ClientHandler.IsHuntMode() == true)
					{
						this.owner.CreateDropItem(11, -1);

						if (0.0f < GameContext.ClientHandler.Hero.Stats2[188])
						{
							this.chance = UnityEngine.Random.Range(0.0f, 1.0f);

							if (this.chance < GameContext.ClientHandler.Hero.Stats2[188])
							{
								GameContext.ClientHandler.DropShard(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), false);
							}
						}
					}
					else if (GameContext.ClientHandler.IsIceDungeon() == true)
					{
						this.owner.CreateDropItem(11, -1);
					}
					else if (GameContext.ClientHandler.IsBossMode() == true)
					{
						// The int range excludes its maximum. A limit of 25 gives Range(0, 2), so
						// one or two drops. A limit under 10 always gives one drop.
						int bossDropCount = 1 + UnityEngine.Random.Range(0, GameContext.ClientHandler.BossSpawnLimit / 10);
						for (int i = 0; i < bossDropCount; ++i)
						{
							this.owner.CreateDropItem(16, -1);
						}
					}
					else if (GameContext.ClientHandler.IsRankDungeon() == true)
					{
						if (31 <= GameContext.ClientHandler.RankDungeonInfo.Level)
						{
							// At level 36 this is 5 * 0.2 + 8 = 9. The float range 9 to 15.75
							// truncates to between 9 and 15.
							float jewel_count = (GameContext.ClientHandler.RankDungeonInfo.Level - 31f) * 0.2f + 8.0f;

							int cjewel = (int)UnityEngine.Random.Range(jewel_count, jewel_count * 1.75f);

							if (null != GameContext.ClientHandler.Hero && 0.0f < GameContext.ClientHandler.Hero.Stats2[178])
							{
								cjewel += (int)GameContext.ClientHandler.Hero.Stats2[178];
							}

							// This overrides the bonus added above.
							if (true == GameContext.ClientHandler.RunStats.ReducedReward)
							{
								cjewel = 1;
							}
							GameContext.ClientHandler.DropSkull(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), 900002, cjewel);
						}

						this.owner.CreateDropItem(0, -1);
						this.owner.CreateDropItem(0, -1);
						this.owner.CreateDropItem(0, -1);
						this.owner.CreateDropItem(0, -1);
					}
					else if (GameContext.ClientHandler.IsLegendMode() == true)
					{
						this.dropCount = 1;
					}
					else if (GameContext.ClientHandler.IsEventMode() == true)
					{
						if (502 == this.owner.Data.MonsterId)
						{
							for (int i = 0; i < 5; ++i)
							{
								GameContext.ClientHandler.DropShard(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), false);
							}
							for (int i = 0; i < 6; ++i)
							{
								GameContext.ClientHandler.DropPumpkinCoin(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), false);
							}
						}
						else
						{
							for (int i = 0; i < 5; ++i)
							{
								GameContext.ClientHandler.DropShard(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), false);
							}
							for (int i = 0; i < 4; ++i)
							{
								GameContext.ClientHandler.DropPumpkinCoin(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), false);
							}
						}
					}
				}
				else if (this.owner.Role == CharacterRole.Variant2)
				{
					if (GameContext.ClientHandler.RunStats.UniqueDropDone == true)
					{
						return false;
					}

					// The flag is set before any roll, so a second Variant2 in the same run drops
					// nothing.
					GameContext.ClientHandler.RunStats.UniqueDropDone = true;

					this.dropCount = this.owner.Data.DropCount;
				}
				else if (this.owner.Role == CharacterRole.Variant4)
				{
					this.dropCount = this.owner.Data.DropCount + 3;
				}
				else
				{
					this.dropCount = this.owner.Data.DropCount;

					if (GameContext.ClientHandler.IsLegendMode() == true)
					{
						this.dropCount = 0;
					}
				}

				this.dropIndex = 0;
			}
			else if (previousState == 1)
			{
				// Returning from inside the loop skips its increment, so a resumed call advances
				// past the roll it already made.
				++this.dropIndex;
			}
			else
			{
				return false;
			}

			for (; this.dropIndex < this.dropCount; ++this.dropIndex)
			{
				this.roll = UnityEngine.Random.Range(0.0f, 100.0f);

				if (GameContext.ClientHandler.IsHuntMode() == true || GameContext.ClientHandler.IsIceDungeon() == true)
				{
					if (this.owner.Role == CharacterRole.Variant4)
					{
						this.chance = 100.0f;
					}
					else
					{
						// Rates are fractions scaled to percent. For example, 0.05 + 0.02 + 0.01
						// gives 8, so the roll drops only when it is 8 or less.
						this.chance = (this.owner.Data.ItemDropRate + ItemInventory.Instance.Stats[16] + BuffManager.DropRate.Values[16]) * 100.0f;
					}

					if (this.chance < this.roll)
					{
						continue;
					}

					// This is a weighted pick. With weights 50, 30, 20 and a roll of 65, entry 0
					// is passed and 15 is left, so entry 1 drops. If the 18 weights sum to less
					// than TotalWeight, a high roll drops nothing.
					this.roll = UnityEngine.Random.Range(0.0f, this.owner.Data.DropTable.TotalWeight);

					for (int i = 0; i < 18; ++i)
					{
						if (this.owner.Data.DropTable.Weights[i] < this.roll)
						{
							this.roll -= this.owner.Data.DropTable.Weights[i];
						}
						else
						{
							// In the ice dungeon, only the first pick in 1..9 from a Variant1 is
							// created with 4.
							if (GameContext.ClientHandler.IsIceDungeon() == true && false == this.iceDropDone &&
								this.owner.Role == CharacterRole.Variant1 && 1 <= i && i <= 9)
							{
								this.iceDropDone = true;

								this.owner.CreateDropItem(i, 4);
							}
							else
							{
								this.owner.CreateDropItem(i, -1);
							}
							break;
						}
					}
				}
				else if (GameContext.ClientHandler.IsBossMode() == true)
				{
					if (this.owner.Role == CharacterRole.Variant1 ||
						this.owner.Role == CharacterRole.Variant4)
					{
						this.chance = 100.0f;
					}
					else
					{
						this.chance = (this.owner.Data.ItemDropRate + ItemInventory.Instance.Stats[16] + BuffManager.DropRate.Values[16]) * 100.0f;
					}

					if (this.chance < this.roll)
					{
						continue;
					}

					if (this.owner.Role == CharacterRole.Variant1)
					{
						// Entry 0 is left out here by shrinking the range by its weight and
						// starting the scan at 1.
						this.roll = UnityEngine.Random.Range(0.0f, this.owner.Data.DropTable.TotalWeight - this.owner.Data.DropTable.Weights[0]);

						for (int i = 1; i < 18; ++i)
						{
							if (this.owner.Data.DropTable.Weights[i] < this.roll)
							{
								this.roll -= this.owner.Data.DropTable.Weights[i];
							}
							else
							{
								this.owner.CreateDropItem(i, -1);
								break;
							}
						}
					}
					else
					{
						this.owner.CreateDropItem(0, -1);
					}
				}
				else if (GameContext.ClientHandler.IsLegendMode() == true)
				{
					if (this.owner.Role == CharacterRole.Variant1)
					{
						this.owner._DropItemInLegendDungeon();
					}
				}
				else if (GameContext.ClientHandler.IsDefenseMode() == true)
				{
					this.chance = (this.owner.Data.ItemDropRate + ItemInventory.Instance.Stats[16] + BuffManager.DropRate.Values[16]) * 100.0f;

					if (this.chance < this.roll)
					{
						continue;
					}

					this.owner.CreateDropItem(0, -1);
				}
				else if (GameContext.ClientHandler.IsRankDungeon() == true || GameContext.ClientHandler.IsEventMode() == true)
				{
					// Rank and event loot all spawns on the first call, so no rolls happen here.
					break;
				}

				// Only rolls that reach this point wait. Skipped rolls go straight to the next
				// one.
				this.current = new WaitForSeconds(0.2f);
				// If Dispose ran during the pause, state stays -1 and the next call ends the
				// routine.
				if (!this.disposed)
				{
					this.state = 1;
				}
				return true;
			}

			return false;
		}

		object IEnumerator<object>.Current
		{
			get { return this.current; }
		}

		object IEnumerator.Current
		{
			get { return this.current; }
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			this.disposed = true;
			this.state = -1;
		}
	}

	public enum FacingDirection
	{
		Backward=-1,
		Forward=1
	}

	public enum CharacterRole
	{
		Variant0 = 0,
		Variant1,
		Variant2,
		Variant3,
		Variant4,
		Variant5,
		Variant6,
		Variant7,
		Variant8
	}

	[Flags]
	public enum ActionFlags
	{
		Bit0=1,
		Bit1=2,
		Bit2=4,
		Bit3=8,
		Bit4=16,
		Bit5=32,
		Bit6=64,
		Bit7=128,
		Bit8=256,
		Bit9=512,
		Bit10=1024,
		Bit11=2048,
		Bit12=4096,
		Bit13=8192,
		Bit18=262144,
		Bit19=524288,
		Bit20=1048576
	}

	public enum WeaponKind2
	{
		Tier0,
		Tier1,
		Tier2,
		Tier3,
		Tier4,
		Tier5
	}
}
