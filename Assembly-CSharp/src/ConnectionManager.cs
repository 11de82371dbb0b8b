/*
 * Keeps the client's network links alive and connects, reconnects and restores them from one
 * MonoBehaviour that registers itself in GameContext. While enabled, two coroutines run: one sends
 * a keep-alive to the login and game networks every 30 seconds and stops after a date check fails,
 * and one asks the login server for the repository every 300 seconds. A restore-session event
 * restarts a delayed restore request. The static Connect methods each shut a network down, point
 * it at a service listener and reconnect it. The instance methods guard the chat connection with a
 * busy flag and push option-set changes to the login server.
 */
using UnityEngine;
using System.Collections;
using MessageDef;
using meldelin;
using System.Net;
using System.Net.Sockets;
using UnityEngine.UI;

public class ConnectionManager : MonoBehaviour
{
    private enum AddressSource
    {
        Local,
        Remote,
    }

    private enum AddressProtocol
    {
        IPv4,
        IPv6,
    }

    /// <summary>
    /// Set only when the application is paused, so that resuming sends one immediate keep-alive.
    /// </summary>
    bool isPaused;
    /// <summary>
    /// Set only by CoConnectToChatServer while it runs. TryConnectToChatServer reads it to avoid
    /// starting a second attempt.
    /// </summary>
    bool isConnecting;

    public bool IsBusy
    {
        get { return isConnecting; }
        set { isConnecting = value; }
    }

    void Awake()
    {
        // Other code reaches this instance through GameContext.PanelHandler.
        GameContext.PanelHandler = this;
    }

    void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_SendRestoreSession", OnSendRestoreSession);
        // Coroutines are started by string name so that StopCoroutine with the same name can stop
        // them.
        StartCoroutine("CoKeepAlive", 30.0f);
        StartCoroutine("CoRepository", 300.0f);
    }

    void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_SendRestoreSession", OnSendRestoreSession);
        GameContext.LoginNetwork.Shutdown();
        GameContext.GameNetwork.Shutdown();
        GameContext.ChatNetwork.Shutdown();
    }

    void OnSendRestoreSession()
    {
        // Stopping first restarts the 3-second delay, so a burst of events sends a single restore
        // request.
        StopCoroutine("CoRestoreSession");
        StartCoroutine("CoRestoreSession");
    }

    void OnApplicationPause(bool paused)
    {
        if (paused == true)
        {
            GameContext.CheckDateHack(120, false);
            isPaused = true;
        }
        else
        {
            // On resume, the keep-alive below goes out at once instead of waiting up to 30 seconds
            // for CoKeepAlive.
            GameContext.CheckDateHack(0, true);
            if (isPaused == true)
            {
                isPaused = false;
                var keepAlive = new Send_eMI_C_KeepAlive();
                if (GameContext.LoginNetwork.IsConnected())
                    GameContext.LoginNetwork.Send(keepAlive);
                if (GameContext.GameNetwork.IsConnected())
                    GameContext.GameNetwork.Send(keepAlive);
            }
        }
    }

    void OnAskDisconnect(int choice)
    {
        // Choices 0 and 1 return to the logo scene. Any other value quits the application.
        if (choice == 0 || choice == 1)
        {
            GameContext.LoadLogoScene();
        }
        else
        {
            Application.Quit();
        }
    }

    void OnQuitUnknownID(int choice)
    {
        Application.Quit();
    }

    /// <summary>
    /// Returns the first address of the requested family, or null in three cases: IPv6 is requested
    /// without OS support, the host has no matching address, or a Remote lookup has a null or empty
    /// hostName. Local resolves this machine's own host name. Dns.GetHostEntry blocks and can throw
    /// SocketException.
    /// </summary>
    private static IPAddress getIPAddress(string hostName, AddressSource source, AddressProtocol protocol)
    {
        if (protocol == AddressProtocol.IPv6)
        {
            if (Socket.OSSupportsIPv6 == false)
            {
                return null;
            }
        }

        if (source == AddressSource.Local)
        {
            var localEntry = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var address in localEntry.AddressList)
            {
                if (protocol == AddressProtocol.IPv4)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address;
                    }
                }
                else if (protocol == AddressProtocol.IPv6)
                {
                    if (address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        return address;
                    }
                }
            }
            return null;
        }
        else if (source == AddressSource.Remote)
        {
            if (string.IsNullOrEmpty(hostName) == true)
            {
                return null;
            }
            else
            {
                var remoteEntry = Dns.GetHostEntry(hostName);
                foreach (var address in remoteEntry.AddressList)
                {
                    if (protocol == AddressProtocol.IPv4)
                    {
                        if (address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return address;
                        }
                    }
                    else if (protocol == AddressProtocol.IPv6)
                    {
                        if (address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            return address;
                        }
                    }
                }

                return null;
            }
        }

        return null;
    }

    IEnumerator CoKeepAlive(float interval)
    {
        // The one-second delay before the first send gives the connections time to open after
        // OnEnable.
        yield return new WaitForSeconds(1.0f);
        var keepAlive = new Send_eMI_C_KeepAlive();
        while (true)
        {
            // The flag is 2 only when the time scale is exactly 2.0. For example, 1.0 or 3.0 both
            // send 1.
            if (Time.timeScale == 2.0f)
                keepAlive.dummy = 2;
            else
                keepAlive.dummy = 1;
            if (GameContext.LoginNetwork.IsConnected())
                GameContext.LoginNetwork.Send(keepAlive);
            if (GameContext.GameNetwork.IsConnected())
                GameContext.GameNetwork.Send(keepAlive);

            if (GameContext.CheckDateHack(120, false))
            {
                // Breaking ends the keep-alives for good. Quitting is left to OnQuitUnknownID
                // after the popup.
                MessagePopup.SimpleMsgAutoClose("#MSG_DATEERROR", OnQuitUnknownID, 5.0f, true);
                break;
            }
            else
            {
                yield return new WaitForSeconds(interval);
            }
        }
    }

    IEnumerator CoRepository(float interval)
    {
        while (true)
        {
            // Waiting first means the first request goes out only after a full interval.
            yield return new WaitForSeconds(interval);
            // The request is skipped outside lobby mode, while the repository panel is open, or
            // while the login network is disconnected.
            if (GameContext.ClientHandler.IsLobbyMode() && !UiPanel.IsShow("RepositoryPanel") && GameContext.LoginNetwork.IsConnected())
            {
                var request = new Send_Msg_C_GetRepository();
                GameContext.LoginNetwork.Send(request);
            }
        }
    }

    IEnumerator CoRestoreSession()
    {
        var delay = 3.0f;

        yield return new WaitForSeconds(delay);
        var restore = new Send_Msg_C_RestoreSession();
        // The stored player, game and start-time options identify the session to be restored.
        restore.player_id = GameContext.Options.PlayerId;
        restore.machine_id = GameContext.Options.GameId;
        restore.session_id = GameContext.Options.StartTime;
        GameContext.LoginNetwork.Send(restore);
    }

    IEnumerator CoConnectToChatServer()
    {
        isConnecting = true;
        // Waiting until the end of the frame means the connection attempt runs after this frame's
        // rendering.
        yield return new WaitForEndOfFrame();
        if (ConnectChatServer())
        {
            isConnecting = false;
        }
        else
        {
            isConnecting = false;
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", GameContext.GetLocalizeString("#MSG_CHAT_TIMEOUT"));
        }
    }

    public static bool Connect()
    {
        // Shutting down first replaces any existing connection. The listener is set before Connect
        // so the new connection's events reach the service.
        GameContext.LoginNetwork.Shutdown();
        GameContext.LoginNetwork.SetEventListener(GameContext.ChatService);
        GameContext.LoginNetwork.Connect(GameConstants.LoginHost, GameConstants.LobbyPort);
        return true;
    }

    public static bool ConnectChatServer()
    {
        GameContext.GameNetwork.Shutdown();
        GameContext.GameNetwork.SetEventListener(GameContext.ItemService);
        GameContext.GameNetwork.Connect(GameConstants.LoginHost, GameConstants.GamePort);
        return true;
    }

    public static bool ConnectRaidServer()
    {
        GameContext.ChatNetwork.Shutdown();
        GameContext.ChatNetwork.SetEventListener(GameContext.MissionService);
        GameContext.ChatNetwork.Connect(GameConstants.LoginHost, GameConstants.ChatPort);
        return true;
    }

    /// <summary>
    /// Returns true while an attempt is running or after one is started. Returns false only when
    /// the game network is already connected.
    /// </summary>
    public bool TryConnectToChatServer()
    {
        if (isConnecting)
        {
            return true;
        }
        if (!GameContext.GameNetwork.IsConnected())
        {
            StartCoroutine("CoConnectToChatServer");
            return true;
        }
        return false;
    }

    /// <summary>
    /// One index is applied to all three sets. Each field that differs is updated and sent as its
    /// own message. For example, with stat 1, class 2 and equip 2, setIndex 2 sends only the stat
    /// message and returns true.
    /// </summary>
    public bool SetSetLink(int setIndex)
    {
        var changed = false;
        if (setIndex != GameContext.Options.StatSetIndex)
        {
            changed = true;
            GameContext.Options.StatSetIndex = setIndex;
            var statMsg = new Send_Msg_C_SetStatSet();
            statMsg.stat_set = GameContext.Options.StatSetIndex;
            GameContext.LoginNetwork.Send(statMsg);
        }
        if (setIndex != GameContext.Options.ClassSetIndex)
        {
            changed = true;
            GameContext.Options.ClassSetIndex = setIndex;
            var classMsg = new Send_Msg_C_SetClassSet();
            classMsg.class_set = GameContext.Options.ClassSetIndex;
            GameContext.LoginNetwork.Send(classMsg);
        }
        if (setIndex != GameContext.Options.EquipSetIndex)
        {
            changed = true;
            GameContext.Options.EquipSetIndex = setIndex;
            var equipMsg = new Send_Msg_C_SetEquipSet();
            equipMsg.equip_set = GameContext.Options.EquipSetIndex;
            GameContext.LoginNetwork.Send(equipMsg);
        }
        return changed;
    }
}
