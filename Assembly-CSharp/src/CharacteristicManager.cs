/*
 * Keeps one lazily created manager holding seven class-passive slots, keyed 1 to 7 and linked to
 * their table records by key. Slot data arrives either from a server message through
 * SetCharacteristic or from a list of base64 strings through SetLoadBinary, and GetSaveBinary
 * writes the same shape back. Each slot stores six selection sets, and SelectedCount and
 * CurrentLevels read the set picked by GameContext.Options.ClassSetIndex, so changing that index
 * changes what every slot reports. UpdateStat sums the powers of the selected skills into the
 * shared stat table, clearing it first.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using MessageDef;


public class CharacteristicManager
{
	private static CharacteristicManager _Instance = null;
	public static CharacteristicManager Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new CharacteristicManager();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Index i holds the slot whose Key is i + 1, so the public accessors take a 1-based index and
	/// subtract one.
	/// </summary>
	private CharacterSlot[] classPassives = new CharacterSlot[7];
	private ItemInventory.StatTable statTable = new ItemInventory.StatTable();

	public CharacteristicManager( )
	{
		Init();
	}

	public void Init()
	{
		for ( int i = 0; i < 7; i++ )
		{
			classPassives[i] = null;
		}

		for ( int i = 0; i < statTable.Count; i++ )
		{
			statTable[i] = 0f;
		}

		// Slots are rebuilt here; Record is left null when the table has no entry for the key,
		// which UpdateStat then skips.
		for ( int i = 0; i < 7; i++ )
		{
			classPassives[i] = new CharacterSlot();
			classPassives[i].Key = i + 1;
			GameDataTables.Instance.CharacteristicsById.TryGetValue( classPassives[i].Key, out classPassives[i].Record );
		}
	}

	public CharacterSlot GetCharacteristic( int _index )
	{
		// Any index outside 1 to 7 yields null rather than an out-of-range access.
		if ( _index < 1 || 7 < _index )
		{
			return null;
		}

		return classPassives[ _index - 1 ];
	}

	public CharacterSlot GetCharacteristic( SkillData _skill )
	{
		if ( _skill == null )
		{
			return null;
		}
		// Assumes SkillId is between 1 and 7, since nothing checks it before indexing.
		return classPassives[ _skill.SkillId - 1 ];
	}

	public bool IsSelected( int _index, int _level )
	{
		CharacterSlot slot = classPassives[ _index - 1 ];
		// A level counts as selected when it is within the current set's selected count, e.g. with
		// SelectedCount 3, levels 1 to 3 give true and 4 gives false.
		if ( _level <= slot.SelectedCount )
		{
			return true;
		}

		return false;
	}

	//----------------------------------
	public void SetCharacteristic( Recv_Msg_C_GetCharacteristics.CharacteristicInfo _insert )
	{
		// Messages with an index outside 1 to 7 or a tier outside 0 to 5 are dropped without
		// changing any slot.
		if ( _insert.index < 1 || 7 < _insert.index )
		{
			return;
		}

		if ( _insert.tier < 0 || 5 < _insert.tier )
		{
			return;
		}

		classPassives[ _insert.index - 1 ].Init( _insert );
	}

	//----------------------------------
	public void SetLoadBinary( ArrayList arr )
	{
		byte[] saveData = null;
		JsonReader curChar = null;

		// Entry i feeds slot i, so the list must hold at most seven JsonReader items whose
		// Contents are base64 text.
		for ( int i = 0; i < arr.Count; ++i )
		{
			curChar = arr[i] as JsonReader;

			saveData = Convert.FromBase64String( curChar.Contents );

			classPassives[i].SetBinary( saveData, 0 );
		}
	}

	public string GetSaveBinary()
	{
		// Produces a JSON array of seven quoted base64 strings, in slot order, that SetLoadBinary
		// can read back.
		string result = "[";

		for ( int i = 0; i < classPassives.Length; i++ )
		{
			if ( 0 < i )
			{
				result += ",";
			}
			result += "\"" + Convert.ToBase64String( classPassives[i].GetBinary() ) + "\"";
		}

		result += "]";
		return result;
	}

	public bool CheckPassiveSelect( int _key )
	{
		int count = 0;
		bool found = false;

		for ( int i = 0; i < 7; i++ )
		{
			if ( classPassives[i] == null )
			{
				continue;
			}

			if ( 0 < classPassives[i].SelectedCount )
			{
				count++;
				if ( !found && classPassives[i].Key == _key )
				{
					found = true;
				}
			}
		}

		// Fewer than three slots with selections allows any key; from three on, only a key already
		// among them, e.g. with slots 1, 2 and 5 selected, key 3 gives false and key 2 gives true.
		if ( 3 <= count )
		{
			return found;
		}

		return true;
	}

	public string GetClassName()
	{
		int count = 0;
		StringBuilder sb = new StringBuilder();
		sb.Append( "#CLASSNAME_" );

		// Selected slot numbers are appended in ascending order, so slots 2, 4 and 6 build
		// "#CLASSNAME_246"; any count other than three falls back to the unknown-hero text.
		for ( int i = 0; i < 7; i++ )
		{
			if ( classPassives[i] == null )
			{
				continue;
			}

			if ( 0 < classPassives[i].SelectedCount )
			{
				sb.Append( i + 1 );
				count++;
			}
		}

		if ( count == 3 )
		{
			return GameContext.GetLocalizeString( sb.ToString() );
		}

		return GameContext.GetLocalizeString( "#CLASSNAME_UNKNOWNHERO" );
	}

	public string GetSelectedCntString()
	{
		return GameContext.GetLocalizeString( "#CLASSPANEL_SELECTEDCNT" ) + " : " + EquipSkillCount;
	}

	public string GetRemainCntString()
	{
		// Remaining count is the allowance for the reward stage minus the selections summed over
		// all slots.
		return GameContext.GetLocalizeString( "#CLASSPANEL_REMAINCNT" ) + " : " + ( GameDataTables.Instance.GetCharacteristicCnt( GameContext.Options.RewardStage ) - EquipSkillCount );
	}

	public void ResetStat()
	{
		for ( int i = 0; i < StatTable.Count; i++ )
		{
			StatTable[i] = 0f;
		}
	}

	public void UpdateStat()
	{
		GroupData group = null;
		int skillIndex = 0;
		short element = 0;
		float power = 0f;

		ResetStat();

		for ( int i = 0; i < 7; i++ )
		{
			if ( classPassives[i].SelectedCount <= 0 )
			{
				continue;
			}

			if ( classPassives[i].Record == null )
			{
				continue;
			}

			// Level j + 1 reads group j + 1; a stored level of 0 takes Skills[0] and any other
			// value takes Skills[1], e.g. levels [0, 1] add group 1's first skill and group 2's
			// second.
			for ( int j = 0; j < classPassives[i].SelectedCount; j++ )
			{
				if ( !classPassives[i].Record.Groups.TryGetValue( j + 1, out group ) )
				{
					continue;
				}

				if ( classPassives[i].CurrentLevels[j].Value == 0 )
				{
					skillIndex = 0;
				}
				else
				{
					skillIndex = 1;
				}

				element = group.Skills[ skillIndex ].Element;
				power = group.Skills[ skillIndex ].Power;
				statTable[ element ] += power;
			}
		}
	}

	public int EquipSkillCount
	{
		get
		{
			int count = 0;

			for ( int i = 0; i < 7; ++i )
			{
				// Sums selections of the current set across all seven slots.
				count += classPassives[i].SelectedCount;
			}

			return count;
		} //get
	} //property EquipSkillCount

	public int SelectedSlotCount
	{
		get
		{
			int count = 0;

			for ( int i = 0; i < 7; ++i )
			{
				// Counts active slots regardless of which selection set is current.
				if ( classPassives[i].IsActive == true )
				{
					count++;
				}
			}

			return count;
		} //get
	}

	public ItemInventory.StatTable StatTable
	{
		get{ return statTable; }
	}

	/// <summary>
	/// One selection set: Total is how many levels are chosen, and Levels holds the choice made at
	/// each of the five levels.
	/// </summary>
	public class SkillGroup
	{
		public ProtectedInt Total = new ProtectedInt();
		public ProtectedInt[] Levels = new ProtectedInt[5];

		public SkillGroup()
		{
			for ( int i = 0; i < 5; i++ )
			{
				Levels[i] = new ProtectedInt();
			}
		}
	}

	public class CharacterSlot
	{
		public bool IsActive;
		public DungeonData Record;

		private ProtectedInt key = new ProtectedInt();
		private ProtectedInt tier = new ProtectedInt();
		private ProtectedInt exp = new ProtectedInt();
		/// <summary>
		/// Six selection sets, one per valid ClassSetIndex value.
		/// </summary>
		private SkillGroup[] groups = new SkillGroup[6];
		private ProtectedInt change = new ProtectedInt();

		public CharacterSlot()
		{
			for ( int i = 0; i < 6; i++ )
			{
				groups[i] = new SkillGroup();
			}
		}

		public int Key
		{
			get { return key.Value; }
			set { key.Value = value; }
		}

		public int Tier
		{
			get { return tier.Value; }
			set { tier.Value = value; }
		}

		public int Exp
		{
			get { return exp.Value; }
			set { exp.Value = value; }
		}

		/// <summary>
		/// Both SelectedCount and CurrentLevels follow the current ClassSetIndex, which must be
		/// within 0 to 5.
		/// </summary>
		public int SelectedCount
		{
			get { return groups[ GameContext.Options.ClassSetIndex ].Total.Value; }
		}

		public ProtectedInt[] CurrentLevels
		{
			get { return groups[ GameContext.Options.ClassSetIndex ].Levels; }
		}

		public int ChangeValue
		{
			get { return change.Value; }
		}

		public int PassiveMask
		{
			get
			{
				int mask = 0;

				for ( int i = 0; i < 5; i++ )
				{
					if ( 0 < CurrentLevels[i].Value )
					{
						// Each level takes a two-bit field at bit i * 2, but any value above 0 is
						// written as 1, e.g. levels [1, 0, 1, 0, 0] give 1 | 16 = 17.
						mask |= 1 << i * 2;
					}
				}

				return mask;
			}
		}

		public void Init( Recv_Msg_C_GetCharacteristics.CharacteristicInfo _info )
		{
			IsActive = true;
			tier.Value = _info.tier;
			exp.Value = _info.exp;
			change.Value = _info.change;

			for ( int i = 0; i < groups.Length; i++ )
			{
				if ( i < _info.selected_cnt.Count )
				{
					groups[i].Total.Value = _info.selected_cnt[i];
					for ( int j = 0; j < 5; j++ )
					{
						// Unpacks two bits per level, e.g. passive 4 gives levels [0, 1, 0, 0, 0];
						// sets beyond the received count are cleared below, and Key is left as it
						// was.
						groups[i].Levels[j].Value = _info.passive[i] >> j * 2 & 3;
					}
				}
				else
				{
					groups[i].Total.Value = 0;
					for ( int j = 0; j < 5; j++ )
					{
						groups[i].Levels[j].Value = 0;
					}
				}
			}
		}

		public void Set( int _level, int _value )
		{
			if ( _level < 1 || 5 < _level )
			{
				return;
			}

			if ( _value < 0 || 1 < _value )
			{
				return;
			}

			// Only the next level can be chosen: with SelectedCount 2, only level 3 is accepted,
			// and its value must be 0 or 1.
			if ( _level <= SelectedCount )
			{
				return;
			}

			if ( _level - SelectedCount != 1 )
			{
				return;
			}

			// Total is raised before the write; both touch the same current set, so the order does
			// not change the result.
			groups[ GameContext.Options.ClassSetIndex ].Total.Value++;
			CurrentLevels[ _level - 1 ].Value = _value;
		}

		public int Get( int _level )
		{
			if ( _level < 1 || 5 < _level )
			{
				return -1;
			}

			// Returns -1 for a level outside 1 to 5 or one not yet chosen in the current set.
			if ( SelectedCount < _level )
			{
				return -1;
			}

			return CurrentLevels[ _level - 1 ].Value;
		}

		public void Reset()
		{
			// Clears only the current set; AllReset clears every set plus tier, exp and change,
			// but keeps Key and Record.
			groups[ GameContext.Options.ClassSetIndex ].Total.Value = 0;

			for ( int i = 0; i < 5; i++ )
			{
				CurrentLevels[i].Value = 0;
			}
		}

		public void AllReset()
		{
			IsActive = false;
			tier.Value = 0;
			exp.Value = 0;
			change.Value = 0;

			for ( int i = 0; i < 6; i++ )
			{
				groups[i].Total.Value = 0;
				for ( int j = 0; j < 5; j++ )
				{
					groups[i].Levels[j].Value = 0;
				}
			}
		}

		public bool IsFullTier()
		{
			return 5 <= Tier;
		}

		public int Upgrade()
		{
			if ( 5 <= Tier )
			{
				return 0;
			}

			if ( 100 <= exp.Value )
			{
				return 0;
			}

			int before = exp.Value;
			// Range with integers excludes the top, so 4 to 10 exp is added; with exp 96 and a
			// roll of 7 the cap gives 100 and the return value is 4.
			exp.Value += UnityEngine.Random.Range( 4, 11 );

			if ( 100 <= exp.Value )
			{
				exp.Value = 100;
			}

			return exp.Value - before;
		}

		public bool TierUp()
		{
			if ( 5 <= Tier )
			{
				return false;
			}

			if ( exp.Value < 100 )
			{
				return false;
			}

			// Range(0, 3) yields 0, 1 or 2, giving a one-in-three chance; a failure keeps exp at
			// 100 so the attempt can be repeated.
			bool success = 0 == UnityEngine.Random.Range( 0, 3 );
			if ( success )
			{
				tier.Value++;
				exp.Value = 0;
			}

			return success;
		}

		public void TierUpForNet( int _tier )
		{
			// Takes the tier as given, without the range or exp checks TierUp applies.
			tier.Value = _tier;
			exp.Value = 0;
		}

		public void ChangeReady()
		{
			// Marks the slot for a change and clears its selections in all six sets, keeping tier
			// and exp.
			change.Value = 1;

			for ( int i = 0; i < 6; i++ )
			{
				groups[i].Total.Value = 0;
				for ( int j = 0; j < 5; j++ )
				{
					groups[i].Levels[j].Value = 0;
				}
			}
		}

		public bool ChangeDone( CharacterSlot _target )
		{
			if ( !IsActive )
			{
				return false;
			}

			if ( _target.IsActive )
			{
				return false;
			}

			// Tier and Exp must be copied before this slot's AllReset, or the target would receive
			// zeros.
			_target.AllReset();
			_target.IsActive = true;
			_target.Tier = Tier;
			_target.Exp = Exp;
			AllReset();

			return true;
		}

		public virtual byte[] GetBinary()
		{
			ArrayList list = new ArrayList();
			// Layout is flag, key, tier, exp, then for each of six sets its Total followed by five
			// levels; each int is cast to a byte, so values above 255 wrap.
			list.Add( IsActive );
			list.Add( (byte)key.Value );
			list.Add( (byte)tier.Value );
			list.Add( (byte)exp.Value );

			for ( int i = 0; i < groups.Length; i++ )
			{
				list.Add( (byte)groups[i].Total.Value );
				for ( int j = 0; j < 5; j++ )
				{
					list.Add( (byte)groups[i].Levels[j].Value );
				}
			}

			return ByteReader.ArrayListToByte( list, true );
		}

		public virtual int SetBinary( byte[] _data, int _offset )
		{
			ByteReader reader = new ByteReader( _data, _offset );
			IsActive = reader.ToBoolean();
			key.Value = reader.ToByte();
			tier.Value = reader.ToByte();
			exp.Value = reader.ToByte();

			for ( int i = 0; i < groups.Length; i++ )
			{
				groups[i].Total.Value = reader.ToByte();
				for ( int j = 0; j < 5; j++ )
				{
					groups[i].Levels[j].Value = reader.ToByte();
				}
			}

			// Returns the position after the last field, so a caller can continue reading from
			// that offset.
			return reader.Position;
		}
	}
}
