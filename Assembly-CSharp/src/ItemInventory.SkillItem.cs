/*
 * Adds two nested item kinds to the inventory: a currency item and a skill item. The currency item
 * keeps its base level in a counter and reports itself as repairable. The skill item links an
 * inventory entry to a stats row, looked up in the equipment table by index. It fills that row and
 * its Grade2 level from JSON, from binary data or from a server message. GetJson writes the nIndex
 * and nLevel keys that SetJson reads back, and the binary layout is base fields, then a four-byte
 * index, then a one-byte level.
 */
using UnityEngine;

using MessageDef;


//
// 스킬 정보
//


//
public partial class ItemInventory
{
	//
	// 재화
	public partial class CurrencyItem : Item
	{
		// 기본 레벨
		public int BaseLevel
		{
			get
			{
				return baseCounter.Value;
			}
			set
			{
				baseCounter.Value = value;
			}
		}

		// 수리 가능한지
		public override bool IsRepairable
		{
			get
			{
				return true;
			}
		}
	}


	//
	// 무기 스킬
	public partial class SkillItem : Item
	{
		// 스킬 테이블 정보
		public CharacterStats Data;

		// 레벨
		private ProtectedInt levelData = new ProtectedInt( 0 );


		// 메인 썸네일 Bbcode
		public override string GetMainThumbnailWithBBCode()
		{
			// Shows the level as a plus sign and number, e.g. Grade2 3 gives "+3".
			return "+" + Grade2;
		}

		// 파츠 정보
		public override string GetPartsName()
		{
			return GameContext.GetLocalizeString( "#ITEM_PARTS_SKILL" );
		}


		// 거래 가능한지
		public override bool IsTradeable
		{
			get
			{
				return true;
			}
		}

		// 인덱스
		public override int Index
		{
			get
			{
				// The row-backed properties read Data directly, so they throw while Data is null;
				// HasScriptInfo reports whether a row was found.
				return Data.Level;
			}
		}

		// 언어
		public override string DisplayName
		{
			get
			{
				return Data.Title;
			}
		}

		// 이미지 테이블
		public override string IconPath
		{
			get
			{
				return Data.Portrait;
			}
		}

		// 겹치기 가능한지
		public override bool IsStackable
		{
			get
			{
				return Data.IsElite;
			}
		}


		// 컬러 이펙트
		public override UnityEngine.Color GetIconColor( )
		{
			return GameDataTables.Instance.GetIconColor( Data );
		}

		// 카테고리
		public override int GetCategory( )
		{
			return 200;
		}


		// 저장용
		public override string GetJson( )
		{
			// The base fields are wrapped in braces and the skill keys are appended, e.g. index 15
			// and level 3 end with ,"nCategory":200,"nIndex":15,"nLevel":3}.
			string szJson = "{" + base.GetJson();
			
			szJson += ",\"nCategory\":" + GetCategory();
			
			szJson += ",\"nIndex\":" + Index;

			szJson += ",\"nLevel\":" + Grade2;

			szJson += "}";
			
			return szJson;
		}

		public override void SetJson( string _szData )
		{
			base.SetJson( _szData );
			
			JsonReader kJson = new JsonReader( _szData );
			
			// A missing nLevel keeps the current Grade2; the int is cut to a byte, so 300 becomes
			// 44.
			Grade2 = (byte)kJson.GetInt32( "nLevel", Grade2 );
			
			int nIndex = kJson.GetInt32( "nIndex", 0 );
			
			// On an unknown index, TryGetValue leaves Data null.
			GameDataTables.Instance.EquipmentById.TryGetValue( nIndex, out Data );
		}


		// 바이너리 로드
		public override int SetBinary( byte[] _pnData, int _nCurrent )
		{
			_nCurrent = base.SetBinary( _pnData, _nCurrent );

			// Reading starts where the base fields ended, and the returned position lets the
			// caller read the next record.
			ByteReader kReader = new ByteReader( _pnData, _nCurrent );

			int nIndex = kReader.ToInt32();

			// Here an unknown index is not an error; Data just becomes null.
			GameDataTables.Instance.EquipmentById.TryGetValue( nIndex, out Data );

			Grade2 = kReader.ToByte();

			return kReader.Position;
		}

		public override bool SetBinarySafe( byte[] _pnData, ref int _nCurrent )
		{
			// 기본 데이터는 넘기고
			if( !base.SetBinarySafe( _pnData, ref _nCurrent ) )
				return false;

			ByteReader kReader = new ByteReader( _pnData, _nCurrent );

			// 테이블 인덱스
			int nIndex = 0;

			if( !kReader.ToInt32( ref nIndex ) )
				return false;

			// The safe variant returns false on a short buffer or an unknown index, and _nCurrent
			// is moved past the skill fields only when every read succeeds.
			if( !GameDataTables.Instance.EquipmentById.TryGetValue( nIndex, out Data ) )
				return false;

			byte ucLevel = 0;

			if( !kReader.ToByte( ref ucLevel ) )
				return false;

			Grade2 = ucLevel;

			_nCurrent = kReader.Position;

			return true;
		}


		// 서버 정보로 초기화
		public void Init( MessageDef.Recv_Msg_C_GetSkills.SkillInfo kInfo_ )
		{
			Key = kInfo_.id;
			
			GameDataTables.Instance.EquipmentById.TryGetValue( kInfo_.index, out Data );
			
			IsNew = kInfo_.item_new;
			IsLocked = kInfo_.item_lock;

			// Slots are copied up to the array length; extra message entries are dropped and
			// missing ones become None, e.g. three slots and one entry give [entry, None, None].
			for( int ii = 0; ii < EquipSlots.Length; ++ii )
			{
				if( ii < kInfo_.equip_set.Count )
				{
					EquipSlots[ ii ] = (EquipSlot)kInfo_.equip_set[ ii ];
				}
				else
				{
					EquipSlots[ ii ] = EquipSlot.None;
				}
			}
			
			Grade2 = (byte)kInfo_.level;
		}
		
		
		public void Init( MessageDef.Default_SkillInfo kInfo_ )
		{
			Key = kInfo_.item_id;
			
			GameDataTables.Instance.EquipmentById.TryGetValue( kInfo_.index, out Data );
			
			// A default grant starts new, unlocked and unequipped.
			IsNew = true;
			IsLocked = false;

			for( int ii = 0; ii < EquipSlots.Length; ++ii )
			{
				EquipSlots[ ii ] = EquipSlot.None;
			}
			
			Grade2 = (byte)kInfo_.level;
		}


		// 픽스 데이터
		public override bool HasScriptInfo( )
		{
			return ( Data != null );
		}


		//
		// 강화 부분
		//

		// 고유 실수치
		public float BaseCoefficient
		{
			get
			{
				// Row values scale linearly with level, e.g. Critical 0.5 at level 4 gives 2.0.
				return Data.Critical * levelData.Value;
			}
		}

		// 고유 실수치
		public float CalcCurrentBonus
		{
			get
			{
				return Data.Mana * levelData.Value;
			}
		}
		// 고유 실수치
		public float NextLevelRatio
		{
			get
			{
				// Uses level plus one, so Mana 2 at level 3 gives 6 now and 8 next.
				return Data.Mana * ( levelData.Value + 1 );
			}
		}

		// 고유 실수치
		public float CalcLevelRate
		{
			get
			{
				return Data.Accuracy * levelData.Value;
			}
		}
		// 고유 실수치
		public float NextLevelRate
		{
			get
			{
				return Data.Accuracy * ( levelData.Value + 1 );
			}
		}
		
		// 고유 실수치
		public float CalcUnitRemainder
		{
			get
			{
				// Evasion is taken off per level, e.g. Defense 10, Evasion 1.5 and level 2 give 7.
				return Data.Defense - levelData.Value * Data.Evasion;
			}
		}
	}
}
