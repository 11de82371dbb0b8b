/*
 * Tracks the hero's timed bonuses and a random "spin" buff, shared through one lazily created
 * instance. Four bonus values (exp, gold, key, speed) are held in SecureFloat fields. Their
 * getters return the stored value only while a matching buff is active: either a time window read
 * from GameContext.Options or a server event buff received through SetEventBuffs. UpdateAdBuff
 * writes the stored values from those same checks, so while a window is open the getters return
 * what it last wrote. Spin picks one entry of the option table built in the constructor and
 * records it in currentSpin, which GetBuffString and the alias properties read.
 */
using System;
using System.Collections.Generic;
using LocalizationJson;
using MessageDef;
using System.Linq;
using UnityEngine;

public class BuffManager
{
    /// <summary>
    /// One entry of the spin table: an attribute id with a value range, both bounds held in
    /// SecureFloat wrappers behind float properties.
    /// </summary>
    public class BuffOption
    {
        public int AttrId;
        private SecureFloat minValue = new SecureFloat();
        private SecureFloat maxValue = new SecureFloat();

        public float MinValue { get => minValue.Value ; set => minValue.Value = value; }
        public float MaxValue { get => maxValue.Value ; set => maxValue.Value = value; }

        public BuffOption(int attrId, float minValue, float maxValue)
        {
            AttrId = attrId;
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }

    /// <summary>
    /// Holds the single attribute rolled by Spin; AttrId 0 means nothing has been rolled or the
    /// result was Reset.
    /// </summary>
    public class SpinResult
    {
        public int AttrId;
        private SecureFloat value = new SecureFloat();

        public float Value { get => value.Value ; set => this.value.Value = value; }
        public int Type { get { return AttrId; } }
        public float GetValue(int id) { return this[id]; }

        public void Reset()
        {
            AttrId = 0;
            value.Value = 0f;
        }

        /// <summary>
        /// Returns the rolled value only when id matches AttrId, otherwise 0; e.g. after rolling
        /// AttrId 4 with 0.25, this[4] is 0.25 and this[16] is 0.
        /// </summary>
        public float this[int id]
        {
            get {
                if (this.AttrId == id)
                {
                    return this.value.Value;
                }
                else
                {
                    return 0f;
                }
            }
        }
    }

    private static BuffManager instance;
	/// <summary>
	/// Created on first access and reused afterwards; Instance and GetInstance below return this
	/// same object.
	/// </summary>
	public static BuffManager DropRate { get { if (instance == null) instance = new BuffManager(); return instance; } }

    /// <summary>
    /// Each getter gates the stored value on its buff check, so a value left at 1 after its window
    /// closes still reads as 0 (or 1 for speed) before UpdateAdBuff runs again.
    /// </summary>
    public float ExpBonus { get => (IsValidBuffExpUp() || HasEventBuff((int)EnumBuffType.ExpUp)) ? expBonus.Value : 0f ; set => expBonus.Value = value; }
    public float GoldBonus { get => (IsValidBuffGoldUp() || HasEventBuff((int)EnumBuffType.GoldUp)) ? goldBonus.Value : 0f ; set => goldBonus.Value = value; }
    public float KeyBonus { get => (IsValidBuffKeyUp() || HasEventBuff((int)EnumBuffType.KeyUp)) ? keyBonus.Value : 0f ; set => keyBonus.Value = value; }
    public float SpeedMultiplier { get => (IsValidBuffSpeedUpByGem() || IsValidBuffSpeedUp() || HasEventBuff((int)EnumBuffType.SpeedUp)) ? speedMultiplier.Value : 1f ; set => speedMultiplier.Value = value; }

	private bool isActive;
	public bool IsActive { get => isActive; set => isActive = value; }

	private List<BuffManager.BuffOption> buffOptions = new List<BuffManager.BuffOption>();
	public List<BuffManager.BuffOption> BuffOptions { get => buffOptions; }

	private BuffManager.SpinResult currentSpin = new BuffManager.SpinResult();
	public BuffManager.SpinResult CurrentSpin { get => currentSpin; }


	private List<int> eventBuffs = new List<int>();
	/// <summary>
	/// Time.time of the last SetEventBuffs or of the last expiry in HasEventBuff; the event list
	/// counts as valid for 60 seconds from it.
	/// </summary>
	private float eventBuffTime = 0f;

	private SecureFloat expBonus = new SecureFloat();
	private SecureFloat goldBonus = new SecureFloat();
	private SecureFloat keyBonus = new SecureFloat();
	private SecureFloat speedMultiplier = new SecureFloat();

    /// <summary>
    /// Fills the table that Spin and SpinBuffString pick from, each entry as attribute id, minimum,
    /// maximum; picks are uniform over the entries added to the list.
    /// </summary>
    public BuffManager()
    {
        BuffManager.BuffOption data = null;

        data = new BuffManager.BuffOption(3, 0.01f, 0.1f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(4, 0.01f, 0.5f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(5, 0.01f, 0.1f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(6, 0.01f, 0.1f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(7, 0.01f, 0.2f);
        data = new BuffManager.BuffOption(70, 0.01f, 0.3f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(46, 0.01f, 0.3f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(47, 0.01f, 0.3f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(48, 0.01f, 0.3f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(49, 0.01f, 0.3f);
        this.buffOptions.Add(data);
        data = new BuffManager.BuffOption(33, 0.1f, 1f);
        this.buffOptions.Add(data);
    }

	/// <summary>
	/// Builds a display string from a random entry and a random value in its range, both ends
	/// inclusive for the float Range overload, without changing currentSpin.
	/// </summary>
	public string SpinBuffString()
    {
        BuffManager.BuffOption data = this.buffOptions[UnityEngine.Random.Range(0, this.buffOptions.Count)];
        return string.Format("{0} {1}", GameDataTables.Instance.GetAttrName(data.AttrId, 0f), GameDataTables.Instance.GetAttrValueString(data.AttrId, UnityEngine.Random.Range(data.MinValue, data.MaxValue)));
    }

    public void Spin()
    {
        BuffManager.BuffOption data = this.buffOptions[UnityEngine.Random.Range(0, this.buffOptions.Count)];
        this.currentSpin.Reset();
        this.currentSpin.AttrId = data.AttrId;
        // The int Range overload excludes its maximum, so num is 1 to 4 and the value is a quarter
        // step of MaxValue: with MaxValue 0.5 and num 3, 0.75 * 0.5 = 0.375.
        int num = UnityEngine.Random.Range(1, 5);
        float num2 = (float)num * 0.25f;
        this.currentSpin.Value = data.MaxValue * num2;
    }

    /// <summary>
    /// For each of the four buff types, hands the hero a 60 second duration while the event buff is
    /// present and 0 otherwise.
    /// </summary>
    public void UpdateEventBuff()
    {
        GameContext.ClientHandler.Hero.AddBuff(null, (int)EnumBuffType.ExpUp, 0f, HasEventBuff((int)EnumBuffType.ExpUp) ? 60f : 0f, null);
        GameContext.ClientHandler.Hero.AddBuff(null, (int)EnumBuffType.GoldUp, 0f, HasEventBuff((int)EnumBuffType.GoldUp) ? 60f : 0f, null);
        GameContext.ClientHandler.Hero.AddBuff(null, (int)EnumBuffType.KeyUp, 0f, HasEventBuff((int)EnumBuffType.KeyUp) ? 60f : 0f, null);
        GameContext.ClientHandler.Hero.AddBuff(null, (int)EnumBuffType.SpeedUp, 0f, HasEventBuff((int)EnumBuffType.SpeedUp) ? 60f : 0f, null);
    }

    /// <summary>
    /// Sets each stored bonus to its active value (1, or 2 for speed) when its timed or event buff
    /// is on, and to the neutral value otherwise; it writes through the shared instance, not this.
    /// </summary>
    public void UpdateAdBuff()
    {
        if (IsValidBuffExpUp() || HasEventBuff((int)EnumBuffType.ExpUp))
        {
            BuffManager.DropRate.ExpBonus = 1f;
        }
		else
        {
            BuffManager.DropRate.ExpBonus = 0f;
        }
        if (IsValidBuffGoldUp() || HasEventBuff((int)EnumBuffType.GoldUp))
        {
            BuffManager.DropRate.GoldBonus = 1f;
        }
		else
        {
            BuffManager.DropRate.GoldBonus = 0f;
        }
        if (IsValidBuffKeyUp() || HasEventBuff((int)EnumBuffType.KeyUp))
        {
            BuffManager.DropRate.KeyBonus = 1f;
        }
		else
        {
            BuffManager.DropRate.KeyBonus = 0f;
        }
        if (IsValidBuffSpeedUpByGem() || IsValidBuffSpeedUp() || HasEventBuff((int)EnumBuffType.SpeedUp))
        {
            BuffManager.DropRate.SpeedMultiplier = 2f;
        }
		else
        {
            BuffManager.DropRate.SpeedMultiplier = 1f;
        }
    }

    /// <summary>
    /// Treats Options.RuneCount as a Unix start time in seconds; true only while now lies within
    /// [start, start + 3600], one hour. The sibling checks do the same with their own field.
    /// </summary>
    public bool IsValidBuffKeyUp()
    {
		return GameContext.Options.RuneCount <= GameContext.UniversalTimeToUnixTimeStamp() && GameContext.Options.RuneCount + 3600L >= GameContext.UniversalTimeToUnixTimeStamp();
    }


    public bool IsValidBuffGoldUp()
    {
        return GameContext.Options.LastUpdateTime <= GameContext.UniversalTimeToUnixTimeStamp() && GameContext.Options.LastUpdateTime + 3600L >= GameContext.UniversalTimeToUnixTimeStamp();
    }

    public bool IsValidBuffExpUp()
    {
        return GameContext.Options.WeeklyCount <= GameContext.UniversalTimeToUnixTimeStamp() && GameContext.Options.WeeklyCount + 3600L >= GameContext.UniversalTimeToUnixTimeStamp();
    }

    /// <summary>
    /// Same check over DailyCount with a two hour window of 7200 seconds.
    /// </summary>
    public bool IsValidBuffSpeedUp()
    {
		return GameContext.Options.DailyCount <= GameContext.UniversalTimeToUnixTimeStamp() && GameContext.Options.DailyCount + 7200L >= GameContext.UniversalTimeToUnixTimeStamp();
    }

    public bool IsValidBuffSpeedUpByGem()
    {
        return GameContext.Options.GemCount <= GameContext.UniversalTimeToUnixTimeStamp() && GameContext.Options.GemCount + 3600L >= GameContext.UniversalTimeToUnixTimeStamp();
    }

	/// <summary>
	/// Falls back to a localized message when no attribute is held.
	/// </summary>
	public string GetBuffString()
	{
		if (this.currentSpin.AttrId == 0)
		{
			return GameContext.GetLocalizeString("#MSG_NOTHINGRANDOMBUFF");
		}
		return GameDataTables.Instance.GetAttrName(this.currentSpin.AttrId, this.currentSpin.Value) + " " + GameDataTables.Instance.GetAttrValueString(this.currentSpin.AttrId, this.currentSpin.Value);
	}

    /// <summary>
    /// Replaces the event list with the message's buffs and restarts the 60 second validity period.
    /// </summary>
    public void SetEventBuffs(MessageDef.Recv_Msg_S_EventBuffs msg)
    {
        this.eventBuffs.Clear();
        this.eventBuffTime = Time.time;
        for (int i = 0; i < msg.buffs.Count; i++)
        {
            this.eventBuffs.Add(msg.buffs[i]);
        }
    }

    public bool HasEventBuff(int buffType)
    {
        // Any bonus getter can land here, so merely reading a property may clear the list. E.g.
        // buffs set at Time.time 100 are found until 160; after that, the first call clears them
        // and returns false until the next SetEventBuffs.
        if (Time.time - this.eventBuffTime >= 60f)
        {
            this.eventBuffTime = Time.time;
            this.eventBuffs.Clear();
            return false;
        }
        for (int i = 0; i < this.eventBuffs.Count; i++)
        {
            if (this.eventBuffs[i] == buffType)
            {
                return true;
            }
        }
        return false;
    }

    // The names callers use for the members above.
    public static BuffManager Instance { get { return DropRate; } }
    public static BuffManager GetInstance() { return DropRate; }
    public float ExpBuff { get { return ExpBonus; } }
    public float GoldBuff { get { return GoldBonus; } }
    public float KeyBuff { get { return KeyBonus; } }
    public float FrictionBonus { get { return ExpBonus; } }
    public float SpreadBonus { get { return GoldBonus; } }
    public float GravityBonus { get { return KeyBonus; } }
    public float Multiplier { get { return SpeedMultiplier; } }
    public float BuffRate { get { return SpeedMultiplier; } }
    // The spun random buff, indexed by attribute id (16 = drop rate).
    public BuffManager.SpinResult RandomBuff { get { return currentSpin; } }
    public BuffManager.SpinResult Values { get { return currentSpin; } }
    public BuffManager.SpinResult StatBonuses { get { return currentSpin; } }
    public BuffManager.SpinResult BonusStats { get { return currentSpin; } }
    public BuffManager.SpinResult Tracker { get { return currentSpin; } }
    public BuffManager.SpinResult Entries { get { return currentSpin; } }
    public BuffManager.SpinResult BuffTimer { get { return currentSpin; } }
    public BuffManager.SpinResult GetDropRate() { return currentSpin; }
    /// <summary>
    /// Reads attribute 16 from the spin through the indexer, so it is 0 unless the rolled AttrId is
    /// 16.
    /// </summary>
    public float FirstWeightScale { get { return currentSpin[16]; } }
}
