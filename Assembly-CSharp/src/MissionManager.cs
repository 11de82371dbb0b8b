/*
 * Keeps one current mission, replaces it on request with a mission built from a random entry among
 * table indexes 0 to 22, and forwards progress updates to it. Each new mission takes its table
 * info, then rolls its condition value and its reward.
 */
using UnityEngine;

public partial class MissionManager : MonoBehaviour
{
	private static MissionManager instance ;
	private Mission currentMission ;

 	/// <summary>
 	/// The argument must be a MissionUpdateArgs or the cast throws; updates arriving while no
 	/// mission is set are dropped.
 	/// </summary>
 	void OnUpdateMissionInfo( object x )
	{			
		MissionUpdateArgs info = ( MissionUpdateArgs ) x ;		
		if ( currentMission != null )
		{
			 currentMission.UpdateInfo( info.MissionId , info.Amount );			 
		}
	}

 	public Mission GetRandomMissionInfo()	
	{
		int index = 0 ;	
		int current_index = -1 ;
		
		if ( currentMission != null ) 	current_index = currentMission.Info.Code ;
		
		// Random.Range with ints excludes the upper bound, so draws fall in 0 to 22; after 23
		// draws with none usable the method returns null.
		for ( int to_skip = 0 ; to_skip < 23 ; to_skip ++ )
		{
			index = Random.Range( 0 , 23 ) ;
            
            if ( current_index == index ) continue ;
            
            // The field is overwritten even by a null result, so a failed draw clears the current
            // mission.
            currentMission = CreateMissionInfo( index ) ;
            
			if ( currentMission != null ) return currentMission ;
		}
		
		return null ;
		
	}

	public Mission GetMissionInfo()	{ return currentMission ;							}

 	private Mission CreateMissionInfo( int index )
	{
		Mission ret = null ;
		GameDataTables . MissionInfo info = GameDataTables . Instance . GetMissionInfo( index ) ;
		
		// The mission class is chosen by the entry's Code, not by the index it was fetched with.
		switch ( info . Code )
		{
			case 0 :	ret = new DescriptionTextBuilder() ;	break ;
			case 1 :	ret = new DetailTextBuilder() ;	break ;
			case 2 :	ret = new LegTextBuilder() ;	break ;
			case 3 :	ret = new LowRangeRoller() ;	break ;
			case 4 :	ret = new MissionKind4() ;	break ;
			case 5 :	ret = new MissionKind5() ;	break ;
			case 6 :	ret = new MissionKind6() ;	break ;
			case 7 :	ret = new MissionKind7() ;	break ;
			case 8 :	ret = new MissionKind8() ;	break ;
			case 9 :	ret = new MissionKind9() ;	break ;
			case 10 :	ret = new MissionKind10() ;	break ;
			case 11 :	ret = new MissionKind11() ;	break ;
			case 12 :	ret = new MissionKind12() ;	break ;
			case 13 :	ret = new MissionKind13() ;	break ;
			case 14 :	ret = new MissionKind14() ;	break ;
			case 15 :	ret = new IntRandomConditions() ;	break ;
			case 16 :	ret = new ChanceRandomConditions() ;	break ;
			case 17 :	ret = new MissionKind17() ;	break ;
			case 18 :
				// This is the only case that yields no mission: kind 18 is skipped when the game
				// options disable it.
				if ( GameContext . Options . IsKind18Disabled )	return null ;
				ret = new MissionKind18() ;
				break ;
			case 19 :	ret = new MissionKind19() ;	break ;
			case 20 :	ret = new MissionKind20() ;	break ;
			case 21 :	ret = new MissionKind21() ;	break ;
			case 22 :	ret = new DescribedRandomCondition() ;	break ;
		}
	
		ret . Info = info ;
		ret . RandomConditionValue() ;
		ret . RandomReward() ;
		
		return ret ;		
	}
}
