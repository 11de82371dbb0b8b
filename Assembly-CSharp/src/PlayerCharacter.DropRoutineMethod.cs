/*
 * Coroutine that spawns the loot a defeated character leaves, chosen by the current game mode and
 * the character's Role. A first pass gives fixed or mode-specific drops and sets how many random
 * rolls follow. A second pass makes those rolls, each checked against a drop chance and then
 * resolved by a weighted pick over Data.DropTable, pausing between drops. The routine reads and
 * writes shared state on GameContext.ClientHandler, including RunStats.UniqueDropDone, which
 * limits HELL drops to one per run.
 */
using UnityEngine;
using System.Collections;


public partial class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Runs as a coroutine so that successive drops are spaced out in time. It does nothing when
    /// Data is null or the FreeFight mode is active.
    /// </summary>
    IEnumerator DropRoutine()
    {
        // Declared here because the loop below reuses it both for the chance roll and for the
        // weighted slot pick.
        float roll = -1f;
        float chance = 5;
        int dropCount = 1;
        // Local to one call, so the gold-key variant in the ice dungeon can happen at most once
        // per defeated character.
        bool iceDropDone = false;
        if (this.Data != null && false == GameContext.ClientHandler.IsMode(StageController.EventKind.FreeFight) )
        {
            if( this.Role == CharacterRole.NORMAL )
            {
                dropCount = 1;
                if( GameContext.ClientHandler.IsHuntMode() )
                {
                    this.CreateDropItem( FDef.ITEM_ID_BRONZE_KEY, -1 );
                    if( 51f < GameContext.ClientHandler.Hero.Stats2.me( 51 ) )
                    {
                        // The int overload of Random.Range excludes its maximum, so this gives 0
                        // to 99. That is then compared against a Hero stat value.
                        chance = UnityEngine.Random.Range(0, 100);
                        if( GameContext.ClientHandler.Hero.Stats2.me( 34 ) > chance )
                        {
                            GameContext.ClientHandler.performaceSpawnMetal( transform.localPosition + new Vector3(0,0,0), false );
                        }
                    }
                }
                else if( GameContext.ClientHandler.IsIceDungeon() )
                {
                    this.CreateDropItem( FDef.ITEM_ID_BRONZE_COIN, -1 );                    
                }
                else if( GameContext.ClientHandler.IsBossMode() )
                {
                    // Integer division first: with BossSpawnLimit 45, 45/15 = 3 and Range(0,3)
                    // gives 0..2, so 1 to 3 drops. Below 15 the range is (0,0), which returns 0,
                    // so there is always at least one drop.
                    int count=1 + UnityEngine.Random.Range(0, GameContext.ClientHandler.BossSpawnLimit/15);
                    for( int k=0;k<count;k++ )
                    {
                        this.CreateDropItem( FDef.ITEM_ID_LILI_FIRE, -1 );
                    }
                }
                else if( GameContext.ClientHandler.IsRankDungeon() )
                {
                    if( 1 <= GameContext.ClientHandler.RankDungeonInfo.bt() )
                    {
                        // The float Range includes both ends. With bt() = 2, v1 = 1*37+17 = 54, so
                        // tg falls between 54 and 1998 before it is truncated to int.
                        float v1 = (GameContext.ClientHandler.RankDungeonInfo.bt()-1)*37.0f+17.0f;
                        int tg = (int)UnityEngine.Random.Range(v1,37.0f*v1);
                        if(null != GameContext.ClientHandler.Hero && 51 < GameContext.ClientHandler.Hero.Stats2.me(85) )
                        {
                            tg += (int)GameContext.ClientHandler.Hero.Stats2.me(98);
                        }
                        // When ReducedReward is set, the money drop still spawns, but with amount 0.
                        if( GameContext.ClientHandler.RunStats.ReducedReward ) tg = 0;
                        GameContext.ClientHandler.performanceDropRankMoney(this.transform.localPosition + new Vector3(0,0,0),1183,tg);
                    }
                    this.CreateDropItem( FDef.ITEM_ID_ROGUE_KEY, -1 );
                    this.CreateDropItem( FDef.ITEM_ID_BASIC_BAG, -1 );
                    this.CreateDropItem( FDef.ITEM_ID_ROGUE_KEY, -1 );
                    this.CreateDropItem( FDef.ITEM_ID_BASIC_BAG, -1 );
                }
                else if( GameContext.ClientHandler.IsLegendMode() )
                {
                    // Legend mode sets its roll count here. The loop below then calls the
                    // legend-specific drop once per iteration.
                    dropCount = this.Data.DropCount;
                }
                else if( GameContext.ClientHandler.IsEventMode() )
                {
                    if( this.Data.joq == FDef.ITEM_ID_MAOZI_KEY )
                    {
                        for( int k=0;k<5;k++ )
                        {
                            GameContext.ClientHandler.performaceSpawnMetal( transform.localPosition + new Vector3(0,0,0), false );
                        }
                        for( int k=0;k<1;k++ )
                        {
                            GameContext.ClientHandler.performaceDropHalloweenMoney(transform.localPosition + Misc.GetRandomV3_xz(),false);
                        }
                    }
                    else
                    {
                        // Every non-matching event drop gets eight shard drops and one pumpkin
                        // coin, each at a random xz offset.
                        for( int k=0;k<8;k++ )
                        {
                            GameContext.ClientHandler.DropShard(transform.localPosition + Misc.GetRandomV3_xz(),false);
                        }
                        for( int k=0;k<1;k++ )
                        {
                            GameContext.ClientHandler.DropPumpkinCoin(transform.localPosition + Misc.GetRandomV3_xz(),false);
                        }
                    }
                }
            }
            else if( this.Role == CharacterRole.HELL )
            {
                // A HELL monster drops only once per run. The first kill sets UniqueDropDone, and later HELL
                // kills exit here with no drops at all.
                if( GameContext.ClientHandler.RunStats.UniqueDropDone )
                {
                    yield break;
                }
                GameContext.ClientHandler.RunStats.UniqueDropDone = true;
                dropCount = this.Data.DropCount;
            }
            else if( this.Role == CharacterRole.EXTRA )
            {
                // EXTRA characters get three more rolls than their data lists.
                dropCount = this.Data.DropCount+3;
            }
            else
            {
                dropCount = this.Data.DropCount;
                if( GameContext.ClientHandler.IsLegendMode() )
                {
                    // Non-NORMAL roles outside the HELL and EXTRA branches get no random rolls in
                    // legend mode.
                    dropCount=0;
                }
            }
            
            // Each iteration is one independent roll. A failed chance uses continue, which skips
            // the 1.4-second wait, so only successful iterations are delayed.
            for( int dropIndex=0;dropIndex<dropCount;dropIndex++ )
            {
                // Int overload, giving 0 to 999, so chance is effectively out of 1000.
                roll = UnityEngine.Random.Range(0, 1000);
                if( GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() )
                {
                    if( this.Role == CharacterRole.LEGEND_HELL )
                    {
                        chance = 101;
                    }
                    else
                    {
                        // The chance is additive: item drop rate, plus a bonus for the role's
                        // grade, plus the Hero's item power.
                        chance = this.Data.ItemDropRate + FDef.GetMonsterGradeRate(this.Role) + GameContext.ClientHandler.Hero.GetItemPower() ;
                    }
                    if( chance >= roll )
                    {
                        // Weighted pick: subtract each slot's weight until the roll fits. With
                        // TurnRates {30,50,20} and roll 65, 65 > 30 leaves 35, and 35 <= 50
                        // selects slot 1. If the roll exceeds the sum of all DROP_ITEM_MAX_COUNT
                        // weights, no item is created.
                        roll = UnityEngine.Random.Range(0, this.Data.DropTable.RunSpeed);
                        for( int j=0;j<FDef.DROP_ITEM_MAX_COUNT;j++ )
                        {
                            if( this.Data.DropTable.TurnRates[j] < roll )
                            {
                                roll-=this.Data.DropTable.TurnRates[j];
                                continue;
                            }
                            // In the ice dungeon, the first NORMAL-role pick landing in slots 0 to
                            // 2 passes ITEM_ID_GOLD_KEY as the second argument. Later picks use
                            // -1.
                            if( GameContext.ClientHandler.IsIceDungeon() && false == iceDropDone && this.Role == CharacterRole.NORMAL && (0 <= j && j <= 2) )
                            {
                                iceDropDone = true;
                                this.CreateDropItem( j,FDef.ITEM_ID_GOLD_KEY );
                            }
                            else
                            {
                                this.CreateDropItem( j,-1 );
                            }
                            break;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if( GameContext.ClientHandler.IsBossMode() )
                {
                    if( this.Role == CharacterRole.NORMAL || this.Role == CharacterRole.POINT )
                    {
                        // NORMAL and POINT roles in boss mode use a fixed chance instead of the
                        // additive formula.
                        chance=100;
                    }
                    else
                    {
                        chance = this.Data.ItemDropRate + FDef.GetMonsterGradeRate(this.Role) + GameContext.ClientHandler.Hero.GetItemPower();
                    }
                    if( chance >= roll )
                    {
                        if( this.Role == CharacterRole.NORMAL )
                        {
                            // Same weighted walk as above, but the roll's upper bound is reduced
                            // by slot 0's weight. The walk still starts at slot 0.
                            roll=UnityEngine.Random.Range(0, this.Data.DropTable.RunSpeed - this.Data.DropTable.TurnRates[0]);
                            for( int j=0;j<FDef.DROP_ITEM_MAX_COUNT;j++ )
                            {
                                if( this.Data.DropTable.TurnRates[j] < roll )
                                {
                                    roll-=this.Data.DropTable.TurnRates[j];
                                    continue;
                                }
                                this.CreateDropItem( j,-1 );
                                break;
                            }
                        }
                        else
                        {
                            // Non-NORMAL roles that pass the chance drop a bronze key instead of a
                            // table item.
                            this.CreateDropItem( FDef.ITEM_ID_BRONZE_KEY,-1 );
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if( GameContext.ClientHandler.IsLegendMode() )
                {
                    if( this.Role == CharacterRole.NORMAL )
                    {
                        // Only NORMAL characters drop here. Other roles still reach the wait below
                        // on every iteration.
                        this._DropItemInLegendDungeon();
                    }
                }
                else if( GameContext.ClientHandler.IsDefenseMode() )
                {
                    // In defense mode, a success always yields the same item, with no table pick.
                    chance = this.Data.ItemDropRate + FDef.GetMonsterGradeRate(this.Role) + GameContext.ClientHandler.Hero.GetItemPower();
                    if( chance >= roll )
                    {
                        this.CreateDropItem( FDef.ITEM_ID_MAGIC_CRITICAL_KEY,-1 );
                    }
                    else
                    {
                        continue;
                    }
                }
                else if( GameContext.ClientHandler.IsRankDungeon() || GameContext.ClientHandler.IsEventMode() )
                {
                    // Rank dungeon and event drops were already made in the first pass, so the
                    // loop ends before any roll is used.
                    break;
                }
                // This pause runs after each iteration that reached it, spreading multiple drops
                // over time.
                yield return new WaitForSeconds(1.4f);
            }
        }
    }
}
