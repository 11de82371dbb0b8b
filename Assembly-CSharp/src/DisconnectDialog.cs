using System.Collections;
using UnityEngine;

public class DisconnectDialog : UiPanel
{
    void OnAskDisconnect(int choice) {
        // Choices 0 and 1 both return to the logo scene; any other value quits the application.
        if (choice == 0 || choice == 1) {
            GameContext.LoadLogoScene();
        }
        else {
            Application.Quit();
        }
    }

    IEnumerator CoShutDown() {
        // Waits 60 seconds before shutting down the login network and prompting the player.
        yield return new WaitForSeconds(60f);
        GameContext.LoginNetwork.Shutdown();
        MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", new MessagePopup.ChoiceCallback(OnAskDisconnect));
        // Deactivating triggers OnDisable, which releases the input lock taken in OnEnable.
        gameObject.SetActive(false);
    }

    void OnDisable() {
        InputLockEx(false);
    }
    public DisconnectDialog() : base() { }
    public override void Awake() {
        base.Awake();
        // Starts hidden after base setup.
        this.Hide();
    }
    void OnEnable() {
        InputLockEx(true);
    }
    public override void OnDestroy() {
        base.OnDestroy();
    }
}
