/*
 * Every physics step copies the coin count and boost flag into two labels; while a game runs, it
 * also shows the primary objects, hides the secondary ones and enables the toggle buttons, and
 * AddCoins and Boost start purchases.
 */
using UnityEngine;

public class StatusPanel : MonoBehaviour {
    public GameObject[] PrimaryObjects;
    public GameObject[] SecondaryObjects;
    public MenuButton[] ToggleButtons;
    public SA_Label Scorelabel;
    public SA_Label StatusLabel;

    void Awake(){GameManager.init();}

    void FixedUpdate () {
        Scorelabel.text = "Total Coins: " + PlayerFlags.CoinCount;
        if(PlayerFlags.CoinsBoostActive){StatusLabel.text = "Boost Enabled";}
        else{StatusLabel.text = "Boost Disabled";}
        // Outside a game only the buttons are disabled, and the objects keep whatever visibility
        // they last had.
        if(GameManager.InGame){foreach (GameObject go in PrimaryObjects){go.SetActive(true);} foreach (GameObject go in SecondaryObjects){go.SetActive(false);}
            foreach(MenuButton bs in ToggleButtons){bs.EnabledButton();}}
        else{foreach(MenuButton bs in ToggleButtons){bs.DisabledButton();}}
    }
    public void AddCoins(){GameManager.purchase("small_coins_bag");}
    public void Boost(){GameManager.purchase("coins_bonus");}
}
