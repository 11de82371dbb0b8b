/*
 * Finds collection items by category, bulk-sells inventory items filtered by category and grade,
 * and defines AttrEntry and the base Item. AttrEntry holds a tier and amount pair in protected
 * wrappers, and Item holds common flags plus virtual members that return neutral defaults. Both
 * types serialize to JSON and binary with matching field orders. SetBinarySafe checks each read
 * and moves ptr only on success, while SetBinary returns the position after the entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class ItemInventory
{
	/// <summary>
	/// Returns the Key of the first collection item found with the given category, or 0 when none
	/// matches.
	/// </summary>
	public long GetCollectionEquippedItemKey( int category )
	{
		foreach( KeyValuePair<int, Item> pair in collectionItems )
		{
			if( pair.Value.IsCollectionItem && pair.Value.GetCategory() == category )
			{ return pair.Value.Key; }
		}

		return 0L;
	}

	public float Weight2
	{
		get { return bonusD; }
		set { bonusD = value; }
	}

	/// <summary>
	/// Returns 0 and leaves soldCounts untouched when no category or no grade is chosen; otherwise
	/// soldCounts needs at least five slots, which are reset first.
	/// </summary>
	public int SellItems( bool sellWeapon, bool sellSub, bool sellProtectiveGear, bool sellAccessory,
		bool sellGrade0, bool sellGrade1, bool sellGrade2, bool sellGrade3, bool sellGrade4, ref int[] soldCounts )
	{
		if( !sellWeapon && !sellSub && !sellProtectiveGear && !sellAccessory ) { return 0; }

		bool[] sellGrades = { sellGrade0, sellGrade1, sellGrade2, sellGrade3, sellGrade4 };
		if( Array.IndexOf( sellGrades, true ) < 0 ) { return 0; }

		for( int grade = 0 ; grade < sellGrades.Length ; ++grade )
		{ soldCounts[ grade ] = 0; }

		int total = 0;
		// Walks backwards so removing the current item does not shift the indices still to be
		// visited.
		for( int index = items.Count - 1 ; 0 <= index ; --index )
		{
			Item item = items[ index ];
			// Locked, equipped and non-inventory items are never sold.
			if( !item.IsInventoryItem || item.IsLocked || item.IsEquipped ) { continue; }

			bool categoryMatch = ( sellWeapon && item.IsWeapon() )
				|| ( sellSub && item.IsSub() )
				|| ( sellProtectiveGear && item.IsProtectiveGear() )
				|| ( sellAccessory && item.IsAccessory() );
			if( !categoryMatch ) { continue; }

			int itemGrade = item.Grade;
			// Grade is a byte, so only grades 0 to 4 can match. For example, with sellWeapon and
			// sellGrade2 set, a grade 2 weapon of Power 50 gives soldCounts[2] = 1 and a total of
			// 50.
			if( itemGrade < sellGrades.Length && sellGrades[ itemGrade ] )
			{
				soldCounts[ itemGrade ] += 1;
				// The returned total sums Power, not SellPrice.
				total += item.Power;
				items.Remove( item );
			}
		}

		return total;
	}

	public class AttrEntry
	{
		private ProtectedShort tierStore = new ProtectedShort();
		private SecureFloat amountStore = new SecureFloat();

		public short Tier
		{
			get { return tierStore.Value; }
			set { tierStore.Value = value; }
		}

		public float Amount
		{
			get { return amountStore.Value; }
			set { amountStore.Value = value; }
		}

		public void SetJson( string jsonText )
		{
			JsonReader json;
			json = new JsonReader( jsonText );

			// The current values are passed as fallbacks, so missing keys leave Tier and Amount
			// unchanged.
			Tier = json.GetInt16( "nType", Tier );
			Amount = json.GetFloat( "fValue", Amount );
		}
		public string GetJson()
		{
			string ret = "{";

			ret += "\"nType\"" + ":" + Tier;
			// The invariant culture keeps the decimal point as '.' regardless of locale, e.g.
			// {"nType":3,"fValue":1.5}.
			ret += ",\"fValue\"" + ":" + Amount.ToString( System.Globalization.CultureInfo.InvariantCulture );

			ret += "}";
			return ret;
		}


		/// <summary>
		/// Reads an Int16 tier and then a Single amount. On any failed read it returns false,
		/// leaving Tier, Amount and ptr unchanged.
		/// </summary>
		public bool SetBinarySafe( byte[] packet, ref int ptr )
		{
			ByteReader converter = new ByteReader( packet, ptr );
			short r1 = 0;
			float r2 = 0f;

			if( false == converter.ToInt16( ref r1 ) ) { return false; }
			if( false == converter.ToSingle( ref r2 ) ) { return false; }
			
			Tier = r1;
			Amount = r2;
			
			ptr = (int)converter.Position;
			return true;
		}
		/// <summary>
		/// This unchecked variant returns the offset after the entry, which the caller must use for
		/// the next read.
		/// </summary>
		public int SetBinary( byte[] packet, int ptr )
		{
			ByteReader converter = new ByteReader( packet, ptr );
			Tier = converter.ToInt16();
			Amount = converter.ToSingle();
			
			return ( int )converter.Position;
		}

		/// <summary>
		/// Writes the tier's two bytes and then the amount's four bytes, the order both readers
		/// expect.
		/// </summary>
		public byte[] GetBinary()
		{
			ArrayList list = new ArrayList();
			
			list.Add( BitConverter.GetBytes( Tier ) );
			list.Add( BitConverter.GetBytes( Amount ) );
			
			return ByteReader.ArrayListToByte( list, true );
		}
	}
		
	public partial class Item
	{
		public bool		IsMarked;
		public int		StackCount;
		public bool		IsNew;
		public bool		IsLocked;
		public long		Key;

		/// <summary>
		/// Only a StackCount of exactly 2 counts as a collection item.
		/// </summary>
		public virtual bool IsCollectionItem
		{ get { return ( 2 == StackCount ); } }

		public virtual bool IsRepairable
		{ get { return false; } }

		public virtual bool IsTradeable
		{ get { return false; } }

		/// <summary>
		/// Checks only MainSlot, while IsEquipped scans every entry of EquipSlots.
		/// </summary>
		public virtual bool HasEquipment
		{ get { return !( MainSlot == EquipSlot.None ); } }

		public virtual bool IsEquipped
		{
			get {
				//武器か防具があるか確認です
				for( int i = 0 ; i < EquipSlots.Length ; ++i )
				{ if( EquipSlot.None != EquipSlots[i] ) { return true; } }

				return false;
			}
		}

		/// <summary>
		/// The base value is false, so SellItems skips a plain Item.
		/// </summary>
		public virtual bool IsInventoryItem
		{ get { return false; } }
		
		public virtual bool IsStackable
		{ get { return false; } }
		
		public virtual bool IsPremium
		{ get { return false; } }

		public virtual bool IsGiftable
		{ get { return false; } }

		public virtual string IconPath
		{ get { return null; } }

		public virtual int Durability
		{
			get { return 0; }
			set { }
		}

		public virtual byte Grade
		{
			get { return 0; }
			set { }
		}

		public virtual int SellPrice
		{ get { return 0; } }

		public virtual int Power
		{ get { return 0; } }


		/// <summary>
		/// The layout is one slot byte into EquipSlots[0], IsNew, IsLocked, then the Int64 Key. A
		/// failure after the first read has already changed EquipSlots[0] but never ptr.
		/// </summary>
		public virtual bool SetBinarySafe( byte[] packet, ref int ptr )
		{
			ByteReader converter = new ByteReader( packet, ptr );
			byte r1 = 0;

			if( false == converter.ToByte( ref r1 ) )		{ return false; }
			EquipSlots[ 0 ] = ( EquipSlot )r1;

			if( false == converter.ToBoolean( ref IsNew ) )		{ return false; }
			if( false == converter.ToBoolean( ref IsLocked ) )	{ return false; }
			if( false == converter.ToInt64( ref Key ) )		{ return false; }

			ptr = ( int )converter.Position;
			return true;
		}

		public virtual int SetBinary( byte[] packet, int ptr )
		{
			ByteReader converter = new ByteReader( packet, ptr );
			byte re;

			re = converter.ToByte();	EquipSlots[ 0 ] = ( EquipSlot )re;
			
			IsNew = converter.ToBoolean();
			IsLocked = converter.ToBoolean();
			Key = converter.ToInt64();
			
			return ( int )converter.Position;
		}

		/// <summary>
		/// Returns a fragment without braces. The booleans go through bool.ToString and appear as
		/// True or False.
		/// </summary>
		public virtual string GetJson()
		{
			string ret = "\"eEquip\"" + ":" + ( int )EquipSlots[ 0 ];
			ret += ",\"bNew\"" + ":" + IsNew;
			ret += ",\"bLock\"" + ":" + IsLocked;
			ret += ",\"nKey\"" + ":" + Key;

			return ret;
		}

		/// <summary>
		/// Writes the fields in the same order SetBinary and SetBinarySafe read them.
		/// </summary>
		public virtual byte[] GetBinary()
		{
			ArrayList list = new ArrayList();
			
			list.Add( ( byte )EquipSlots[ 0 ] );
			list.Add( BitConverter.GetBytes( IsNew ) );
			list.Add( BitConverter.GetBytes( IsLocked ) );
			list.Add( BitConverter.GetBytes( Key ) );
			
			return ByteReader.ArrayListToByte( list, true );
		}

		/// <summary>
		/// The attribute, display and thumbnail members return null, empty, zero or white here.
		/// </summary>
		public virtual byte[] GetLegendAttrBinary()
		{ return null; }

		public virtual string GetLegendAttrString( bool isDetail )
		{ return string.Empty; }


		public virtual byte[] GetMainAttrBinary()
		{ return null; }

		public virtual string GetAttrString( int eParts, bool isDetail )
		{ return string.Empty; }

		public virtual UnityEngine.Color GetMainAttrValueColor()
		{ return UnityEngine.Color.white; }


		public virtual float GetMainAttrValue()
		{ return 0.0f; }

		public virtual int GetMainAttrType()
		{ return 0; }

		public virtual string GetMainAttrName()
		{ return string.Empty; }

		public virtual string GetMainAttrSubValueString()
		{ return string.Empty; }


		/// <summary>
		/// Every category predicate is false here, so the base type matches none of these SellItems
		/// filters.
		/// </summary>
		public virtual bool IsWeapon()
		{ return ( false ); }

		public virtual bool IsSub()
		{ return ( false ); }

		public virtual bool IsProtectiveGear()
		{ return ( false ); }

		public virtual bool IsCostume()
		{ return ( false ); }


		public virtual string GetMainThumbnail()
		{ return string.Empty; }

		public virtual string GetMainThumbnailWithBBCode()
		{ return string.Empty; }


		public virtual string GetDisplayName()
		{ return string.Empty; }

		public virtual string GetPartsName()
		{ return string.Empty; }

		public virtual bool HasScriptInfo()
		{ return false; }
	}
}
