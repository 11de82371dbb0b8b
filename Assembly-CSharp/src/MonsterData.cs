/*
 * Holds one monster's spawn, combat, reward and display data. It also has read-only aliases that
 * expose some of these fields under other names.
 */
using System;

public class MonsterData
{
    public int Index;
    public string Id = string.Empty;
    public string Prefab = string.Empty;
    public string Category = string.Empty;
    public int Count = 1;
    public float Health;
    public float MoveSpeed;
    public float Sight;
    public float Hearing;
    public float AttackRange;
    public float AttackDamage;
    public float AttackInterval;
    public float Armor;
    public float Poise;
    public float Aggression;
    public float Wander;
    public bool CanFly;
    public string Sound = string.Empty;
    public int XpReward;
    public string Animator = string.Empty;
    public int GoldReward;
    public string Icon = string.Empty;
    public string Tooltip = string.Empty;
    /// <summary>
    /// Tags has four slots, and each starts null.
    /// </summary>
    public string[] Tags = new string[4];
    /// <summary>
    /// Dialogue and Movement stay null until assigned, so the DropTable alias also returns null
    /// until then.
    /// </summary>
    public DialogueLines Dialogue;
    public float Scale;
    public int Tier;
    public float SpawnWeight;
    public MovementProfile Movement;

    // The drop code's names for the columns above (dropchance, dropcount, dropinfo).
    public float DropChance { get { return Scale; } }
    /// <summary>
    /// DropChance and ItemDropRate both read Scale, so setting Scale changes both.
    /// </summary>
    public float ItemDropRate { get { return Scale; } }
    public int DropCount { get { return Tier; } }
    public MovementProfile DropTable { get { return Movement; } }
    /// <summary>
    /// MonsterId and EventId both return Index, and DropCount returns Tier.
    /// </summary>
    public int MonsterId { get { return Index; } }
    public int EventId { get { return Index; } }
    public string NameId { get { return Id; } }
};
