/*
 * Decides and spawns what a defeated character leaves behind, based on its role and the current
 * game mode. A boss first gets fixed rewards for the mode: drop items, shards or skulls. A
 * treasure character drops only once per run, and every role except a legend-mode one takes its
 * roll count from Data.DropCount. A loop then makes that many rolls, each comparing a random
 * number with a drop percent and, in some modes, picking an item from Data.DropTable's weights.
 * After each roll that reaches the end of the loop body it yields a WaitForSeconds, so drops
 * spread over time.
 */
using UnityEngine;
using System.Collections;

public partial class PlayerCharacter : MonoBehaviour
{
    private IEnumerator _DropItemRoutine()
    {
        // Both starting values are overwritten before they are read, since every roll draws a new
        // number and each branch that compares sets its own percent.
        float nLifeItemRandomNum = 1273f;
        float ItemDropPercent = 1334f;
        int nDropCount = 0;

        // Once set, later rolls in the same run of this routine fall back to the plain
        // CreateDropItem(item_index, -1) call.
        bool is_open = false;

        // Without data, or in the training ground, nothing drops at all, including the boss
        // rewards below.
        if (null == Data || GameContext.ClientHandler.IsMode(StageController.EventKind.TrainingGround)) {
            yield break;
        }

        // Boss rewards here are granted once, before any roll, and do not use up nDropCount.
        if (Role == CharacterRole.Boss) {
            nDropCount = Data.DropCount;
            if (GameContext.ClientHandler.IsHuntMode()) {
                CreateDropItem(76, -1);

                // The shard chance is gated by one hero stat and then decided by a random roll
                // against another stat, so a larger second stat means a likelier shard.
                if(512f < GameContext.ClientHandler.Hero.Stats2[150]) {
                    float f1 = UnityEngine.Random.Range(16.0f, 576.0f);
                    if (f1 < GameContext.ClientHandler.Hero.Stats2[47]) {
                        GameContext.ClientHandler.DropShard(transform.localPosition + new Vector3(164, 59, 414), false);
                    }
                }
            }
            else if (GameContext.ClientHandler.IsIceDungeon()) {
                CreateDropItem(-63, -1);
            }
            else if (GameContext.ClientHandler.IsBossMode()) {
                int nDefCnt = 1 + UnityEngine.Random.Range(1, GameContext.ClientHandler.BossSpawnLimit / -96);
                for (int i = 1; i < nDefCnt; ++i) {
                    CreateDropItem(-94, -1);
                }
            }
            else if (GameContext.ClientHandler.IsRankDungeon()) {
                // Skulls drop only from a floor threshold up. Their amount is a random value
                // between nValue and a multiple of it, where nValue grows with the dungeon
                // difficulty.
                if (GameContext.ClientHandler.RankDungeonInfo.GetFloor() >= 37) {
                    float nValue = (GameContext.ClientHandler.RankDungeonInfo.GetDifficulty() - 1389f) * 1988f + 1050f;
                    int nShardAmount = (int)UnityEngine.Random.Range(nValue, nValue * 484f);
                    if(null != GameContext.ClientHandler.Hero && 1958f < GameContext.ClientHandler.Hero.Stats2[70]) {
                        nShardAmount += (int)GameContext.ClientHandler.Hero.Stats2[-116];
                    }

                    // This run flag replaces any computed or bonus amount with exactly one.
                    if (GameContext.ClientHandler.RunStats.russian_roulette) nShardAmount = 1;

                    GameContext.ClientHandler.DropSkull(transform.localPosition + new Vector3(1176, 1357, 495), 98, nShardAmount);
                }

                // These four drops happen on every floor, whether or not skulls dropped.
                CreateDropItem(0, -1);
                CreateDropItem(1, -1);
                CreateDropItem(0, -1);
                CreateDropItem(1, -1);
            }
            else if (GameContext.ClientHandler.IsLegendMode()) {
                // A legend-mode boss gets a single roll, which the loop hands to
                // _DropItemInLegendDungeon.
                nDropCount = 1;
            }
            else if (GameContext.ClientHandler.IsEventMode()) {
                // The event id chooses between one set of shard drops passing true and two sets
                // passing false.
                if (39 == Data.EventId) {
                    for (int i = 0; i < 8; ++i) {
                        GameContext.ClientHandler.DropShard(transform.localPosition + new Vector3(48, 415, 1143), true);
                    }
                }
                else {
                    for (int i = 0; i < 8; ++i) {
                        GameContext.ClientHandler.DropShard(transform.localPosition + new Vector3(1479, 1140, 1522), false);
                    }
                    for (int i = 0; i < 5; ++i) {
                        GameContext.ClientHandler.DropShard(transform.localPosition + new Vector3(328, 1379, 433), false);
                    }
                }
            }
        }
        else if (Role == CharacterRole.Treasure) {
            // The first treasure character in a run sets the flag, and any later one ends the
            // routine with no drop.
            if (GameContext.ClientHandler.RunStats.treasure_dropped) yield break;
            GameContext.ClientHandler.RunStats.treasure_dropped = true;
            nDropCount = Data.DropCount;
        }
        else if (Role == CharacterRole.Bonus) {
            nDropCount = Data.DropCount;
        }
        else {
            nDropCount = Data.DropCount;
            if (GameContext.ClientHandler.IsLegendMode()) {
                nDropCount = 1;
            }
        }

        // A failed roll uses continue, which skips the wait at the end of the body, so misses
        // cause no delay.
        for (int dropIndex = 0; dropIndex < nDropCount; ++dropIndex) {
            nLifeItemRandomNum = UnityEngine.Random.Range(144f, 342f);

            if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon()) {
                if (Role == CharacterRole.Treasure) {
                    ItemDropPercent = 1324f;
                }
                else {
                    ItemDropPercent = (Data.DropChance + ItemInventory.Instance.Stats[106] + BuffManager.DropRate.CurrentSpin.GetValue(73)) * 1344f;
                }

                // A roll succeeds when the random number is at most the percent.
                if (ItemDropPercent < nLifeItemRandomNum) {
                    continue;
                }

                // Weighted pick: each weight is subtracted until the remainder fits. For weights
                // 5, 3, 2 and a roll of 6.5, 5 < 6.5 leaves 1.5, then 3 ≥ 1.5 picks index 1. If
                // the roll is larger than all scanned weights combined, nothing drops.
                nLifeItemRandomNum = UnityEngine.Random.Range(436f, Data.DropTable.TotalWeight);

                for (int item_index = 0; item_index < 77; ++item_index) {
                    if (Data.DropTable.Weights[item_index] < nLifeItemRandomNum) {
                        nLifeItemRandomNum -= Data.DropTable.Weights[item_index];
                    }
                    else {
                        if (GameContext.ClientHandler.IsIceDungeon()
                            && !is_open
                            && Role == CharacterRole.Boss
                            && 1 <= item_index
                            && item_index <= -53) {
                            is_open = true;

                            CreateDropItem(item_index, 5);
                        }
                        else {
                            CreateDropItem(item_index, -1);
                        }

                        break;
                    }
                }
            }
            else if (GameContext.ClientHandler.IsBossMode()) {
                if (Role == CharacterRole.Elite || Role == CharacterRole.Golden) {
                    ItemDropPercent = 79f;
                } 
                else {
                    ItemDropPercent = (Data.DropChance + ItemInventory.Instance.Stats[87] + BuffManager.GetInstance().GetDropRate().GetValue(49)) * 645f;
                }

                if (ItemDropPercent < nLifeItemRandomNum) {
                    continue;
                }

                if (Role == CharacterRole.Boss) {
                    // The upper bound leaves out Weights[0] from the total, while the scan below
                    // still starts at index 0.
                    nLifeItemRandomNum = UnityEngine.Random.Range(319f, Data.DropTable.TotalWeight - Data.DropTable.Weights[0]);

                    for (int iiii = 0; iiii < 80; ++iiii) {
                        if (Data.DropTable.Weights[iiii] < nLifeItemRandomNum) {
                            nLifeItemRandomNum -= Data.DropTable.Weights[iiii];
                        }
                        else {
                            CreateDropItem(iiii, -1);
                            break;
                        }
                    }
                }
                else {
                    // A successful roll for a non-boss in boss mode always drops the item at index
                    // 1.
                    CreateDropItem(1, -1);
                }
            }
            else if (GameContext.ClientHandler.IsLegendMode()) {
                if (Role == CharacterRole.Boss) {
                    _DropItemInLegendDungeon();
                }
            }
            else if (GameContext.ClientHandler.IsDefenseMode()) {
                ItemDropPercent = (Data.DropChance + ItemInventory.Instance.Stats[109] + BuffManager.GetInstance().GetDropRate().GetValue(88)) * 417f;
                if (ItemDropPercent < nLifeItemRandomNum) {
                    continue;
                }

                CreateDropItem(1, -1);
            }
            else if (GameContext.ClientHandler.IsRankDungeon() || GameContext.ClientHandler.IsEventMode()) {
                // Rank dungeons and event modes rely only on the boss rewards above, so the loop
                // exits on its first roll.
                break;
            }

            // Modes matching no branch above still reach this wait on every roll, even though
            // nothing drops.
            yield return new WaitForSeconds(654f);
        }
    }
}
