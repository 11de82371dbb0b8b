/*
 * Shows a Google Play sign-in panel: Awake subscribes to connection and friend-list events, which
 * write status text and the player name. Each FixedUpdate syncs the preview texture, the menu
 * buttons and the connect button title with the current connection state. Each Update refills up
 * to six friend rows from the manager's friends list. The material texture read in Awake is kept
 * as the fallback image for the preview and for friend avatars.
 */
using UnityEngine;

public class FriendsPanel : MonoBehaviour
{

    public GameObject previewObject;
    public SA_Label infoLabel;
    public MenuButton actionPanel;
    /// <summary>
    /// Texture the preview material had at Awake, restored when not connected and used for friends
    /// without an icon.
    /// </summary>
    private Texture defaultTexture;

    public MenuButton[] menuButtons;
    public CustomPlayerUIRow[] friendRows;


    void Awake()
    {
        infoLabel.text = "Player Disconnected";
        defaultTexture = previewObject.GetComponent<Renderer>().material.mainTexture;

        GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
        GooglePlayManager.ActionFriendsListLoaded += OnFriendListLoaded;


        // Already connected at startup: this shows the player name even though the connect event
        // came before these handlers were subscribed.
        if (GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED)
        {
            OnPlayerConnected();
        }



    }

    public void LoadFriendsList()
    {
        MonoSingleton<GooglePlayManager>.LegacyInstance.LoadFriends();
    }


    void OnConnectionResult(StatusChecker result)
    {
        SA_StatusBar.text = "ConnectionResul:  " + result.Status.ToString();
    }

    void OnFriendListLoaded(StatusCode result)
    {
        // Unsubscribes on the first result, so later friend-list loads no longer update the status
        // bar.
        GooglePlayManager.ActionFriendsListLoaded -= OnFriendListLoaded;
        SA_StatusBar.text = "Load Friends Result:  " + result.Level.ToString();
    }

    void OnPlayerConnected()
    {
        SA_StatusBar.text = "Player Connected";
        infoLabel.text = MonoSingleton<GooglePlayManager>.LegacyInstance.player.name;
    }

    void OnPlayerDisconnected()
    {
        SA_StatusBar.text = "Player Disconnected";
        infoLabel.text = "Player Disconnected";


    }


    void FixedUpdate()
    {
        if (GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED)
        {
            // Keeps the previous texture until the player's icon is non-null.
            if (MonoSingleton<GooglePlayManager>.LegacyInstance.player.icon != null)
            {
                previewObject.GetComponent<Renderer>().material.mainTexture = MonoSingleton<GooglePlayManager>.LegacyInstance.player.icon;
            }

        }
        else
        {
            previewObject.GetComponent<Renderer>().material.mainTexture = defaultTexture;
        }

        string title = "Connect";

        // Title by state: connected gives "Disconnect", disconnected or unconfigured gives
        // "Connect", and any other state gives "Connecting..". The menu buttons are enabled only
        // while connected.
        if (GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED)
        {
            title = "Disconnect";

            foreach (MenuButton button in menuButtons)
            {
                button.EnabledButton();
            }
        }
        else
        {

            foreach (MenuButton button in menuButtons)
            {
                button.DisabledButton();
            }

            if (GooglePlayConnection.State == SwipeDirection.STATE_DISCONNECTED || GooglePlayConnection.State == SwipeDirection.STATE_UNCONFIGURED)
            {
                title = "Connect";
            }
            else
            {
                title = "Connecting..";
            }
        }

        actionPanel.text = title;
    }

    /// <summary>
    /// Toggles the connection: disconnects when connected, otherwise calls Connect, including while
    /// a connection is in progress.
    /// </summary>
    private void ConncetButtonPress()
    {
        if (GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED)
        {
            SA_StatusBar.text = "Disconnecting from Play Service...";
            MonoSingleton<GooglePlayConnection>.Instance.Disconnect();
        }
        else
        {
            SA_StatusBar.text = "Connecting to Play Service...";
            MonoSingleton<GooglePlayConnection>.Instance.Connect();
        }
    }

    void Update()
    {
        // Every row is disabled each frame and then only the rows filled below are written again.
        foreach (CustomPlayerUIRow row in friendRows)
        {
            row.Disable();
        }


        if (GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED)
        {
            // Size is the row index and counts every friend id, so a friend whose PlayerInfo is
            // not found still uses up a row, which stays disabled.
            int Size = 0;
            foreach (string pid in MonoSingleton<GooglePlayManager>.LegacyInstance.friendsList)
            {

                PlayerInfo p = MonoSingleton<GooglePlayManager>.LegacyInstance.GetPlayerById(pid);
                if (p != null)
                {
                    friendRows[Size].playerId.text = p.playerId;
                    friendRows[Size].playerName.text = p.name;
                    if (p.hasIcon && p.icon != null)
                    {
                        friendRows[Size].hasIcon.text = "Yes";
                    }
                    else
                    {
                        friendRows[Size].hasIcon.text = "No";
                    }


                    if (p.hasImage && p.image != null)
                    {
                        friendRows[Size].hasImage.text = "Yes";
                    }
                    else
                    {
                        friendRows[Size].hasImage.text = "No";
                    }

                    // Turned back on here because the row was disabled at the top of this frame.
                    friendRows[Size].avatar.GetComponent<Renderer>().enabled = true;


                    if (p.hasIcon && p.icon != null)
                    {
                        friendRows[Size].avatar.GetComponent<Renderer>().material.mainTexture = p.icon;
                    }
                    else
                    {
                        friendRows[Size].avatar.GetComponent<Renderer>().material.mainTexture = defaultTexture;
                    }
                }



                Size++;
                // Stops once Size reaches 6, after rows 0 to 5 have been processed. For example,
                // with eight friends only the first six are considered.
                if (Size > 5)
                {
                    return;
                }
            }
        }
    }
}
