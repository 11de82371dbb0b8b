using System.Collections.Generic;

// The record of one game run, kept by StageController.RunStats. Drops add to it (ItemPickup), the
// result step applies bonus rates to it, ResultPanel reports it.
public class Session
{
	public List<ItemInventory.Item> stacks = new List<ItemInventory.Item>();
	public List<bool> flags = new List<bool>();
	public List<ItemInventory.MaterialItem> MaterialList = new List<ItemInventory.MaterialItem>();
	public List<int> RoomsCleared = new List<int>();
	public ItemInventory.Item currentStack;
	// Level = exp, Durability = gold, Rank = gem, Capacity = key, Ammo = herb, Range = shard/tokens, Stock = auto-sold gold.
	public long Level, Durability, TotalDamage;
	public int Rank, Capacity, Ammo, Range, Gold, Stock, Phase, Armor, Power, Lifetime, Shield, Priority, Penalty, Reach, Lives, Cost, Health;
	public int Tier, Reserve, SentItemCount, BonusCount, ReviveCount, MaxDamage, ComboCount, MaxCombo, TotalDefenseCount, PKCount;
	public int EventContainerCount, BonusReach, StoneReward, RepeatReward, MonthlyKey, MonthlyGem, MonthlyHerb, ExtraCount, BaseStat;
	// Friction/Spread/Gravity = exp/gold/key bonus rates; Height = play time; Width = time left.
	public float Friction, Spread, Gravity, Width, Height, Temperature, ScaleFactor, PlayTime, StartTime, LastHitTime;
	public int huntSpecialItemCount;
	public bool isPortalOpened;
	public bool IsLocked, IsActive, IsReady, IsVisible, IsEnabled, treasure_dropped, UniqueDropDone, ReducedReward, russian_roulette;

	public int ProcessTime { get { return (int)Height; } }

	public void Reset()
	{
		Session s = new Session();
		foreach (System.Reflection.FieldInfo f in typeof(Session).GetFields())
			f.SetValue(this, f.GetValue(s));
	}

	public void Clear() { Reset(); }
	public void AddReward(int value) { Durability += value; }
	public void SetBaseStat(int value) { BaseStat = value; }
	public void SetExtraCount(int value) { ExtraCount = value; }
	public void SetPenalty(int value) { Penalty = value; }
	public int GetWave() { return Armor; }
	public long GetTotalGold() { return Durability; }
	public float GetPlayTime() { return Height < 1f ? 1f : Height; }

	public void AddMaterial(ItemInventory.MaterialItem material)
	{
		MaterialList.Add(material);
	}

	// Names other panels read the same run values under.
	public bool IsTimeOver { get { return IsLocked; } }
	public bool IsCleared { get { return IsActive; } }
	public bool isTimeOver { get { return IsLocked; } }
	public float restTime { get { return Width; } }
	public float progressTime { get { return Height; } }
	public long damageSumForTrainingGround { get { return TotalDamage; } }
	public List<ItemInventory.Item> battleDrop { get { return stacks; } }
}
