/*
 * Holds every stat and flag of one item, from tier and durability to display data such as icon,
 * model, sound and tint. Components holds further ItemData, so items can nest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemData
{
    public int Tier;
    public bool IsStackable;
    public bool IsEquipped;
    public int RequiredLevel;
    public int Durability;
    public int MaxDurability;
    public float Weight;
    public float Price;
    public float Damage;
    public float Range;
    public float Speed;
    public int Quality;
    /// <summary>
    /// Effects and Components have no initializer, so they stay null until assigned.
    /// </summary>
    public List<EffectEntry> Effects;
    public List<ItemData> Components;
    public int SlotIndex;
    public short Rarity;
    public float Cooldown;
    public int Category;
    public bool IsQuest;
    public bool IsUsable;
    public bool IsSellable;
    public bool IsTradable;
    public bool IsBound;
    public bool IsHidden;
    public bool IsNew;
    public bool IsLocked;
    public bool IsFavorite;
    public bool IsCraftable;
    public bool IsEnchanted;
    public int SocketCount;
    public int UpgradeLevel;
    public bool IsDisabled;
    /// <summary>
    /// A new item counts as one.
    /// </summary>
    public int Count = 1;
    /// <summary>
    /// NameKey starts as a key in the same # form that AccountPanel passes to
    /// GameContext.GetLocalizeString.
    /// </summary>
    public string NameKey = "#ITEMNAME_DAGGER";
    public string IconName = string.Empty;
    public string ModelPath = string.Empty;
    public string SoundName = string.Empty;
    public string Description = string.Empty;
    public string DebugSuffix = "(Test)";
    public string Tag = string.Empty;
    public Vector3 Offset = Vector3.zero;
    public Vector3 Scale = Vector3.one;
    public Color Tint = Color.white;
};
