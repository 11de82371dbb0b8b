/*
 * Spawns item drops for the owning character as a resumable enumerator that yields WaitForSeconds,
 * so each call to MoveNext does one step. The first call (state 0) returns early with nothing to
 * drop if the owner has no data or the game is in training-ground mode. Otherwise it makes any
 * immediate drops the role and game mode call for and fixes dropCount. That call and each resume
 * (state 1) then roll per-index drops until one is created and yield a 0.2 s wait. State -1 means
 * finished, and Dispose forces it. The nested enums are value sets whose many aliases share one
 * underlying number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerCharacter : MonoBehaviour {
	private sealed partial class DropRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		public bool MoveNext()
		{
			// The state is cleared before any work, so every path that returns false, or throws,
			// leaves the enumerator finished.
			int previousState = this.state;
			this.state = -1;

			if (previousState == 0)
			{
				this.roll = 0.0f;
				this.chance = 0.0f;
				this.dropCount = 0;
				this.iceDropDone = false;

				if (this.owner.Data == null || GameContext.ClientHandler.IsMode(StageController.EventKind.TrainingGround))
				{
					return false;
				}

				if (this.owner.Role == CharacterRole.Variant1)
				{
					this.dropCount = this.owner.Data.DropCount;

					if (GameContext.ClientHandler.IsHuntMode() == true)
					{
						// In hunt mode the bonus shard needs a positive hero stat; with that stat
						// at 0.3, a uniform roll below 0.3 drops one shard.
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
						// Integer division plus Unity's exclusive int maximum: a limit of 25 gives
						// Range(0, 2), so 1 or 2 drops; a limit under 10 always gives exactly 1.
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
							// Level 41 gives (41 - 31) * 0.2 + 8 = 10, so the float range 10 to
							// 17.5 truncates to 10..17; level 31 gives 8..14.
							float jewel_count = (GameContext.ClientHandler.RankDungeonInfo.Level - 31f) * 0.2f + 8.0f;

							int cjewel = (int)UnityEngine.Random.Range(jewel_count, jewel_count * 1.75f);

							if (null != GameContext.ClientHandler.Hero && 0.0f < GameContext.ClientHandler.Hero.Stats2[178])
							{
								cjewel += (int)GameContext.ClientHandler.Hero.Stats2[178];
							}

							// Applied after the stat bonus, so a reduced reward always drops
							// exactly one regardless of level or bonus.
							if (true == GameContext.ClientHandler.RunStats.ReducedReward)
							{
								cjewel = 1;
							}
							GameContext.ClientHandler.DropSkull(this.owner.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f), 900002, cjewel);
						}

						// These four drops happen in rank dungeons at any level, even when the
						// level check above skipped the skull drop.
						this.owner.CreateDropItem(0, -1);
						this.owner.CreateDropItem(0, -1);
						this.owner.CreateDropItem(0, -1);
						this.owner.CreateDropItem(0, -1);
					}
					else if (GameContext.ClientHandler.IsLegendMode() == true)
					{
						// Exactly one pass of the loop, which for this role calls
						// _DropItemInLegendDungeon once.
						this.dropCount = 1;
					}
					else if (GameContext.ClientHandler.IsEventMode() == true)
					{
						// Both branches drop five shards; this monster id gets six coins instead
						// of four.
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
					// The flag lives in the shared RunStats, so after the first Variant2 owner
					// drops, later ones drop nothing until something resets it.
					if (GameContext.ClientHandler.RunStats.UniqueDropDone == true)
					{
						return false;
					}

					GameContext.ClientHandler.RunStats.UniqueDropDone = true;

					this.dropCount = this.owner.Data.DropCount;
				}
				else if (this.owner.Role == CharacterRole.Variant4)
				{
					// Three extra rolls; in hunt and ice modes these always pass because the
					// chance for this role is forced to 100.
					this.dropCount = this.owner.Data.DropCount + 3;
				}
				else
				{
					this.dropCount = this.owner.Data.DropCount;

					if (GameContext.ClientHandler.IsLegendMode() == true)
					{
						// Legend mode gives ordinary roles no rolls at all.
						this.dropCount = 0;
					}
				}

				this.dropIndex = 0;
			}
			else if (previousState == 1)
			{
				// The for increment was skipped by the yielding return, so the resume advances to
				// the next index here.
				++this.dropIndex;
			}
			else
			{
				return false;
			}

			for (; this.dropIndex < this.dropCount; ++this.dropIndex)
			{
				// The roll is in 0..100, and the drop rate is scaled by 100 to compare: a combined
				// rate of 0.25 gives chance 25, so rolls above 25 are skipped.
				this.roll = UnityEngine.Random.Range(0.0f, 100.0f);

				if (GameContext.ClientHandler.IsHuntMode() == true || GameContext.ClientHandler.IsIceDungeon() == true)
				{
					if (this.owner.Role == CharacterRole.Variant4)
					{
						this.chance = 100.0f;
					}
					else
					{
						this.chance = (this.owner.Data.ItemDropRate + ItemInventory.Instance.Stats[16] + BuffManager.DropRate.Values[16]) * 100.0f;
					}

					// A skipped roll continues without yielding, so failed rolls cost no wait.
					if (this.chance < this.roll)
					{
						continue;
					}

					// Weighted pick: with weights 5, 3, 2 and a roll of 6.5, index 0 is passed
					// (roll becomes 1.5) and index 1 is chosen. If float rounding leaves the roll
					// above every weight, all 18 entries are passed and nothing drops.
					this.roll = UnityEngine.Random.Range(0.0f, this.owner.Data.DropTable.TotalWeight);

					for (int i = 0; i < 18; ++i)
					{
						if (this.owner.Data.DropTable.Weights[i] < this.roll)
						{
							this.roll -= this.owner.Data.DropTable.Weights[i];
						}
						else
						{
							// Only the first qualifying pick in the ice dungeon, for indices 1..9
							// and this role, gets the second argument 4; later picks use -1.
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
						// Weight 0 is taken out of the total and the loop starts at 1, so index 0
						// can never be chosen for this role in boss mode.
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
						// Other roles in boss mode drop index 0 on each successful roll.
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
					// Rank and event modes make all their drops in the first step, so their
					// per-index loop ends at once.
					break;
				}

				// Reached only after a drop attempt that was not skipped.
				this.current = new WaitForSeconds(0.2f);
				// If Dispose ran, the state stays -1, so the wait is still yielded but the next
				// MoveNext returns false.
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

		/// <summary>
		/// The routine keeps its progress in fields and cannot restart.
		/// </summary>
		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			this.disposed = true;
			// Makes any later MoveNext fall into the final else and return false.
			this.state = -1;
		}
	}

	public enum FacingDirection
	{
		/// <summary>
		/// Each alias below compares equal to one of these three values.
		/// </summary>
		Left = -1, None = 0, Right = 1,
		Backward = Left, Forward = Right, LEFT = Left, RIGHT = Right, L = Left, R = Right, N = None,
		left = Left, right = Right, eD_Left = Left, eD_Right = Right, Player1 = Right, Enemy = Left
	}

	// Variant0..8 are the declared roles; the other names are the ones the pieces use for them
	// (hunt monsters are set up as Puppet, bosses as Boss).
	public enum CharacterRole
	{
		Player = 0, Boss = 1, Golden = 2, Monster = 3, Elite = 4, Pet = 5, Mirror = 6, Skeleton = 7, Object = 8,
		// The role _ApplyDamage leaves at full HP; no spawner gives it.
		Immortal = 9,
		/// <summary>
		/// Variant0 restarts at 0 and counts up, so in MoveNext Variant1 is Boss, Variant2 Golden
		/// and Variant4 Elite; Immortal has no Variant alias.
		/// </summary>
		Variant0 = 0, Variant1, Variant2, Variant3, Variant4, Variant5, Variant6, Variant7, Variant8,
		PLAYER = Player, player = Player, eT_Player = Player, TYPE_PLAYER = Player, User = Player, SELECT = Player,
		HUMAN = Player, NONE = Player,
		// ENEMY is the boss whose death _Kill reports with EVENT_NotifyBossDie.
		BOSS = Boss, ENEMY = Boss, boss = Boss, eT_BOSS = Boss, TYPE_BOSS = Boss, MiniBoss = Boss, MiddleBoss = Boss, LEGEND_HELL = Boss, HELL = Boss, EXTRA = Boss,
		// The spawner's enemies (InitPuppet: Puppet) are monsters; the gold puppet and summons (InitPuppetGold,
		// InitSummon: PUPPET) are the treasure role the auto hero leaves alone.
		Treasure = Golden, Bonus = Golden, enemy3 = Golden, PUPPET = Golden, TYPE_PUPPET = Golden,
		Puppet = Monster, MONSTER = Monster, TYPE_MONSTER = Monster, NORMAL = Monster,
		SUB_ENEMY = Monster, MINION = Monster, DEFMONSTER = Monster, POINT = Monster, Hit = Monster, CHASER = Monster, Temporary = Monster, enemy2 = Monster,
		ELITE = Elite, elite = Elite, TYPE_ELITE = Elite, EliteMonster = Elite, CHAMPION = Elite, enemy1 = Elite,
		PetMonster = Pet, BossPet = Pet, PetGuardian = Pet, Guardian = Pet, guardianPawn = Pet, COMPANION = Pet,
		MIRROR = Mirror, eT_PlayerMirror = Mirror, eT_Mirror = Mirror, TYPE_NETPLAYER = Mirror,
		eT_PlayerSkeleton = Skeleton, Summon = Skeleton, SUMMON = Skeleton, helper = Skeleton,
		OBJECT = Object, DEFENCE_TYPE = Object, TYPE_DEFENSE_TARGET = Object, Higgs = Object, Totem = Object, heal = Object, Npc = Object, DUMMY = Object, Unknown = Object,
		RC_GREEN = Object, RC_RED = Object, RC_RANSEN = Object, RC_BLACK = Object, enemybullet = Object, enemy4 = Object
	}

	[Flags]
	public enum ActionFlags
	{
		/// <summary>
		/// Each base value is a single bit, so states combine with | and test with &amp;; IDLE is
		/// the empty set. Bits 16384 to 131072 are not used.
		/// </summary>
		IDLE = 0, JUMP = 1, CROUCH = 2, MOVE = 4, DROP_DOWN = 8, BLOCK = 16, QUICK_ATTACK = 32, ATTACK = 64, ROLLING_ATTACK = 128,
		SPRINT = 256, CAST = 512, SKILL_1 = 1024, SKILL_2 = 2048, SKILL_3 = 4096, THROW_OFF = 8192, THROW_MAIN = 262144, CONSUME = 524288, HURT = 1048576,
		Idle = IDLE, jump = JUMP, Jump = JUMP, DOWNJUMP = DROP_DOWN, attack = ATTACK, Attack = ATTACK, skill = CAST, SKILL_SEAMLESS = CAST, SUPERHERO = SPRINT,
		Skill1 = SKILL_1, Skill2 = SKILL_2, Skill3 = SKILL_3, SKILL_A = SKILL_1, SKILL_B = SKILL_2, SKILL_C = SKILL_3,
		/// <summary>
		/// These weapon aliases reuse action bits, so a weapon type tested as a flag matches the
		/// action with the same bit.
		/// </summary>
		WEAPONTYPE1 = QUICK_ATTACK, WEAPONTYPE2 = ROLLING_ATTACK, WEAPONTYPE3 = THROW_MAIN, WEAPONTYPE4 = THROW_OFF, WEAPONTYPE5 = CONSUME, WEAPONTYPE6 = BLOCK
	}

	// Weapon categories as in the monster_weapontype table (staff 1, sword 2, bow 3, dagger 4).
	public enum WeaponKind2
	{
		None = 0, Staff = 1, Sword = 2, Bow = 3, Dagger = 4, Fist = 5,
		STAFF = Staff, Wand = Staff, WAND = Staff, Magic = Staff, MAGIC = Staff, MAGICAL = Staff, WIZARD = Staff, TOME = Staff, PENCIL = Staff,
		SWORD = Sword, Melee = Sword, melee = Sword, SWING = Sword, SPEAR = Sword, GUARD = Sword, ROLLING = Sword, DRAGON = Sword,
		BOW = Bow, ARROW = Bow, ARCHERS = Bow, DISTANT = Bow, Rifle = Bow, Homing = Bow, BALL = Bow,
		/// <summary>
		/// The dungeon names map to None and carry no weapon category.
		/// </summary>
		THROW = Dagger, Normal_Dungeon = None, EventDungeon = None, EliteDungeon = None
	}
}
