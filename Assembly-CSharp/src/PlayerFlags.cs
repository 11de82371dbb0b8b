/*
 * Keeps the player's coin total and a coin-boost flag in PlayerPrefs, and adds coins with a 20%
 * bonus while the boost is on.
 */
using UnityEngine;
/// <summary>
/// The boost counts as on whenever its key exists, whatever value it holds. The bonus is rounded
/// down: 7 coins gives a bonus of 1, so 8 are added.
/// </summary>
public class PlayerFlags{public static void AddCoins(int amount){if(CoinsBoostActive)amount+= Mathf.FloorToInt(amount*0.2f);PlayerPrefs.SetInt(("coins"),CoinCount+amount);}public static bool CoinsBoostActive{get{if(PlayerPrefs.HasKey(("coins_boost")))return true;return false;}}public static void EnableCoinsBoost(){PlayerPrefs.SetInt(("coins_boost"),1);}public PlayerFlags(){ }public static int CoinCount{get{if(PlayerPrefs.HasKey(("coins")))return PlayerPrefs.GetInt(("coins"));return 0;}}}
