/*
 * Loads game data tables from CSV text resources into shared collections and offers lookup and
 * formula helpers built on them and on GameContext options. Each loader reads its resource through
 * ReadFileCSV, skips the first line and the last split element, decodes each remaining line from
 * Base64 and reads comma-separated cells in a fixed column order. Load runs the loaders once per
 * object, guarded by the loaded flag, and Instance lazily creates the single shared object. Other
 * helpers turn numeric kinds, grades and levels into localized names, colors, format strings and
 * stat values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public partial class GameDataTables
{
    public int GetLesserBeltPieceShardCost(int a)
    {
        return a;
    }

    /// <summary>
    /// Linear in a: 240 plus 20 per step, so a = 3 gives 300.
    /// </summary>
    public float GetBossLimitTime(int a)
    {
        return (float)a * 20f + 240f;
    }

    /// <summary>
    /// Attributes in the same group count as matching: 9 and 18–21; 11, 71 and 26–29; 45–49 and 70; 1 and each of 22–25
    /// (22–25 not with each other).
    /// Kinds not listed in any case match only themselves.
    /// </summary>
    public bool IsGroupAttr(int a, int b)
    {
        switch (a)
        {
            case 18:
            case 19:
            case 20:
            case 21:
            case 9:
                {
                    if (b == 9 || b == 18 || b == 19 || b == 20 || b == 21)
                    {
                        return true;
                    }
                    break;
                }
            case 1:
                {
                    if (b == 1 || b == 22 || b == 23 || b == 24 || b == 25)
                    {
                        return true;
                    }
                    break;
                }
            case 22:
            case 23:
            case 24:
            case 25:
                {
                    if (b == a || b == 1)
                    {
                        return true;
                    }
                    break;
                }
            case 26:
            case 27:
            case 28:
            case 29:
            case 11:
            case 71:
                {
                    if (b == 11 || b == 71 || b == 26 || b == 27 || b == 28 || b == 29)
                    {
                        return true;
                    }
                    break;
                }
            case 45:
            case 46:
            case 47:
            case 48:
            case 49:
            case 70:
                {
                    if (b == 45 || b == 70 || b == 46 || b == 47 || b == 48 || b == 49)
                    {
                        return true;
                    }
                    break;
                }
            default:
                {
                    if (a == b)
                    {
                        return true;
                    }
                    break;
                }
        }

        // Reaching here means a belongs to a listed group but b is not in that group.
        return false;
    }

    /// <summary>
    /// The item index is first mapped to a category, and only the categories listed below have a
    /// part name; any other category returns an empty string.
    /// </summary>
    public string GetPartsNameByItemIndex(int a)
    {
        switch (GetItemIndexToCategory(a))
        {
            case 1:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_STAFF");
                }
            case 2:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_SWORD");
                }
            case 3:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_BOW");
                }
            case 20:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_SHIELD");
                }
            case 21:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_BOOK");
                }
            case 22:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_GUARDER");
                }
            case 23:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_QUIVER");
                }
            case 30:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_HELM");
                }
            case 40:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_ARMOR");
                }
            case 45:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_BELT");
                }
            case 50:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_GLOVE");
                }
            case 60:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_BOOTS");
                }
            case 70:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_NECKLACE");
                }
            case 90:
                {
                    return GameContext.GetLocalizeString("#ITEM_PARTS_MATERIAL");
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    /// <summary>
    /// Compares against the RewardId of the last attendance entry, so with no entries the max day
    /// is 0 and only a = 0 returns true.
    /// </summary>
    public bool IsAttendanceMaxDay(int a)
    {
        return a == GetAttendanceMaxDay();
    }

    /// <summary>
    /// The "#,0" pattern drops the fraction and inserts the current culture's group separator, so
    /// 12345.6 becomes "12,346" under a culture that groups with commas.
    /// </summary>
    public string GetDamageString(float a)
    {
        return a.ToString("#,0");
    }

    /// <summary>
    /// Adds to e how many levels the gain c covers, starting at level a with total exp b, where a
    /// level runs from GetPlayerMaxExp(a - 1) to GetPlayerMaxExp(a). e is accumulated rather than
    /// set, so the caller must start it at 0. Example: thresholds 100 and 200, b = 150, c = 80: the
    /// level is crossed, so e gets 0.5, 50 exp moves into b and the call repeats for a + 1 with c =
    /// 30; if the next threshold is 400 that adds 30 / 200 = 0.15, for 0.65 in total.
    /// </summary>
    public void _GetExpPercentageOnCurLevel(int a, long b, long c, ref float e)
    {
        long players = Instance.GetPlayerMaxExp(a - 1);
        long num3 = Instance.GetPlayerMaxExp(a);
        float num4 = 0f;
        long num5 = 0L;
        // Above level 650 the gain is never split across levels and stays within the current span.
        if (a > 650)
        {
            e += (float)c / ((float)(num3 - players));
        }
        else if ((b + c) < num3)
        {
            e += (float)c / ((float)(num3 - players));
        }
        else
        {
            // Progress already made in this level; 1 minus it is the part the gain finishes before
            // the recursion moves to the next level with the leftover exp.
            num4 = (float)(b - players) / (num3 - players);
            e += 1f - num4;
            num5 = (num3 - players) - (b - players);
            _GetExpPercentageOnCurLevel(a + 1, b + num5, c - num5, ref e);
        }
    }

    /// <summary>
    /// Builds one WaveEntry per data row, adds it to randomPackages and also groups it in
    /// ChestRewardsById under its Count value. Each row needs at least six cells, read in the order
    /// SpawnId, Count, Delay, Group, Flags and Interval, and the numeric cells are read with
    /// int.Parse and float.Parse.
    /// </summary>
    void LoadRandomPackageInfo()
    {
        string[] __df_str = ReadFileCSV("Scripts/RandomPackageInfo");
        if (__df_str == null)
        {
            return;
        }

        WaveEntry _bc = null;

        List<WaveEntry> _tl = null;

        int __iIndex = 0;
        // Starting at 1 skips the header line, and stopping before the last element skips the text
        // after the final newline.
        for (int i = 1; i < (__df_str.Length - 1); i++)
        {
            // Each stored line is Base64 text, decoded with the platform default encoding before
            // it is split on commas.
            __df_str[i] = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(__df_str[i]));

            string[] __data = __df_str[i].Split(",".ToCharArray(0, 1));

            _bc = new WaveEntry();

            __iIndex = 0;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bc.SpawnId = int.Parse(__data[__iIndex].Trim());
            }

            // Rows whose first cell does not give a positive SpawnId are dropped before any other
            // cell is read.
            if (_bc.SpawnId <= 0)
            {
                continue;
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bc.Count = int.Parse(__data[__iIndex].Trim());
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bc.Delay = GetStringToInt("package", __data[__iIndex].Trim());
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bc.Group = StringToInt("cashshop_rewardtype", __data[__iIndex].Trim());
                // A result of -1 means the cell matched no name in the lookup, so the cell is read
                // as a plain number instead.
                if (_bc.Group == -1)
                {
                    _bc.Group = int.Parse(__data[__iIndex].Trim());
                }
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bc.Flags = int.Parse(__data[__iIndex].Trim());
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                // The invariant culture makes "1.5" parse with a dot whatever the device's locale
                // is.
                _bc.Interval = float.Parse(__data[__iIndex].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }

            randomPackages.Add(_bc);

            // Entries sharing a Count end up in one list, in file order.
            if (ChestRewardsById.TryGetValue(_bc.Count, out _tl))
            {
                _tl.Add(_bc);
            }
            else
            {
                _tl = new List<WaveEntry>();
                _tl.Add(_bc);
                ChestRewardsById.Add(_bc.Count, _tl);
            }
        }
    }

    public int GetUpgradeMainStatGoldCost(int a)
    {
        // 3000 plus 50 per level: a = 10 costs 3500.
        return 3000 + a * 50;
    }

    public EventData GetBuffInfo(int a)
    {
        return buffInfos[a];
    }

    /// <summary>
    /// Grades 0 to 4 have names; any other grade gives an empty string, the same range used by
    /// GetGradeBBCode and GetGradeColor.
    /// </summary>
    public string GetGradeName(int a)
    {
        switch (a)
        {
            case 0:
                {
                    return GameContext.GetLocalizeString("#ITEM_GRADE_NORMAL");
                }
            case 1:
                {
                    return GameContext.GetLocalizeString("#ITEM_GRADE_MAGIC");
                }
            case 2:
                {
                    return GameContext.GetLocalizeString("#ITEM_GRADE_RARE");
                }
            case 3:
                {
                    return GameContext.GetLocalizeString("#ITEM_GRADE_ANCIENT");
                }
            case 4:
                {
                    return GameContext.GetLocalizeString("#ITEM_GRADE_LEGEND");
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    /// <summary>
    /// Converts a raw upgrade stat b into the attribute's value scale: kinds 3 and 41 are
    /// thousandths, kinds 4, 6 and 44 are hundredths, and every other kind keeps b as it is.
    /// Example: a = 4, b = 250 gives 2.5.
    /// </summary>
    public float GetUpgradeStatsToAttrValue(int a, int b)
    {
        switch (a)
        {
            case 18:
            case 19:
            case 20:
            case 21:
            case 148:
            case 149:
                {
                    return (float)b;
                }
            case 3:
            case 41:
                {
                    return (float)b * 0.001f;
                }
            case 4:
            case 6:
            case 44:
                {
                    return (float)b * 0.01f;
                }
        }

        return (float)b;
    }

    /// <summary>
    /// Tells whether b calendar days have begun since timestamp a, in the times returned by
    /// GameContext. A timestamp still in the future gives false. With b = 1 the result turns true
    /// once the next calendar day starts; b = 2 waits one day more.
    /// </summary>
    public bool IsOverDay(long a, int b = 1)
    {
        if (GameContext.UniversalTimeToUnixTimeStamp() < a)
        {
            return false;
        }
        DateTime _tm = GameContext.UnixTimeStampToKorTime(a);
        DateTime _now = GameContext.GetKorTime();
        if (b > 1)
        {
            _tm = _tm.AddDays(b - 1);
        }
        if (_tm < _now)
        {
            // Because _tm is already earlier than now, this check is true exactly when _tm falls
            // on an earlier calendar day; an earlier hour on the same day stays false.
            if ((_tm.Year < _now.Year) || (_tm.Month < _now.Month) || (_tm.Day < _now.Day))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// STEP_SECRETROOM counts as step 6, and other difficulties use their enum value. Example:
    /// STEP_SECRETROOM needs 25 + 60 = 85.
    /// </summary>
    public int GetNeedHuntLevel(StageController.Difficulty a)
    {
        int num = 0;
        if (a == (StageController.Difficulty)7)
        {
            num = 6;
        }
        else
        {
            num = (int)a;
        }
        return 25 + (num * 10);
    }

    /// <summary>
    /// The cap is 500 up to level 500, then rises by 5 per level until level 650, so it never
    /// exceeds 1250. Example: a = 600 gives 500 + 100 * 5 = 1000.
    /// </summary>
    public int GetSpecialStstsMax(int a)
    {
        int num = 500;
        if (a > 650)
        {
            a = 650;
        }
        if (a > 500)
        {
            num += (a - 500) * 5;
        }
        return num;
    }

    /// <summary>
    /// Returns the raw lines of a text resource, or null when the resource does not load, and the
    /// loaders then return without adding anything. Lines are split on '\n' only, so the text after
    /// the last newline becomes a final element, which the loaders' loop bounds leave out.
    /// </summary>
    string[] ReadFileCSV(string a)
    {
        string[] arr_string;
        TextAsset content = null;
        content = ResourceLoader.Instance.Load_Info<TextAsset>(a);
        if (null == content)
        {
            return null;
        }
        arr_string = content.text.Split("\n".ToCharArray(0, 1));
        return arr_string;
    }

    /// <summary>
    /// b must hold at least two elements. A positive a gives a 10 percent chance per point in b[0]
    /// and the rest in b[1], so a = 3 gives 0.3 and 0.7, while a of 0 or less sets both to 0.
    /// </summary>
    public void GetRandomSkillChanceByComposition(int a, ref float[] b)
    {
        if (a > 0)
        {
            b[0] = (float)a * 0.1f;
            b[1] = 1f - b[0];
        }
        else
        {
            b[0] = 0f;
            b[1] = 0f;
        }
    }

    /// <summary>
    /// Weighted pick over five grade weights: a roll between 0 and their sum is walked through the
    /// weights, subtracting each one it passes. Example: weights 50, 30, 20, 0, 0 and a roll of 65
    /// pass grade 0 (leaving 15), which is below 30, so grade 1 is returned. Grade 0 is also the
    /// result when no weight catches the roll, such as when all weights are zero.
    /// </summary>
    public int GetRandomGradeByComposition(int[] a)
    {
        float num = 0f;
        float[] num2 = new float[5];
        GetRandomGradeChanceByComposition(a, ref num2);
        for (int i = 0; i < 5; i++)
        {
            num += num2[i];
        }
        float num3 = UnityEngine.Random.Range(0f, num);
        for (int j = 0; j < 5; j++)
        {
            if (num3 < num2[j])
            {
                return j;
            }
            num3 -= num2[j];
        }
        return 0;
    }

    /// <summary>
    /// Each row with a positive first cell becomes a RewardData with RewardId, Amount and Currency
    /// from the first three cells, added to CostRecords in file order.
    /// </summary>
    void LoadRegularlyAttendanceInfo()
    {
        string[] __df_str = ReadFileCSV("Scripts/RegularlyAttendanceInfo");
        if (__df_str == null)
        {
            return;
        }

        RewardData _lx = null;

        int __iIndex = 0;
        int __index = 0;
        for (int i = 1; i < (__df_str.Length - 1); i++)
        {
            __df_str[i] = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(__df_str[i]));

            string[] __data = __df_str[i].Split(",".ToCharArray(0, 1));

            __index = 0;
            __iIndex = ParseInt(__data[__index].Trim());
            if (__iIndex <= 0)
            {
                continue;
            }

            _lx = new RewardData();
            _lx.RewardId = __iIndex;

            ++__index;
            if (string.Empty != __data[__index].Trim())
            {
                _lx.Amount = ParseInt(__data[__index].Trim());
            }

            ++__index;
            if (string.Empty != __data[__index].Trim())
            {
                _lx.Currency = ParseInt(__data[__index].Trim());
            }

            CostRecords.Add(_lx);
        }
    }

    /// <summary>
    /// The loaders run in this order, and loaded is set only after all of them return, so later
    /// calls do nothing. Instance does not call this method itself.
    /// </summary>
    public void Load()
    {
        if (false == loaded)
        {
            LoadSetAttrInfo();
            LoadAttrInfo();
            LoadLegendAttrInfo();
            LoadItemInfo();
            LoadSkillInfo();
            LoadIProjectileInfo();
            LoadMonsterPattern();
            LoadDropInfo();
            LoadMonsterInfo();

            LoadCashShopInfo();
            LoadEventShopInfo();

            LoadCharacteristicInfo();
            LoadAttendanceInfo();
            LoadRegularlyAttendanceInfo();
            LoadExpTable();
            LoadSwearWords();

            LoadRandomPackageInfo();
            LoadRandomBoxInfo();
            LoadBuffInfoInfo();

            loaded = true;
        }
    }

    /// <summary>
    /// Builds one ResourceData per row from a fixed column layout and stores it in BgmTracksById
    /// under its Wood value, taken from the first cell. Text cells that are empty leave their
    /// fields untouched.
    /// </summary>
    void LoadEventShopInfo()
    {
        string[] __df_str = ReadFileCSV("Scripts/EventShopInfo");
        if (__df_str == null)
        {
            return;
        }

        ResourceData _bv = null;

        int __iIndex = 0;
        for (int i = 1; i < (__df_str.Length - 1); i++)
        {
            __df_str[i] = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(__df_str[i]));

            string[] __data = __df_str[i].Split(",".ToCharArray(0, 1));

            _bv = new ResourceData();

            __iIndex = 0;
            _bv.Wood = ParseInt(__data[__iIndex].Trim());

            __iIndex++;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Key = __data[__iIndex].Trim();
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Label = __data[__iIndex].Trim();
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Icon = __data[__iIndex].Trim();
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Sprite = __data[__iIndex].Trim();
            }

            ++__iIndex;
            // Unlike the -1 check in LoadRandomPackageInfo, a lookup result of 0 here makes the
            // cell be read as a plain number instead.
            _bv.Stone = GetStringToInt("cashshop_pricetype", __data[__iIndex].Trim());
            if (_bv.Stone == 0)
            {
                _bv.Stone = ParseInt(__data[__iIndex].Trim());
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Description = __data[__iIndex].Trim();
                // The same text is kept as both Description and Sound.
                _bv.Sound = _bv.Description;
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Model = __data[__iIndex].Trim();
            }

            // These seven cells are read without an empty check, so each must be present; the
            // pre-increment moves to the next column before each read.
            _bv.Iron = ParseInt(__data[++__iIndex].Trim());
            _bv.Yield = ParseFloat(__data[++__iIndex].Trim());
            _bv.Capacity = GetStringToInt("cashshop_itemtype", __data[++__iIndex].Trim());
            _bv.Storage = GetStringToInt("cashshop_rewardtype", __data[++__iIndex].Trim());
            _bv.Cost = ParseInt(__data[++__iIndex].Trim());
            _bv.Bonuses[0] = ParseInt(__data[++__iIndex].Trim());
            _bv.Bonuses[1] = ParseInt(__data[++__iIndex].Trim());

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Category = __data[__iIndex].Trim();
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Time = ParseInt(__data[__iIndex].Trim());
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.Workers = ParseInt(__data[__iIndex].Trim());
            }

            ++__iIndex;
            if (string.Empty != __data[__iIndex].Trim())
            {
                _bv.ResourceLevel = StringToInt("datecontents_checktype", __data[__iIndex].Trim());
            }

            // Rows whose first cell gives 0 are parsed in full but not stored.
            if (_bv.Wood != 0)
            {
                BgmTracksById.Add(_bv.Wood, _bv);
            }
        }
    }

    /// <summary>
    /// Uses the same colors as GetGradeColor: level 9 and up matches grade 4, 7 to 8 grade 3, 5 to
    /// 6 grade 2, 3 to 4 grade 1, and anything lower is white.
    /// </summary>
    public Color GetLevelColor(int a)
    {
        if (a >= 9)
        {
            return new Color(1f, 0.7f, 0f);
        }
        if (a >= 7)
        {
            return new Color(1f, 0.25f, 1f);
        }
        if (a >= 5)
        {
            return new Color(0f, 0.7f, 1f);
        }
        if (a >= 3)
        {
            return new Color(0.5f, 1f, 0f);
        }
        return Color.white;
    }

    /// <summary>
    /// Registers item b under key a in EntriesByLevelD at every level from b.RequiredLevel through
    /// b.Count inclusive, creating each level's dictionary and key list on first use. Example:
    /// RequiredLevel 3 and Count 5 add b at levels 3, 4 and 5; if Count is below RequiredLevel
    /// nothing is added. The array must be long enough to index b.Count.
    /// </summary>
    void AddSecretRoomItemList(int a, ItemData b)
    {
        List<ItemData> _tl = null;

        for (int i = b.RequiredLevel; i <= b.Count; i++)
        {
            if (EntriesByLevelD[i] == null)
            {
                EntriesByLevelD[i] = new Dictionary<int, List<ItemData>>();

                _tl = new List<ItemData>();
                _tl.Add(b);

                EntriesByLevelD[i].Add(a, _tl);
            }
            else if (EntriesByLevelD[i].TryGetValue(a, out _tl))
            {
                _tl.Add(b);
            }
            else
            {
                _tl = new List<ItemData>();
                _tl.Add(b);

                EntriesByLevelD[i].Add(a, _tl);
            }
        }
    }

    /// <summary>
    /// Categories 1 to 3 are the staff, sword and bow categories named in GetPartsNameByItemIndex.
    /// </summary>
    public bool IsWeaponByCategory(int a)
    {
        return 1 == a || 2 == a || 3 == a;
    }

    /// <summary>
    /// Item indexes 1 to 199999 count as weapons.
    /// </summary>
    public bool IsWeapon(int a)
    {
        return (0 < a && a < 200000);
    }

    /// <summary>
    /// Appends the Tier of every entry listed under a in EntriesById to b without clearing b first;
    /// when a has no entry it returns false and b is unchanged.
    /// </summary>
    public bool GetSetItems(int a, ref List<int> b)
    {
        List<ItemData> _tl = null;
        if (!EntriesById.TryGetValue(a, out _tl))
        {
            return false;
        }
        for (int i = 0; i < _tl.Count; i++)
        {
            b.Add(_tl[i].Tier);
        }
        return true;
    }

    /// <summary>
    /// The tags encode the same colors as GetGradeColor, so 80FF00 is (0.5, 1, 0) and FFB400 is
    /// about (1, 0.7, 0).
    /// </summary>
    public string GetGradeBBCode(int a)
    {
        switch (a)
        {
            case 0:
                {
                    return "[ffffff]";
                }
            case 1:
                {
                    return "[80FF00]";
                }
            case 2:
                {
                    return "[00B4FF]";
                }
            case 3:
                {
                    return "[FF40FF]";
                }
            case 4:
                {
                    return "[FFB400]";
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    /// <summary>
    /// Item indexes 900000 to 999999 count as materials.
    /// </summary>
    public bool IsMaterial(int a)
    {
        return 900000 <= a && a < 1000000;
    }

    public Color GetGradeColor(int a)
    {
        switch (a)
        {
            case 0:
                {
                    return Color.white;
                }
            case 1:
                {
                    return new Color(0.5f, 1f, 0f);
                }
            case 2:
                {
                    return new Color(0f, 0.7f, 1f);
                }
            case 3:
                {
                    return new Color(1f, 0.25f, 1f);
                }
            case 4:
                {
                    return new Color(1f, 0.7f, 0f);
                }
            default:
                {
                    return Color.white;
                }
        }
    }

    /// <summary>
    /// Takes the RewardId of whichever row is last in AttendanceEntries, so the list order decides
    /// the max day; an empty list gives 0.
    /// </summary>
    public int GetAttendanceMaxDay()
    {
        if (Instance.AttendanceEntries.Count > 0)
        {
            return Instance.AttendanceEntries[Instance.AttendanceEntries.Count - 1].RewardId;
        }
        return 0;
    }

    /// <summary>
    /// The table value is a percentage capped at 100 and returned as a fraction, so 45 gives 0.45
    /// and 150 gives 1.0.
    /// </summary>
    public float GetSkillChanceByGold(int a)
    {
        float num = CooldownTimes[a];
        if (num > 100f)
        {
            num = 100f;
        }
        return num * 0.01f;
    }

    /// <summary>
    /// Unknown indexes give an empty string rather than a localization lookup.
    /// </summary>
    public string GetItemName(int a)
    {
        if (ItemsById.ContainsKey(a))
        {
            return GameContext.GetLocalizeString(ItemsById[a].NameKey);
        }
        return string.Empty;
    }

    /// <summary>
    /// Created on first read and then returned unchanged on every later read; its tables stay empty
    /// until Load is called.
    /// </summary>
    public static GameDataTables Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDataTables();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns the highest value attribute kind a.Kind can roll, from e scaled by a per-kind
    /// multiplier. Within the ChestCount checks only the highest matching threshold applies,
    /// because they are chained with else-if. Kinds not handled here return 0.
    /// </summary>
    public float GetMainAttrMax(ItemModifier a, int b, int c, int e)
    {
        float num = 0f;
        float num2 = 0f;
        if (a.Kind == 1)
        {
            num2 = 20f;
            if (GameContext.Options.ChestCount >= 102)
            {
                num2 += 0.97f;
            }
            else if (GameContext.Options.ChestCount >= 101)
            {
                num2 += 0.96f;
            }
            else if (GameContext.Options.ChestCount >= 100)
            {
                num2 += 0.95f;
            }
            if (GameContext.Options.ChatLevel > 0)
            {
                num2 += ((float)GameContext.Options.ChatLevel * 0.01f);
            }
            if (GameContext.Options.RewardStage >= 550)
            {
                // Kind 1 example: ChestCount = 101, ChatLevel = 5 and RewardStage = 600 give
                // 20 + 0.96 + 0.05 + 0.9 = 21.91.
                num2 += ((float)(GameContext.Options.RewardStage - 550) * 0.018f);
            }

            // The scaled multiplier times e is the base passed on together with c and the
            // modifier's MaxValue and Weight.
            num = GetRandomAttrValueMax((float)e * num2, (float)c, (float)a.MaxValue, (float)a.Weight);
        }
        else if (a.Kind == 10)
        {
            // Kinds 10, 11 and 127 use steps about one tenth those of kind 1; for kind 10,
            // ChestCount 100, ChatLevel 5 and RewardStage 600 give 2 + 0.1 + 0.005 + 0.085 = 2.19.
            num2 = 2f;
            if (GameContext.Options.ChestCount >= 102)
            {
                num2 += 0.12f;
            }
            else if (GameContext.Options.ChestCount >= 101)
            {
                num2 += 0.11f;
            }
            else if (GameContext.Options.ChestCount >= 100)
            {
                num2 += 0.1f;
            }
            if (GameContext.Options.ChatLevel > 0)
            {
                num2 += ((float)GameContext.Options.ChatLevel * 0.001f);
            }
            if (GameContext.Options.RewardStage >= 550)
            {
                num2 += ((float)(GameContext.Options.RewardStage - 550) * 0.0017f);
            }
            num = GetRandomAttrValueMax((float)e * num2, (float)c, (float)a.MaxValue, (float)a.Weight);
        }
        else if (a.Kind == 11)
        {
            num2 = 1f;
            if (GameContext.Options.ChestCount >= 102)
            {
                num2 += 0.12f;
            }
            else if (GameContext.Options.ChestCount >= 101)
            {
                num2 += 0.11f;
            }
            else if (GameContext.Options.ChestCount >= 100)
            {
                num2 += 0.1f;
            }
            if (GameContext.Options.ChatLevel > 0)
            {
                num2 += ((float)GameContext.Options.ChatLevel * 0.001f);
            }
            if (GameContext.Options.RewardStage >= 550)
            {
                num2 += ((float)(GameContext.Options.RewardStage - 550) * 0.0017f);
            }

            num = GetRandomAttrValueMax((float)e * num2, (float)c, (float)a.MaxValue, (float)a.Weight);
        }
        else if (a.Kind == 80)
        {
            // Kind 80 is linear rather than randomized: c = 10, Weight 3 and MaxValue 20 give 50,
            // or 0.5 when the kind is a percentage value.
            num = (c * a.Weight) + a.MaxValue;
            if (IsPercentageValue(a.Kind))
            {
                num *= 0.01f;
            }
        }
        else if (a.Kind == 127)
        {
            num2 = 2f;
            if (GameContext.Options.ChestCount >= 102)
            {
                num2 += 0.12f;
            }
            else if (GameContext.Options.ChestCount >= 101)
            {
                num2 += 0.11f;
            }
            else if (GameContext.Options.ChestCount >= 100)
            {
                num2 += 0.1f;
            }
            if (GameContext.Options.ChatLevel > 0)
            {
                num2 += ((float)GameContext.Options.ChatLevel * 0.001f);
            }
            if (GameContext.Options.RewardStage >= 550)
            {
                num2 += ((float)(GameContext.Options.RewardStage - 550) * 0.0017f);
            }
            num = GetRandomAttrValueMax((float)e * num2, (float)c, (float)a.MaxValue, (float)a.Weight);
        }
        return num;
    }

    /// <summary>
    /// Returns the first modifier in AttributeValuesC whose Kind equals a, or null when none does.
    /// </summary>
    public ItemModifier GetAccessoryLegendAttr(int a)
    {
        for (int i = 0; i < AttributeValuesC.Count; i++)
        {
            if (AttributeValuesC[i].Kind == a)
            {
                return AttributeValuesC[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Works like AddSecretRoomItemList, but fills EntriesByLevelC.
    /// </summary>
    void AddLegendItemList(int a, ItemData b)
    {
        List<ItemData> _tl = null;

        for (int i = b.RequiredLevel; i <= b.Count; i++)
        {
            if (EntriesByLevelC[i] == null)
            {
                EntriesByLevelC[i] = new Dictionary<int, List<ItemData>>();

                _tl = new List<ItemData>();
                _tl.Add(b);

                EntriesByLevelC[i].Add(a, _tl);
            }
            else if (EntriesByLevelC[i].TryGetValue(a, out _tl))
            {
                _tl.Add(b);
            }
            else
            {
                _tl = new List<ItemData>();
                _tl.Add(b);

                EntriesByLevelC[i].Add(a, _tl);
            }
        }
    }

    /// <summary>
    /// Each full 1000 points of a takes 30 percent of the remaining rate, for at most seven bands,
    /// and a partial band is prorated. Example: a = 1500 gives 0.3 from the first band, then 0.7 *
    /// 0.3 * 0.5 = 0.105, for 0.405. Seven full bands reach 1 - 0.7^7, about 0.918, and points
    /// beyond 7000 add nothing; a = 0 gives 0.
    /// </summary>
    public float CalculateDefenseRate(float a)
    {
        float num = 1f;
        float num2 = 0f;
        float num3 = 1000f;
        float num4 = 0.3f;
        for (int i = 0; i < 7; i++)
        {
            if (a > num3)
            {
                a -= num3;
                num2 += num * num4;
                num -= num * num4;
            }
            else
            {
                num2 += (num * num4) * (a / num3);
                break;
            }
        }
        return num2;
    }

    /// <summary>
    /// Chooses a display format by attribute kind. The "%" formats multiply by 100, so 0.25 shows
    /// as "25%" and 0.125 as "12.5%" with "#0.#%". Listed kinds with no display return an empty
    /// string, and kinds not listed fall back to a whole number.
    /// </summary>
    public string GetAttrValueString(int a, float b)
    {
        switch (a)
        {
            case 1:
            case 2:
            case 9:
            case 10:
            case 11:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 50:
            case 71:
            case 80:
            case 127:
            case 177:
            case 199:
            case 231:
            case 235:
                {
                    return b.ToString("#0");
                }
            case 15:
            case 51:
            case 86:
            case 91:
            case 95:
            case 103:
            case 132:
            case 163:
            case 164:
            case 175:
            case 176:
            case 202:
                {
                    return b.ToString("#0%");
                }
            case 8:
            case 13:
            case 30:
            case 31:
            case 32:
            case 34:
            case 40:
            case 43:
            case 173:
                {
                    return b.ToString("#0.0");
                }
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 12:
            case 14:
            case 16:
            case 17:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 41:
            case 42:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
            case 49:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 57:
            case 66:
            case 67:
            case 69:
            case 70:
            case 72:
            case 79:
            case 81:
            case 82:
            case 120:
            case 133:
            case 153:
            case 179:
            case 180:
            case 197:
            case 201:
            case 210:
            case 211:
            case 212:
            case 213:
            case 214:
            case 215:
            case 216:
            case 217:
            case 218:
            case 219:
            case 220:
            case 221:
            case 222:
            case 223:
            case 224:
            case 225:
            case 226:
            case 227:
            case 228:
            case 229:
            case 230:
                {
                    return b.ToString("#0.#%");
                }
            case 33:
            case 144:
            case 146:
            case 147:
            case 196:
                {
                    return b.ToString("#0.0#") + GameContext.GetLocalizeString("#SECOND");
                }
            case 128:
                {
                    // Only the remainder after dividing by 1000 is shown, with a literal percent
                    // sign and no scaling: 1250 shows as "250%".
                    return (b % 1000f).ToString("#0") + "%";
                }
            case 143:
            case 145:
            case 165:
            case 172:
            case 198:
            case 200:
            case 205:
            case 206:
            case 207:
            case 208:
            case 209:
            case 232:
            case 233:
            case 234:
                {
                    return string.Empty;
                }
        }
        return b.ToString("#0");
    }
}
