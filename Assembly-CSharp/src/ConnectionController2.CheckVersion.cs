/*
 * Downloads a gate text file for the selected server, parses it as JSON and, comparing against a
 * fixed client version of 241, shows an error or maintenance popup, asks for an update, or stores
 * ports and hosts in shared GameConstants fields and starts progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ConnectionController2 : UiPanel
{
    #region enumerator

    IEnumerator CheckVersion()
    {
        string tmpstr;
        this.currentStatusKey = "#CHECK_VERION";
        this.StatusLabel.text = GameContext.GetLocalizeString(this.currentStatusKey);
        this.isConnecting = false;

        tmpstr = "https://gate-cdn.example/unknownhero";
        tmpstr += "/";
        tmpstr += GameContext.SelectedServer.Detail;
        tmpstr += "/gateforgoogle.txt";
        // The path segment comes from the selected server's Detail.
        WWW www = new WWW(tmpstr);

        // Suspends the coroutine until the download finishes or fails.
        yield return www;

        if (www.error != null)
        {
            MessagePopup.SimpleMsg("#MSG_HTTP_GATEINFO", new MessagePopup.ChoiceCallback(this.OnError), true);
        }
        else
        {
            JsonReader config = new JsonReader(www.text);
            if (config == null)
            {
                MessagePopup.SimpleMsg("#MSG_HTTP_GATEINFO", new MessagePopup.ChoiceCallback(this.OnError), true);
            }
            else
            {
                int maintenance = config.GetInt32("maintenance", 0);
                int version = config.GetInt32("version", 0);

                // Maintenance only applies when the config version is at least 241; with
                // maintenance 1 and version 240 the code falls through to the port setup.
                if (maintenance > 0 && version >= 241)
                {
                    MessagePopup.SimpleMsg("#MSG_MAINTENANCE", new MessagePopup.ChoiceCallback(this.OnMaintenance), true);
                }
                else if (version > 241)
                {
                    this.AskUpdateNewVersion();
                }
                else
                {
                    int new_version = config.GetInt32("new_version", 0);
                    // A new_version of exactly 241 selects new_port and new_chat_port; any other
                    // value uses port and chat_port, defaulting to 30001 and 40001 when absent.
                    if (new_version == 241)
                    {
                        GameConstants.LobbyPort = config.GetInt32("new_port", 30001);
                        GameConstants.GamePort = config.GetInt32("new_chat_port", 40001);
                    }
                    else
                    {
                        GameConstants.LobbyPort = config.GetInt32("port", 30001);
                        GameConstants.GamePort = config.GetInt32("chat_port", 40001);
                    }
                    // Missing keys keep the current hosts.
                    GameConstants.LoginHost = config.GetString("domain", GameConstants.LoginHost);
                    GameConstants.ChatHost = config.GetString("chat_domain", GameConstants.ChatHost);
                    this.ServerInfoRoot.SetActive(false);
                    this.ServerListRoot.SetActive(false);

                    // Both timers start from the same moment, just before progress begins.
                    this.lastTimerUpdate = Time.time;
                    this.timerStart = Time.time;

                    ConnectionController.Instance.StartProgress();
                }
                yield break;
            }
        }
    }
    #endregion
}
