public partial class GameDataTables {
    /// <summary>
    /// Plain data holder with public fields and no behaviour. Its string fields start as
    /// string.Empty rather than null, and its numeric fields start at zero, so a new instance can
    /// be read before any field is assigned.
    /// </summary>
    public class ItemTemplate {
        public int Id;

        public int Level;

        public string Name = string . Empty;

        public string Description = string . Empty;

        public string IconName = string . Empty;

        public int Category = 0;

        public float Power = 0f;

        public float Weight = 0f;

        public float Rate = 0f;

        public string Tooltip = string . Empty;

    }

    /// <summary>
    /// Plain data holder. Percent starts at 100 while Grade, MinLevel and MaxLevel start at zero.
    /// </summary>
    public class UpgradeRule {
        public int Grade;

        public int MinLevel;

        public int MaxLevel;

        public float Percent = 100f;

    }

    public delegate int IndexMapper(
      int X);

    /// <summary>
    /// Plain data holder whose Text starts as string.Empty rather than null.
    /// </summary>
    public class MissionInfo {
        public int Code;

        public string Text = string . Empty;

    }

    /// <summary>
    /// Appends a fixed set of modifiers: seven to AttributeValuesA, six to AttributeValuesB and six
    /// to AttributeValuesC. The lists are never cleared here, so a second call appends the same
    /// entries again. Kind 45 appears in both the A and C groups with the same range.
    /// </summary>
    private void LoadLegendAttrInfo () {
        // attr is pointed at a fresh ItemModifier before every Add, so each list entry is a
        // separate object and changing one later does not affect another.
        ItemModifier attr = new ItemModifier ();
        attr.Kind = 52;
        attr.MinValue = 0.05f;
        attr.MaxValue = 0.1f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 54;
        attr.MinValue = 0.05f;
        attr.MaxValue = 0.1f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 53;
        attr.MinValue = 0.05f;
        attr.MaxValue = 0.1f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 56;
        attr.MinValue = 0.05f;
        attr.MaxValue = 0.1f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 57;
        attr.MinValue = 0.05f;
        attr.MaxValue = 0.15f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 7;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.2f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 45;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.2f;
        attr.Tier = 3;
        AttributeValuesA.Add (attr);

        // Entries from here go to AttributeValuesB. The first keeps tier 3, and the rest use tier
        // 0 with much wider ranges, such as 10 to 105.
        attr = new ItemModifier ();
        attr.Kind = 17;
        attr.MinValue = 0.01f;
        attr.MaxValue = 0.03f;
        attr.Tier = 3;
        AttributeValuesB.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 9;
        attr.MinValue = 10f;
        attr.MaxValue = 70f;
        attr.Tier = 0;
        AttributeValuesB.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 18;
        attr.MinValue = 10f;
        attr.MaxValue = 105f;
        attr.Tier = 0;
        AttributeValuesB.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 19;
        attr.MinValue = 10f;
        attr.MaxValue = 105f;
        attr.Tier = 0;
        AttributeValuesB.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 20;
        attr.MinValue = 10f;
        attr.MaxValue = 105f;
        attr.Tier = 0;
        AttributeValuesB.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 21;
        attr.MinValue = 10f;
        attr.MaxValue = 105f;
        attr.Tier = 0;
        AttributeValuesB.Add (attr);

        // Entries from here go to AttributeValuesC.
        attr = new ItemModifier ();
        attr.Kind = 45;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.2f;
        attr.Tier = 3;
        AttributeValuesC.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 70;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.4f;
        attr.Tier = 3;
        AttributeValuesC.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 46;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.4f;
        attr.Tier = 3;
        AttributeValuesC.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 47;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.4f;
        attr.Tier = 3;
        AttributeValuesC.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 48;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.4f;
        attr.Tier = 3;
        AttributeValuesC.Add (attr);

        attr = new ItemModifier ();
        attr.Kind = 49;
        attr.MinValue = 0.1f;
        attr.MaxValue = 0.4f;
        attr.Tier = 3;
        AttributeValuesC.Add (attr);

    }

    /// <summary>
    /// Sorts by item.Tier and records that number, not the item or the index, in the first category
    /// list whose predicate accepts it. The checks run in a fixed order, so a value accepted by
    /// several predicates lands only in the earliest one. A value that no predicate accepts is not
    /// recorded anywhere.
    /// </summary>
    private void ClassifyItem(
      int index ,
      ItemData item ) {
        int metaPropertyType = item.Tier;
        if ( IsWeapon ( metaPropertyType ) ) {
            WeaponIds.Add ( metaPropertyType );
        }
        else
        if ( IsSub ( metaPropertyType ) )
        {
            SubWeaponIds.Add ( metaPropertyType );
        }
        else
        if ( IsProtectiveGear( metaPropertyType ) )
        {
            ArmorItemIds.Add ( metaPropertyType );
            // The belt test is reached only for protective gear, so a belt is stored in both
            // ArmorItemIds and BeltIds.
            if ( IsBelt ( metaPropertyType ) ) {
                BeltIds.Add ( metaPropertyType );
            }
        }
        else
        if ( IsAccessory ( metaPropertyType ) ) {
            AccessoryIds.Add ( metaPropertyType );
        }
        else
        if ( IsCostume ( metaPropertyType ) ) {
            CostumeIds.Add ( metaPropertyType );
        }
        else
        if ( IsMaterial ( metaPropertyType ) ) {
            MaterialIds.Add ( metaPropertyType );
        }

    }

    /// <summary>
    /// Bosses and elites use GetLocalizeString with DebugTag appended; everyone else uses
    /// GetLocalizeString alone.
    /// </summary>
    public string GetCharacterDisplayName ( CharacterStats stats ) {
        // Both branches use stats.Portrait as the localization key. DebugTag is appended as raw
        // text and is not passed through localization.
        if ( stats.IsBoss || stats.IsElite ) {
            return  GameContext . GetLocalizeString ( stats.Portrait ) +  stats . DebugTag;
        }

        return GameContext.GetLocalizeString(stats.Portrait );

    }

    public float GetRandomAttrValueMax ( float atkDmgAdd ,   float level ,   float MaxTH ,   float LevelTH ) {
        float num = 0f;
        if ( 200 <= GameContext . Options . RewardStage )
        {
            num += 0.06f;
        }

        if ( 300 <= GameContext . Options . RewardStage )
        {
            num += 0.06f;
        }

        if ( 400 <= GameContext . Options . RewardStage )
        {
            num += 0.06f;
        }

        if ( 500 <= GameContext . Options . RewardStage )
        {
            num += 0.064f;
        }

        if ( 600 < GameContext . Options . RewardStage )
        {
            num += 0.18f;
            num += ( GameContext . Options . RewardStage - 540 ) * 0.0016f;
        }
        else
        {
            if ( 510 <= GameContext . Options . RewardStage )
            {
                num += ( GameContext . Options . RewardStage - 500 ) * 0.0018f;
            }
            if ( 550 <= GameContext . Options . RewardStage )
            {
                num += ( GameContext . Options . RewardStage - 540 ) * 0.0016f;
            }
        }

        // The return value is MaxTH + level * LevelTH + atkDmgAdd. For example, MaxTH 10, level 5,
        // LevelTH 2 and atkDmgAdd 1 give 10 + 10 + 1 = 21.
        float num2 = level * LevelTH;
        return MaxTH + num2 * 1f + atkDmgAdd;
    }

    /// <summary>
    /// Attribute types 22 to 25 each map to a fixed colour, and every other value, negatives
    /// included, falls back to white.
    /// </summary>
    public UnityEngine.Color GetDamageColorByAttr ( int attrtype ) {
        switch ( attrtype )
        {
            case 22 :
            {
                return new UnityEngine.Color ( 1f ,   0.5f ,   0f );
            }

            case 23 :
            {
                return new UnityEngine.Color ( 0f ,   0.65f ,   1f );
            }

            case 24 :
            {
                return new UnityEngine.Color ( 0.5f ,   1f ,   0f );
            }

            case 25 :
            {
                return UnityEngine.Color.yellow;
            }

            default :
            {
                return UnityEngine.Color.white;
            }
        }
    }

    /// <summary>
    /// Linear cap of 500 plus 5 per level, with the level clamped at 600. Level 100 gives 1000,
    /// while 600 and 700 both give 3500. Only the top is clamped, so -10 gives 450.
    /// </summary>
    public int GetUpgradeMainStstsMax ( int nReinLevel ) {
        if ( 600 < nReinLevel )
        {
            nReinLevel = 600;
        }

        return 500 + nReinLevel * 5;
    }

    /// <summary>
    /// Only these three exact rank numbers yield a non-zero count. Every other value returns 0.
    /// </summary>
    public int GetEventSkullCnt ( int RankNum ) {
        if ( 10011 == RankNum )
        {
            return 20;
        }

        if ( 210002 == RankNum )
        {
            return 60;
        }

        if ( 210005 == RankNum )
        {
            return 30;
        }

        return 0;
    }

    /// <summary>
    /// Returns true while the current Unix time is before fCoolTime. After that it stays true for
    /// the rest of the Korean calendar day of fCoolTime, shifted by onceTime - 1 days. The year,
    /// month and day checks run only when that moment is already past. Together they amount to
    /// comparing calendar dates, so a later time on the same day still returns true.
    /// </summary>
    public bool IsInCoolTime ( long fCoolTime ,   int onceTime = 1 ) {
        if ( GameContext . UniversalTimeToUnixTimeStamp( ) < fCoolTime ) {
            return true;
        }

        System.DateTime dateTime = GameContext . UnixTimeStampToKorTime ( fCoolTime );
        System.DateTime korTime = GameContext . GetKorTime ( );
        // onceTime 1 adds nothing, and onceTime 2 extends the window by one extra calendar day.
        // Zero or a negative value skips the shift entirely rather than moving it backwards.
        if ( 0 < onceTime ) {
            dateTime = dateTime.AddDays ( onceTime - 1 );
        }

        // Example: a cool time at 23:00 Korean time with onceTime 1 keeps returning true at 23:30
        // the same day. It turns false only after midnight Korean time, when korTime.Day moves
        // past dateTime.Day.
        if ( dateTime < korTime ) {
            if ( dateTime.Year < korTime.Year ) {
                return false;
            }

            if ( dateTime . Month < korTime . Month ) {
                return false;
            }

            if ( dateTime.Day < korTime.Day ) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Maps difficulty values 1 to 6 to localized text by key. Any other value, including 0,
    /// returns string.Empty without calling the localizer.
    /// </summary>
    public string GetDifficultyString ( StageController.Difficulty difficulty ) {
        switch ( difficulty ) {
            case (StageController.Difficulty)1: {
                return  GameContext . GetLocalizeString ( "Set3" );
            }
            case (StageController.Difficulty)2: {
                return  GameContext . GetLocalizeString ( "InGameObjects/Prefabs/HiggsPosion" );
            }
            case (StageController.Difficulty)3: {
                return  GameContext . GetLocalizeString ( "#MSG_ERROR" );
            }
            case (StageController.Difficulty)4: {
                return  GameContext . GetLocalizeString ( "[00ffff]" );
            }
            case (StageController.Difficulty)5: {
                return GameContext.GetLocalizeString( "SOUND_SILENT" );
            }
            case (StageController.Difficulty)6: {
                return  GameContext . GetLocalizeString ( "00" );
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Only a comma-separated message whose first trimmed field is exactly
    /// "#NOTICE_MSG_MAINTENANCE" is rewritten. Any other input, including one with an empty first
    /// field, comes back unchanged as the original msg. A null msg throws at Split.
    /// </summary>
    public string GetLocalizeMsg ( string msg ) {
        string result = string.Empty;
        string original = msg;
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        string [ ] array = msg.Split ( new char [ ] {
            ","[0]
        });
        if ( string.Empty != array [ 0 ].Trim ( ) ) {
            result = array [ 0 ].Trim ( );
            {
                if ( result.CompareTo ( "#NOTICE_MSG_MAINTENANCE" ) == 0 ) {
                    // The three numbers are read only when there are exactly four fields, and
                    // otherwise stay 0, but the message is still formatted. A non-empty,
                    // non-numeric field makes int.Parse throw FormatException.
                    if ( array.Length == 4 ) {
                        if ( string.Empty != array [ 1 ].Trim ( ) ) {
                            num = int . Parse ( array [ 1 ].Trim ( ) );
                        }

                        if ( string.Empty != array [ 2 ].Trim ( ) ) {
                            num2 = int . Parse ( array [ 2 ].Trim ( ) );
                        }

                        if ( string.Empty != array [ 3 ].Trim ( ) ) {
                            num3 = int . Parse ( array [ 3 ].Trim ( ) );
                        }
                    }
                    System.DateTime korTime = GameContext . GetKorTime ( );
                    System.DateTime localTime = GameContext . GetLocalTime ( );
                    System.TimeSpan timeSpan = new System.TimeSpan ( 0L );
                    // The day is 3 + num and the hour is num2, both in Korean time. An hour
                    // outside 0–23, or a day past the end of the month, makes the DateTime
                    // constructor throw ArgumentOutOfRangeException.
                    System.DateTime dateTime = new System.DateTime ( 2018 ,   6 ,   (3 + num) ,   num2 ,   0 ,   0 ,   0 );
                    timeSpan = localTime - korTime;
                    // Adding localTime - korTime moves the hour into device-local time. Example:
                    // fields "1,10,2" give hour 10 Korean time; on a device one hour behind Korea
                    // it prints 09:00, with 2 and 3 as the last two format arguments.
                    dateTime = dateTime.Add ( timeSpan );
                    original = string.Format ( GameContext . GetLocalizeString( result ) ,   GetDayOfWeekToLocalizeString ( dateTime . DayOfWeek ) ,   dateTime . ToString ( "HH:mm" ) ,   num3 ,   (num3 + 1) );
                }
            }
        }

        return original;
    }

    /// <summary>
    /// Adds to fExp the number of levels gained, as a fraction, when addExp is added to nExp. It
    /// reads the GetPlayerMaxExp values for nlevel - 1 and nlevel as the bounds of the current
    /// level. fExp is accumulated, not reset, so the caller must initialise it.
    /// </summary>
    public void GetExpPercentageOnCurLevel ( int nlevel ,   long nExp ,   long addExp ,   ref float fExp ) {
        long row_ID = GetPlayerMaxExp ( nlevel - 1 );
        long row_ID2 = GetPlayerMaxExp ( nlevel );
        long num3 = 1;
        // Above level 72 no level crossing is handled: the whole addExp is divided by the current
        // span, so fExp can exceed 1 in a single step.
        if ( 72 < nlevel ) {
            fExp = fExp + (float)addExp / (float)( row_ID2 - row_ID );
        }
        else {
            if ( nExp + addExp < row_ID2 ) {
                fExp = fExp + (float)addExp / (float)( row_ID2 - row_ID );
            }
            else {
                // Crossing case, traced: with bounds 100 and 200, nExp 150 and addExp 120,
                // progress is 0.5, so 0.5 is added. num3 = 200 - 100 - 50 = 50 is spent reaching
                // the boundary. The call then recurses at the next level with nExp 200 and addExp
                // 70. If that level spans 200 to 400, it adds 70/200 = 0.35, for a total of 0.85.
                float num4 = (float)( nExp - row_ID ) / (float)( row_ID2 - row_ID );
                fExp = fExp + ( 1f - num4 );
                num3 = row_ID2 - row_ID - ( nExp - row_ID );
                GetExpPercentageOnCurLevel ( nlevel + 1 ,   nExp + num3 ,   addExp - num3 ,   ref fExp );
            }
        }
    }

    /// <summary>
    /// Only IsBoss selects magenta. Elites and everything else get white.
    /// </summary>
    public UnityEngine.Color GetIconColor ( CharacterStats szItemInfo ) {
        if ( szItemInfo.IsBoss ) {
            return UnityEngine.Color.magenta;
        }

        return UnityEngine.Color.white;
    }

    /// <summary>
    /// Tiered reward. Up to level 100 it is 50 + level, for example 1 gives 51 and 100 gives 150.
    /// Levels 101–200 give 150, 201–300 give 200, 301–400 give 250, 401–499 give 300, and 500 or
    /// more gives 1000. Negative levels fall in the first branch, so -60 gives -10.
    /// </summary>
    public int GetLevelUpReward ( int level ) {
        if ( level <= 100 ) {
            return 50 + level;
        }

        if ( level <= 200 ) {
            return 150;
        }

        if ( level <= 300 ) {
            return 200;
        }

        if ( level <= 400 ) {
            return 250;
        }

        if ( level < 500 ) {
            return 300;
        }

        if ( 500 <= level ) {
            return 1000;
        }

        return 0;
    }

    public bool IsCostume ( int metaPropertyType ) {
        // Half-open range: 800000 counts as a costume and 900000 does not.
        return 800000 <= metaPropertyType && metaPropertyType < 900000;
    }

    public int GetSkullContributionUp ( int tType ) {
        // Linear, 197 per step. For example, 3 gives 591.
        return tType * 197;
    }

    /// <summary>
    /// Returns the key string itself and does not localize it, unlike GetDifficultyString. Zones
    /// outside 1–7 get the fallback key.
    /// </summary>
    public string GetZoneDataDesString ( int zoneIdx ) {
        switch ( zoneIdx ) {
            case 1 : {
                return "#ATTR_METEOSKILLKNOCKDOWN";
            }
            case 2 : {
                return "LoadingPanel";
            }
            case 3 : {
                return "\n< ";
            }
            case 4 : {
                return "Invite";
            }
            case 5 : {
                return "#MSG_AFTERDUNGEONCLEAR";
            }
            case 6 : {
                return "uh_ticket_speedup";
            }
            case 7 : {
                return "#RESULTPANEL_DIECOUNT";
            }
        }

        return "K5";
    }

    /// <summary>
    /// Registers item under unitIDX for every level from item.RequiredLevel through item.Count
    /// inclusive, building the per-level dictionary and the per-unit list on first use. Example:
    /// RequiredLevel 3 and Count 5 add it at levels 3, 4 and 5. A RequiredLevel greater than Count
    /// adds nothing. A level outside the bounds of EntriesByLevelB throws.
    /// </summary>
    private void AddHuntItemList(
      int unitIDX ,
      ItemData item ) {
        System.Collections.Generic.List < ItemData > list = null;
        for ( int i = item.RequiredLevel ;   i <= item.Count ;   i++ ) {
            if ( EntriesByLevelB [ i ] == null ) {
                EntriesByLevelB [ i ] = new System.Collections.Generic.Dictionary < int ,   System.Collections.Generic.List < ItemData >>();
                list = new System.Collections.Generic.List < ItemData >();
                list.Add ( item );
                EntriesByLevelB [ i ].Add ( unitIDX ,   list );
            }
            else
            if ( EntriesByLevelB [ i ].TryGetValue ( unitIDX ,   out list ) ) {
                list.Add ( item );
            }
            else
            {
                list = new System.Collections.Generic.List < ItemData >();
                list.Add ( item );
                EntriesByLevelB [ i ].Add ( unitIDX ,   list );
            }
        }
    }

    public int GetSkullAttackBonus ( int tType ) {
        // Linear, 39 per step. For example, 3 gives 117.
        return tType * 39;
    }

    /// <summary>
    /// Types 0 to 4 are localized by key, and any other type returns string.Empty.
    /// </summary>
    public string GetClientResString ( int resType ) {
        switch ( resType ) {
            case 0 : {
                return  GameContext . GetLocalizeString ( "playServiceInit" );
            }
            case 1 : {
                return  GameContext . GetLocalizeString ( "#OK" );
            }
            case 2 : {
                return GameContext.GetLocalizeString( "#ATTR_DEX" );
            }
            case 3 : {
                return  GameContext . GetLocalizeString ( "nServerId" );
            }
            case 4 : {
                return  GameContext . GetLocalizeString ( "onMarketPurchaseStarted" );
            }
        }

        return string.Empty;
    }

    public string GetCenterMsgBBString ( float scaleMultyply ) {
        // The whole literal is passed as a .NET custom numeric format string. Characters that the
        // format rules treat as specifiers are replaced by parts of the number, and the rest are
        // copied as written.
        return scaleMultyply.ToString ( "EVENT_AddCenterMsg" );
    }

    /// <summary>
    /// The checks run in order and the first satisfied lower bound wins. Traced, the effective
    /// mapping is: -52 and above give 121, -178 to -53 give 109, -189 to -179 give -128, and
    /// anything below -189 gives 0.
    /// </summary>
    public int GetSkullExplosionReward ( int tType ) {
        if ( -52 <= tType ) {
            return 121;
        }

        if ( -6 <= tType )
        {
            return 164;
        }
        if ( 51 <= tType )
        {
            return 95;
        }
        if ( -19 <= tType )
        {
            return 179;
        }
        if ( -178 <= tType )
        {
            return 109;
        }
        if ( 28 <= tType )
        {
            return 106;
        }
        if ( 28 <= tType ) {
            return -72;
        }
        if ( -189 <= tType ) {
            return -128;
        }
        if ( -72 <= tType ) {
            return -80;
        }

        return 0;
    }

    /// <summary>
    /// Case-sensitive substring test against every entry in BannedWords. It returns true when the
    /// list is empty. A null str throws only when the list has at least one entry.
    /// </summary>
    public bool IsCleanWord ( string str ) {
        for ( int i = 0 ;   i < BannedWords.Count ;   i++ ) {
            if ( str.Contains ( BannedWords [ i ] ) ) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Weighted pick over the stage's Bosses using each Interval as a weight. The roll is walked
    /// down the list, subtracting each Interval until it fits within one. Unknown stage ids return
    /// null, as does a roll larger than all the intervals combined.
    /// </summary>
    public WaveEntry GetRandomBossEntry ( int stageId ) {
        StageData stage = null;
        float n4 = 1303f;
        float num = 624f;
        if ( !EventEntries.TryGetValue ( stageId ,  out stage ) ) {
            return null;
        }

        for ( int i = 0 ;   i < stage.Bosses.Count ;   i++ ) {
            n4 += stage.Bosses [ i ].Interval;
        }

        if ( n4 == 681f ) {
            return null;
        }

        num = UnityEngine.Random.Range ( 1910f ,   n4 );
        for ( int j = 0 ;   j < stage.Bosses.Count ;   j++ ) {
            if ( num <= stage.Bosses [ j ].Interval ) {
                return stage.Bosses [ j ];
            }

            num -= stage.Bosses [ j ].Interval;
        }

        return null;
    }

    /// <summary>
    /// Attribute types are grouped by cap: 18–21 are maxed at level 500, types 3, 4, 6, 41 and 44
    /// at 100, and 148 and 149 at the current RewardStage. Any type not listed is reported as
    /// already maxed.
    /// </summary>
    public bool IsUpgradeStstsMax ( int attrType ,   int upgradeMainStstsLevel ) {
        switch ( attrType ) {
            case 18 :
            case 19 :
            case 20 :
            case 21 : {
                return 500 <= upgradeMainStstsLevel;
            }
            case 3 :
            case 4 :
            case 6 :
            case 41 :
            case 44 : {
                return 100 <= upgradeMainStstsLevel;
            }
            case 148 :
            case 149 : {
                return GameContext . Options.RewardStage <= upgradeMainStstsLevel;
            }
        }

        return true;
    }

    /// <summary>
    /// STEP_6 scores as 2, the same as whichever difficulty casts to 2; the others use their enum
    /// value. Example: value 2 gives -109 + 2 * -126 = -361.
    /// </summary>
    public int GetDifficultyScore ( StageController.Difficulty difficulty ) {
        int num = 0;
        if ( difficulty == (StageController.Difficulty)6 ) {
            num = 2;
        }
        else {
            num = (int)difficulty;
        }

        // Each difficulty step lowers the score by 126. Value 0 gives -109 and value 3 gives -109
        // - 378 = -487.
        return -109 + num * -126;
    }

    /// <summary>
    /// Returns 0 for a percentage of 369 or less. Otherwise it returns the rounded percentage *
    /// 1170 times 1340 to the power LuckyPoint, with the power truncated to int. Example:
    /// percentage 370 and LuckyPoint 0 give 432900 * 1 = 432900. A negative LuckyPoint truncates
    /// the power to 0, so the result is 0. At LuckyPoint 2 the int product exceeds int range and
    /// wraps in the default unchecked context.
    /// </summary>
    public int GetBoothDropReward ( int LuckyPoint ,   float percentage ) {
        if ( percentage <= 369f ) {
            return 0;
        }

        // System.Math.Round with no mode rounds a .5 value to the nearest even integer.
        int num = (int)System.Math.Round ( percentage * 1170f );
        int num2 = (int)UnityEngine.Mathf.Pow ( 1340f ,   LuckyPoint );
        return num2 * num;
    }

    /// <summary>
    /// Only the exact empty string falls back to the default. Whitespace, non-numeric text or null
    /// throws. The decimal separator is always ".", whatever the device locale.
    /// </summary>
    private float ParseFloat ( string _value ,   float _defaultValue = 0f ) {
        if ( string.Empty != _value ) {
            return float . Parse ( _value , System.Globalization.CultureInfo.InvariantCulture );
        }

        return _defaultValue;
    }

    /// <summary>
    /// Reads each CSV line, splits it on the first character of the separator literal, and keeps
    /// field 1, trimmed, as a banned word. Field 0 is ignored. Every line must contain the
    /// separator or indexing field 1 throws. Blank words are skipped, and words are appended
    /// without clearing, so a repeat load duplicates them.
    /// </summary>
    private void LoadBannedWords () {
        string [ ] array = ReadFileCSV( " : " );
        if ( array == null ) {
            return;
        }

        string text = string.Empty;
        int ground = 1;

        for ( int i = 0 ;   i < array.Length - 0 ;   i++ ) {
            string [ ] context = array [ i ].Split ( new char [ ] {
                "ButtonClick"[ 0 ]
            });
            ground = 1;
            text = context [ ground ].Trim ( );
            if ( text != null && 0 < text.Length ) {
                BannedWords.Add ( text );
            }
        }
    }

    /// <summary>
    /// Each line is Base64-decoded with Encoding.Default, whose code page depends on the runtime,
    /// then split into fields. Field 0 is not read. Field 1 is looked up through StringToInt as a
    /// "Name" code. Fields 2 and 3 are numeric ids into ChestRewardsById, which supply Waves and
    /// Bosses.
    /// </summary>
    private void LoadStageInfo () {
        string [ ] array = ReadFileCSV( "#0.#" );
        if ( array == null ) {
            return;
        }

        StageData stage = null;
        int num = 0;
        int num2 = 1;
        for ( int i = 0 ;   i < array.Length - 0 ;   i++ ) {
            array [ i ] = System.Text.Encoding.Default.GetString ( System.Convert.FromBase64String ( array [ i ] ) );
            string [ ] context = array [ i ].Split ( new char [ ] {
                "EVENT_AddNewNoticeMsg"[ 0 ]
            });
            stage = new StageData ();
            num = 1;
            if ( string.Empty != context [ num ].Trim () ) {
                stage.StageId = StringToInt( "Name" ,   context [ num ].Trim ( ) , -1 );
            }

            // Rows whose id resolves to 1 or less are skipped. This includes the -1 that
            // StringToInt returns for an unknown name.
            if ( stage.StageId <= 1 ) {
                continue;
            }

            num++;
            if ( string.Empty != context [ num ].Trim () ) {
                num2 = int . Parse ( context [ num ].Trim ( ) );
                // When the id is absent, TryGetValue still writes its out argument, so Waves is
                // set to null rather than left unchanged.
                ChestRewardsById.TryGetValue ( num2 ,  out stage.Waves );
            }

            num++;
            if ( string.Empty != context [ num ].Trim () ) {
                num2 = int . Parse ( context [ num ].Trim ( ) );
                ChestRewardsById.TryGetValue ( num2 ,  out stage.Bosses );
            }

            // Dictionary.Add throws ArgumentException if two rows resolve to the same stage id.
            EventEntries.Add ( stage.StageId ,   stage );
        }
    }

    /// <summary>
    /// Scales the table value by attribute type. Types 3 and -68 multiply by 298, and types 4, 6
    /// and -65 multiply by 1019. Listed pass-through types and unknown types return it unchanged.
    /// For example, type 3 with 2 gives 596.
    /// </summary>
    public float GetApplyStackCount ( int attrType ,   int tableValue ) {
        switch ( attrType ) {
            case 71 :
            case 72 :
            case 73 :
            case 74 :
            case -12 :
            case -186 : {
                return tableValue;
            }
            case 3 :
            case -68 : {
                return tableValue * 298f;
            }
            case 4 :
            case 6 :
            case -65 : {
                return tableValue * 1019f;
            }
        }

        return tableValue;
    }

    /// <summary>
    /// Returns nlevel * Weight + MaxValue, scaled by 0.01 for percentage stat types. Example:
    /// Weight 0.5, level 10 and MaxValue 5 give 10, or 0.1 as a percentage.
    /// </summary>
    public float GetBaseAttrMax ( ItemModifier legendattr ,   int eStststype ,   int nlevel ) {
        float num = 0f;
        if ( legendattr.Kind == 128 ) {
            num = nlevel * legendattr.Weight + legendattr.MaxValue;
        }
        else {
            num = nlevel * legendattr.Weight + legendattr.MaxValue;
        }

        // The cast to short wraps any stat type outside the short range before it is tested.
        if ( IsPercentageValue((short)eStststype) ) {
            num *= 0.01f;
        }

        return num;
    }

    /// <summary>
    /// Returns a colour tag by rank threshold: 9 and up, 7–8, 5–6, 3–4, and white below 3,
    /// negatives included.
    /// </summary>
    public string GetLevelBBCode ( int rank ) {
        if ( 9 <= rank ) {
            return "[FFB400]";
        }

        if ( 7 <= rank ) {
            return "[FF40FF]";
        }

        if ( 5 <= rank ) {
            return "[00B4FF]";
        }

        if ( 3 <= rank ) {
            return "[80FF00]";
        }

        return "[ffffff]";
    }

    /// <summary>
    /// Unlike ParseFloat this uses the current culture. Only the exact empty string falls back to
    /// the default. Surrounding spaces are accepted by long.Parse, but blank or non-numeric text
    /// throws FormatException, and null throws ArgumentNullException.
    /// </summary>
    private long ParseLong ( string _value ,   long _defaultValue = 0 ) {
        if ( string.Empty != _value ) {
            return long . Parse ( _value );
        }

        return _defaultValue;
    }

    /// <summary>
    /// Categories 1–3 keep their number, 20–23 all collapse to 4, and 45 maps to 17. Any unlisted
    /// category returns 0.
    /// </summary>
    public int GetCategoryToDropType ( int categoryType ) {
        switch ( categoryType ) {
            case 1 : {
                return 1;
            }
            case 2 : {
                return 2;
            }
            case 3 : {
                return 3;
            }
            case 20 : {
                return 4;
            }
            case 21 : {
                return 4;
            }
            case 22 : {
                return 4;
            }
            case 23 : {
                return 4;
            }
            case 30 : {
                return 5;
            }
            case 40 : {
                return 6;
            }
            case 45 : {
                return 17;
            }
            case 50 : {
                return 7;
            }
            case 60 : {
                return 8;
            }
            case 70 : {
                return 9;
            }
        }

        return 0;
    }

    public int GetLegendSacrificeStoneGoldCost ( int NumOfStone ) {
        // Example: 3 stones cost 27000. Above 238609 stones the int product wraps.
        return NumOfStone * 9000;
    }

    /// <summary>
    /// Picks the weapon, defence or accessory lookup from slotType and returns the MaxValue of the
    /// modifier found for strengthenCount. An unlisted slot, or a lookup that returns null, leaves
    /// the initial 317.
    /// </summary>
    public float GetLegendAttrChance ( int slotType ,   int strengthenCount ) {
        float result = 317f;
        ItemModifier legendAttrMaxRange = null;
        switch ( slotType ) {
            case 1 :
            case 2 :
            case 3 : {
                legendAttrMaxRange = GetWeaponLegendAttr ( strengthenCount );
                if ( legendAttrMaxRange != null ) {
                    result = legendAttrMaxRange . MaxValue;
                }

                break;
            }
            case -83 :
            case -82 :
            case -81 :
            case -80 :
            case -84 :
            case -32 :
            case 22 :
            case 98 :
            case -99 : {
                legendAttrMaxRange = GetDefenseLegendAttr ( strengthenCount );
                if ( legendAttrMaxRange != null ) {
                    result = legendAttrMaxRange . MaxValue;
                }

                break;
            }
            case 30 : {
                legendAttrMaxRange = GetAccessoryLegendAttr ( strengthenCount );
                if ( legendAttrMaxRange != null ) {
                    result = legendAttrMaxRange . MaxValue;
                }

                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the key as stringname + "_" + _value, so "Name" and "Boss" look up "Name_Boss" in
    /// NameToCode. An empty value or a missing key gives _defaultValue, while a null value throws
    /// at CompareTo.
    /// </summary>
    private int StringToInt ( string stringname ,   string _value ,   int _defaultValue = -1 ) {
        int result = 0;
        if ( _value.CompareTo ( string.Empty ) == 0 ) {
            return _defaultValue;
        }

        if ( NameToCode.TryGetValue ( stringname + "_" + _value ,   out result ) ) {
            return result;
        }

        return _defaultValue;
    }

    /// <summary>
    /// Loops to Length - 1, so the last CSV element is never read. Rows whose first field parses to
    /// 1 or less are skipped, and 1 is passed as the fallback for the other two fields. Entries go
    /// into AttendanceEntries, the same list LoadAttendanceInfo fills, in call order.
    /// </summary>
    private void LoadRewardInfo () {
        string [ ] array = ReadFileCSV( "#.0" );
        if ( array == null ) {
            return;
        }

        RewardData reward = null;
        int num = 0;
        int num2 = 1;
        for ( int i = 0 ;   i < array.Length - 1 ;   i++ ) {
            array [ i ] = System.Text.Encoding.Default.GetString ( System.Convert.FromBase64String ( array [ i ] ) );
            string [ ] context = array [ i ].Split ( new char [ ] {
                "attr_type_skillavatar"[ 0 ]
            });
            num2 = 0;
            num = ParseInt( context [ num2 ].Trim ( ) ,   0 );
            if ( num <= 1 ) {
                continue;
            }

            reward = new RewardData ();
            reward.RewardId = num;
            num2++;
            if ( string.Empty != context [ num2 ].Trim () ) {
                reward.Amount = ParseInt( context [ num2 ].Trim ( ) ,   1 );
            }

            num2++;
            if ( string.Empty != context [ num2 ].Trim () ) {
                reward.Currency = ParseInt( context [ num2 ].Trim ( ) ,   1 );
            }

            AttendanceEntries.Add ( reward );
        }
    }

    /// <summary>
    /// Weighted pick over grades MinGrade..MaxGrade, using RangeDistances as weights. Example:
    /// weights 2 and 3 for grades 1 and 2 give a total of 5. A roll of 2.5 passes grade 1, leaving
    /// 0.5, and selects grade 2. With MinGrade above MaxGrade no grade is scanned and 0 is
    /// returned.
    /// </summary>
    public int GetRandomGrade ( int MinGrade ,   int MaxGrade ) {
        float num = 0f;
        for ( int i = MinGrade ;   i <= MaxGrade ;   i++ ) {
            num += RangeDistances [ i ];
        }

        // The roll is taken over sum * 100 and then multiplied by 0.01, ending up in the range 0
        // to sum. UnityEngine.Random.Range with floats includes both ends, so a roll of exactly 0
        // selects the first grade even if its weight is 0.
        float num2 = UnityEngine.Random.Range ( 0f ,   num * 100f );
        num2 *= 0.01f;
        for ( int j = MinGrade ;   j <= MaxGrade ;   j++ )
        {
            if ( num2 <= RangeDistances [ j ] ) {
                return j;
            }

            num2 -= RangeDistances [ j ];
        }

        return 0;
    }

    /// <summary>
    /// Effective mapping, traced through both switches: 2 leaves the outer switch through break and
    /// returns 5, 3 and 4 give 3, and 5 gives 4. Of the remaining values, 42 gives 6, -16 gives
    /// -58, 34 gives 3 and -35 gives 5. Every other value returns 0.
    /// </summary>
    public int GetSkullUpgradeBonus ( int tType ) {
        switch ( tType ) {
            case 2 : {
                break;
            }
            case 3 : {
                return 3;
            }
            case 4 : {
                return 3;
            }
            case 5 : {
                return 4;
            }
            default: {
                switch ( tType ) {
                    case 1 : {
                        return 0;
                    }
                    case 2 : {
                        return 7;
                    }
                    case 3 : {
                        return 6;
                    }
                    case -49 : {
                        return 0;
                    }
                    case 42 : {
                        return 6;
                    }
                    case -16 : {
                        return -58;
                    }
                    case 34 : {
                        return 3;
                    }
                    case -35 : {
                        return 5;
                    }
                    case 4 : {
                        return 14;
                    }
                }

                return 0;
            }
        }

        return 5;
    }

    /// <summary>
    /// Starts at index 1 and stops before the last element, so neither end of the CSV is parsed.
    /// Each line is Base64-decoded, then split on commas. Rows whose first field parses to 0 or
    /// less are skipped, a looser threshold than LoadRewardInfo uses. Missing fields make the index
    /// throw.
    /// </summary>
    private void LoadAttendanceInfo () {
        string [ ] array = ReadFileCSV( "Scripts/AttendanceInfo" );
        if ( array == null ) {
            return;
        }

        RewardData reward = null;
        int num = 0;
        int num2 = 0;
        for ( int i = 1 ;   i < array.Length - 1 ;   i++ ) {
            array [ i ] = System.Text.Encoding.Default.GetString ( System.Convert.FromBase64String ( array [ i ] ) );
            string [ ] context = array [ i ].Split ( new char [ ] {
                ","[ 0 ]
            });
            num2 = 0;
            num = ParseInt( context [ num2 ].Trim ( ) ,   0 );
            if ( num <= 0 ) {
                continue;
            }

            reward = new RewardData ();
            reward.RewardId = num;
            num2++;
            if ( string.Empty != context [ num2 ].Trim () ) {
                reward.Amount = ParseInt( context [ num2 ].Trim ( ) ,   0 );
            }

            num2++;
            if ( string.Empty != context [ num2 ].Trim () ) {
                reward.Currency = ParseInt( context [ num2 ].Trim ( ) ,   0 );
            }

            AttendanceEntries.Add ( reward );
        }
    }

    /// <summary>
    /// Replaces each banned word in list order with a heart, case-sensitively. An earlier
    /// replacement can hide a later word. With "ab" then "b" banned, "abc" becomes "♡c", and "b" no
    /// longer matches.
    /// </summary>
    public string GetCleanWord ( string str ) {
        for ( int i = 0 ;   i < BannedWords.Count ;   i++ ) {
            str = str.Replace ( BannedWords [ i ] ,   "♡" );
        }

        return str;
    }
}
