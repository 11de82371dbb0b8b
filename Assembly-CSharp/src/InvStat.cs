/*
 * Holds one stat entry for an item (which stat, base or bonus, and amount), serializable by Unity,
 * and provides display text plus two comparers for ordering an item's stats. The weapon order puts
 * Damage first and the armor order puts Armor first.
 */
using UnityEngine;

[System.Serializable]
public class InvStat  {
    public enum StatKind : int {
        Strength,Constitution,Agility,Intelligence,Damage,Crit,Armor,Health,Mana,Unspecified
    }
    public enum ModifierKind : int {
        Base,Bonus
    }

    public StatKind id;
    public ModifierKind modifier;
    public int amount;

    /// <summary>
    /// Returns the enum member name as written, e.g. "Crit".
    /// </summary>
    public static string GetName(StatKind a) {
        return  a.ToString();
    }

    /// <summary>
    /// Builds an integer key per stat and orders ascending. Damage subtracts 10000 and Armor 5000
    /// so they lead, a negative amount adds 1000, and Bonus adds 100, all outweighing enum order
    /// (0–9). Example: Damage base gives -9996, Armor base -4994, Strength bonus 100 and negative
    /// Strength 1000, in that order.
    /// </summary>
    public static int CompareWeapon(InvStat a, InvStat b) {
        int aid,bid;
        aid = (int)a.id;
        bid = (int)b.id;
        if (a.id==StatKind.Damage) aid-=10000; else if (a.id==StatKind.Armor) aid-=5000;
        if (b.id==StatKind.Damage) bid-=10000; else if (b.id==StatKind.Armor) bid-=5000;

        if (a.amount<0) aid+=1000;
        if (b.amount<0) bid+=1000;

        if (a.modifier==ModifierKind.Bonus) aid+=100;
        if (b.modifier==ModifierKind.Bonus) bid+=100;

        if (aid<bid) return -1;
        else if (aid>bid) return 1;
        return 0;
    }


    /// <summary>
    /// Unspecified has no case and falls through to null.
    /// </summary>
    public static string GetDescription(StatKind a) {
        switch (a) {
        case StatKind.Strength:
            return "Strength increases melee damage";
        case StatKind.Constitution:
            return "Constitution increases health";
        case StatKind.Agility:
            return "Agility increases armor";
        case StatKind.Intelligence:
            return "Intelligence increases mana";
        case StatKind.Damage:
            return "Damage adds to the amount of damage done in combat";
        case StatKind.Crit:
            return "Crit increases the chance of landing a critical strike";
        case StatKind.Armor:
            return "Armor protects from damage";
        case StatKind.Health:
            return "Health prolongs life";
        case StatKind.Mana:
            return "Mana increases the number of spells that can be cast";            
        }
        return null;

    }

    /// <summary>
    /// Uses the same key scheme as CompareWeapon with Armor and Damage swapped, so Armor base
    /// (6-10000 = -9994) sorts before Damage base (4-5000 = -4996).
    /// </summary>
    public static int CompareArmor(InvStat a, InvStat b) {
        int aid,bid;
        aid = (int)a.id;
        bid = (int)b.id;
        if (a.id==StatKind.Armor) aid-=10000; else if (a.id==StatKind.Damage) aid-=5000;
        if (b.id==StatKind.Armor) bid-=10000; else if (b.id==StatKind.Damage) bid-=5000;
        
        if (a.amount<0) aid+=1000;
        if (b.amount<0) bid+=1000;
        
        if (a.modifier==ModifierKind.Bonus) aid+=100;
        if (b.modifier==ModifierKind.Bonus) bid+=100;
        
        if (aid<bid) return -1;
        else if (aid>bid) return 1;
        return 0;
    }
}
