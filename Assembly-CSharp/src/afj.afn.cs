/*
 * Represents a material item whose owned count is stored in a protected integer exposed as
 * Durability. Its other properties come from an ItemData definition that is looked up by id in the
 * game data tables. The item saves and loads through JSON or a binary buffer, and in both the id
 * picks the definition and the count sets Durability.
 */
using System;
using UnityEngine;

public partial class ItemInventory
{
    public partial class MaterialItem : Item
    {
        /// <summary>
        /// Holds the owned count and starts at 0.
        /// </summary>
        private ProtectedInt stats = new ProtectedInt(0);

        public ItemData Definition;

        public override int Durability
        {
            get { return stats.Value; }
            set { stats.Value = value; }
        }

        public override string DisplayName { get { return Definition.IconName; } }

        public override byte Grade { get { return (byte)Definition.Count; } }

        public override bool IsPremium { get { return Definition.IsStackable; } }

        public override bool IsStackable2 { get { return true; } }

        public override int Index
        {
            get
            {
                // Returns 0 while no definition is set.
                if (Definition != null)
                    return Definition.Tier;
                return 0;
            }
        }

        public override string GetJson()
        {
            // The base fields are joined into the same object, giving for example {<base
            // fields>,"nCategory":c,"nIndex":i,"nCnt":n}.
            string result = "{" + base.GetJson();
            result += ",\"nCategory\"" + ":" + GetCategory();
            result += ",\"nIndex\"" + ":" + Index;
            result += ",\"nCnt\"" + ":" + Durability;
            result += "}";

            return result;
        }

        public override void SetJson(string a_json)
        {
            base.SetJson(a_json);
            JsonReader map = new JsonReader(a_json);
            // If "nCnt" is missing, the count falls back to Grade2.
            Durability = map.GetInt32("nCnt", Grade2);
            int index = map.GetInt32("nIndex", 0);
            // Unlike SetBinarySafe, a failed lookup here does not stop loading.
            GameDataTables.Instance.ItemsById.TryGetValue(index, out this.Definition);
        }

        public override bool SetBinarySafe(byte[] buffer, ref int nReadPos)
        {
            if (false == base.SetBinarySafe(buffer, ref nReadPos))
                return false;

            // Reading starts where the base class stopped.
            ByteReader reader = new ByteReader(buffer, nReadPos);

            // 인덱스
            int nBufferInt = 0;
            if (false == reader.ToInt32(ref nBufferInt))
                return false;
            // An unknown id fails the whole read.
            if (false == GameDataTables.Instance.ItemsById.TryGetValue(nBufferInt, out this.Definition))
                return false;

            // 소유량
            nBufferInt = 0;
            if (false == reader.ToInt32(ref nBufferInt))
                return false;
            this.Durability = nBufferInt;

            // The caller's position moves forward only after both ints were read, so any failure
            // leaves it unchanged.
            nReadPos = reader.Position;
            return true;
        }

        public override Color GetIconColor() { return GameDataTables.Instance.GetIconColor(Definition); }

        /// <summary>
        /// "#,0" adds group separators, so 12345 becomes "12,345" in the current culture.
        /// </summary>
        public override string GetMainThumbnail() { return Durability.ToString("#,0"); }

        public override string GetMainThumbnailWithBBCode() { return Durability.ToString("#,0"); }

        public override string GetPartsName() { return GameDataTables.Instance.GetPartsNameByItemIndex(Definition.Tier); }

        public override string GetDisplayName() { return GameDataTables.Instance.GetDisplayName(Definition); }
    }
}
