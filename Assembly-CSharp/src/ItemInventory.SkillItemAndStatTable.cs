/*
 * Defines a skill item whose level, upgrade cost and effect value all come from its data row and
 * stored level, and which writes itself out as bytes. Also defines a fixed-size table of protected
 * float stats and an entry whose tier is held in a protected integer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using UnityEngine.UI;
///////////////////////////////////////////////////////////////////////////////
//// Item Structure
///////////////////////////////////////////////////////////////////////////////
public partial class ItemInventory
{
    public partial class SkillItem : Item
    {
        override public bool IsPremium
        {
            get
            {
                return Data.IsBoss;
            }
        }
        /// <summary>
        /// The level stored in levelData is exposed as a byte, and the setter writes it back.
        /// </summary>
        override public byte Grade2 {
            get { return (byte)levelData.Value; }
            set { levelData.Value = value; }
        }
        /// <summary>
        /// Cost drops linearly as the level rises: with Defense 100, Evasion 10 and level 2, it is
        /// 100 - 3 * 10 = 70.
        /// </summary>
        public float NextUpgradeCost { get { return Data.Defense - (levelData.Value + 1) * Data.Evasion; } }
        /// <summary>
        /// Effect scales with the next level: Critical 1.5 at level 2 gives 1.5 * 3 = 4.5.
        /// </summary>
        public float NextEffectValue { get { return Data.Critical * (levelData.Value + 1); } }
        override public string GetMainThumbnail()
        {
            return "+" + (Grade2);
        }
        override public string GetDisplayName()
        {
            return GameDataTables.Instance.GetDisplayName(Data);
        }
        override public byte[] GetBinary()
        {
            // Fields go out as category, base item bytes, Index, then Grade2, so a reader must
            // consume them in that order.
            System.Collections.ArrayList buffers = new System.Collections.ArrayList();
            buffers.Add(BitConverter.GetBytes(GetCategory()));
            buffers.Add(base.GetBinary());
            buffers.Add(BitConverter.GetBytes(Index));
            buffers.Add(Grade2);
            return ByteReader.ArrayListToByte(buffers, true);
        }
    }
    public class StatTable
    {
        /// <summary>
        /// The table has 236 fixed slots, and the constructor fills every slot so the indexer never
        /// meets a null cell. An index outside 0 to 235 throws IndexOutOfRangeException.
        /// </summary>
        private SecureFloat[] cells = new SecureFloat[236];
        public int Count
        {
            get { return cells.Length; }
        }
        public StatTable()
        {
            for (int index = 0; index < cells.Length; ++index)
            {
                cells[index] = new SecureFloat();
            }
        }
        public float this[int index]
        {
            get { return cells[index].Value; }
            set { cells[index].Value = value; }
        }
    }
    public partial class AttrEntry2
    {
        private ProtectedInt counter = new ProtectedInt();
        private SecureFloat gauge = new SecureFloat();
        /// <summary>
        /// Tier is read and written through the ProtectedInt counter.
        /// </summary>
        public int Tier
        {
            get { return counter.Value; }
            set { counter.Value = value; }
        }
    }
}
