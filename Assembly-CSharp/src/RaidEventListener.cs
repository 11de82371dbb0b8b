/*
 * Connects the client to a raid session and applies the raid server's replies. On connect in the
 * "Game" scene it sends a login with the player and machine ids. A successful login stores the net
 * id, resets the raid status and sends the equipped items. Failed login, zone-entry or player-info
 * replies shut down the chat network. Disconnects and timeouts post localized chat messages.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using meldelin;

public class RaidEventListener : INetworkEventListener 
{
	public override void OnConnect() 
	{
		Scene scene = SceneManager.GetActiveScene();
		// CompareTo returns 0 only for the exact name "Game"; in any other scene a connect sends
		// nothing.
		if (scene.name.CompareTo("Game") == 0) {
			MessageDef.Send_Msg_C_Raid_Login login = new MessageDef.Send_Msg_C_Raid_Login();
			login.player_id = GameContext.Options.PlayerId;
			login.machine_id = GameContext.Options.GameId;
			GameContext.ChatNetwork.Send(login);
		}
	}


	public override void OnDisconnect() 
	{
		EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", (object)GameContext.GetLocalizeString("#MSG_RAID_DISCONNECTED"));
	}


	public override void OnConnectTimeout() 
	{
		EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", (object)GameContext.GetLocalizeString("#MSG_RAID_TIMEOUT"));
	}


	public override void OnError(int error_code)
	{
	}


	public override void OnShutdown() 
	{
	}


	private void OnAskDisconnect(int code) 
	{
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_Login msg) 
	{
		// A ret of 0 means success; any other value shuts the connection down instead.
		if (msg.ret == 0) {
			GameContext.Options.NetId = (int)msg.net_id;
			GameContext.Options.RaidStatus = 0L;
			ItemInventory.Instance.SendPlayerEquipedItemsToRaidServer();
		} else
			GameContext.ChatNetwork.Shutdown();
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_EnterZone msg) 
	{
		if (msg.ret == 0)
			GameContext.Options.IsInRaidZone = true;
		else
			GameContext.ChatNetwork.Shutdown();
	}


	public override void Recv(MessageDef.Recv_Msg_S_Raid_SetHost msg) 
	{
		// IsHost is set to true whatever the message holds, and nothing in this listener ever sets
		// it back to false.
		GameContext.ClientHandler.IsHost = true;
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_SetPlayerInfo msg) 
	{
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_GetPlayerInfo msg) 
	{
		if (msg.ret == 0)
			GameContext.ClientHandler.SetNetPlayerInfo(msg);
		else
			GameContext.ChatNetwork.Shutdown();
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_UpdateHostPlayerInfo msg) 
	{
	}


	public override void Recv(MessageDef.Recv_Msg_S_Raid_UpdateState msg) 
	{
		// Deletions run before updates, so a player id found in both lists is killed first and
		// then passed to UpdateNetPlayer.
		for (int i = 0; i < msg.del_players.Count; i++)
			GameContext.ClientHandler.KillNetPlayer(msg.del_players[i]);
		for (int j = 0; j < msg.update_players.Count; j++)
			GameContext.ClientHandler.UpdateNetPlayer(msg.update_players[j]);
		for (int k = 0; k < msg.update_objs.Count; k++)
			GameContext.ClientHandler.UpdateNetObject(msg.update_objs[k]);
		for (int l = 0; l < msg.action_objs.Count; l++)
			GameContext.ClientHandler.FireAction(msg.action_objs[l]);
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_SpawnObject msg) 
	{
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_FireAction msg) 
	{
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_UpdatePlayerInfo msg) 
	{
	}


	public override void Recv(MessageDef.Recv_Msg_C_Raid_UpdateObjectInfo msg)
	{
	}
}
