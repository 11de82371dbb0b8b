/*
 * Downloads the server list as a coroutine and turns the JSON "sl" array into SettingsRecord
 * entries in GameContext.ServerList. It then restores the saved server choice from
 * GameContext.Options.ServerId. isConnecting stays false until the list arrives, and the status
 * text then moves from the version-check key to the press-any-key key. A download error shows a
 * popup wired to OnError and adds nothing to the list.
 */
using UnityEngine;
using System.Collections;

public partial class ConnectionController2 : UiPanel
{

	IEnumerator LoadServerList()
	{
		currentStatusKey = "#CHECK_VERION";
		StatusLabel.Data = GameContext.GetLocalizeString(currentStatusKey);
		isConnecting = false;

		WWW request = null;
		// ServerId 0 picks the list by device language, 3 always takes the Japanese list, and any
		// other id takes the default list.
		if(GameContext.Options.ServerId == 0){
			if(Application.systemLanguage == SystemLanguage.Japanese){
				request = new WWW("http://serverlist.example/serverlist_jpn.txt");}
			else{
				request = new WWW("http://serverlist.example/serverlist.txt");}
		}else if(GameContext.Options.ServerId == 3){
			request = new WWW("http://serverlist.example/serverlist_jpn.txt");
		}else{request = new WWW("http://serverlist.example/serverlist.txt");}

		yield return request;

		if(request.error != null){
			MessagePopup.SimpleMsg ("#MSG_HTTP_GATEINFO", new MessagePopup.ChoiceCallback(OnError), true);
		}
		else
		{
			JsonReader serverListTable = new JsonReader (request.text);

			if(serverListTable != null)
			{
				ArrayList serverInfolist = null;
				JsonReader temp = null;
				SettingsRecord serverinfo = null;
				
				serverInfolist = serverListTable.GetArray ("sl", null);
				
				if(serverInfolist != null)
				{
					for(int i=0; i<serverInfolist.Count; i++)
					{
						temp = serverInfolist[i] as JsonReader;
						serverinfo = new SettingsRecord();
						serverinfo.SetJson(temp);
						
						GameContext.ServerList.Add(serverinfo);
					}
				}
			}
			
			isConnecting = true;
			
			if(!isLoading)
			{
				currentStatusKey = "#PRESS_ANY_KEY";
				StatusLabel.Data = GameContext.GetLocalizeString(currentStatusKey);
				StatusLabel.gameObject.SetActive(isConnecting);
			}
			
			// A saved server that is missing or under maintenance resets ServerId to 0, so the
			// next load chooses the list by language again. UpdateLbl runs for any found server,
			// including one just cleared for maintenance.
			GameContext.SelectedServer = GameContext.GetServerInfo(GameContext.Options.ServerId);
			
			if(GameContext.SelectedServer != null){
				if(GameContext.SelectedServer.IsUnderMaintenance){
					GameContext.SelectedServer = null; GameContext.Options.ServerId = 0;
				}
				
				UpdateLbl();
			}
			else{GameContext.Options.ServerId = 0;}
		}
	}
}
