/*
 * Base class for link listeners: every event hook and every Recv overload is an empty virtual
 * method, so a subclass overrides only the events and message types it cares about, and everything
 * else is dropped without effect. OnRecvPacket is the single entry point for raw packets. It turns
 * the bytes into a typed object through MessageIds.Unpack, then lets runtime binding choose the
 * overload. The overload set therefore has to cover every type Unpack can return. The class keeps
 * no state of its own.
 */
using MessageDef;

namespace meldelin
{
    /// <summary>
    /// Receives a link's events and packets on the thread that calls NetworkManager.Run. A packet is
    /// decoded by its message id into its Recv_ type and handed to the Recv overload for that type;
    /// packets with an unknown id are ignored.
    /// </summary>
    public class INetworkEventListener
    {
        /// <summary>
        /// Each event hook does nothing unless it is overridden, so a subclass never needs to call
        /// base from these.
        /// </summary>
        public virtual void OnConnect() { }
        public virtual void OnConnectTimeout() { }
        public virtual void OnDisconnect() { }
        public virtual void OnShutdown() { }
        public virtual void OnError(int code) { }

        /// <summary>
        /// A subclass that overrides this without calling base skips the typed dispatch below, and
        /// none of its Recv overrides will fire.
        /// </summary>
        public virtual void OnRecvPacket(byte[] packet)
        {
            // The result is held as object on purpose, so that the choice of overload waits until
            // run time, when the message's real type is known.
            object msg = MessageIds.Unpack(packet, true);
            // A null result is the ignored case. For any other result, the cast to dynamic makes
            // the runtime binder pick the Recv overload whose parameter matches the message's
            // actual type. Because the call is bound against this class and the overloads are
            // virtual, a subclass's override of that overload is what runs. A brand-new overload
            // declared only in a subclass is never a candidate. If a returned type has no overload
            // here, the call throws RuntimeBinderException instead of being ignored.
            if (msg != null)
                Recv((dynamic)msg);
        }

        /// <summary>
        /// Each decodable message type has exactly one overload here, and each is a no-op by
        /// default. To handle a new type, add its overload in this class so the binder can find it,
        /// then override that overload in the listener.
        /// </summary>
        public virtual void Recv(Recv_Msg_B_ChatMessage msg) { }
        public virtual void Recv(Recv_Msg_B_NewChatMessage msg) { }
        public virtual void Recv(Recv_Msg_C_ADReward msg) { }
        public virtual void Recv(Recv_Msg_C_AddCharacteristic msg) { }
        public virtual void Recv(Recv_Msg_C_AddTransferAccount msg) { }
        public virtual void Recv(Recv_Msg_C_BossDungeonResult msg) { }
        public virtual void Recv(Recv_Msg_C_ChangeAttr msg) { }
        public virtual void Recv(Recv_Msg_C_ChangeCharacteristic msg) { }
        public virtual void Recv(Recv_Msg_C_ChangeItemToToMaterial msg) { }
        public virtual void Recv(Recv_Msg_C_ChangeNickname msg) { }
        public virtual void Recv(Recv_Msg_C_CheckNickname msg) { }
        public virtual void Recv(Recv_Msg_C_CouponReward msg) { }
        public virtual void Recv(Recv_Msg_C_DelMsg msg) { }
        public virtual void Recv(Recv_Msg_C_EnterChatChannel msg) { }
        public virtual void Recv(Recv_Msg_C_GMCommand msg) { }
        public virtual void Recv(Recv_Msg_C_GameResult msg) { }
        /// <summary>
        /// This type and Recv_Msg_C_GameResult are distinct, with no shared overload, so overriding
        /// one never catches packets decoded as the other.
        /// </summary>
        public virtual void Recv(Recv_Msg_C_GameResult_3_0_37 msg) { }
        public virtual void Recv(Recv_Msg_C_GetCharacteristics msg) { }
        public virtual void Recv(Recv_Msg_C_GetDateContents msg) { }
        public virtual void Recv(Recv_Msg_C_GetItems msg) { }
        public virtual void Recv(Recv_Msg_C_GetMaterials msg) { }
        public virtual void Recv(Recv_Msg_C_GetOtherPlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_GetOtherPlayerState msg) { }
        public virtual void Recv(Recv_Msg_C_GetPlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_GetRankDungeonCondition msg) { }
        public virtual void Recv(Recv_Msg_C_GetRankList msg) { }
        public virtual void Recv(Recv_Msg_C_GetRepository msg) { }
        public virtual void Recv(Recv_Msg_C_GetSkills msg) { }
        public virtual void Recv(Recv_Msg_C_GetTickets msg) { }
        public virtual void Recv(Recv_Msg_C_GetTownPlayers msg) { }
        public virtual void Recv(Recv_Msg_C_GetTransferAccount msg) { }
        public virtual void Recv(Recv_Msg_C_GetUpgradeStats msg) { }
        public virtual void Recv(Recv_Msg_C_IceDungeonResult msg) { }
        public virtual void Recv(Recv_Msg_C_InventoryCnt msg) { }
        public virtual void Recv(Recv_Msg_C_ItemAlchemy msg) { }
        public virtual void Recv(Recv_Msg_C_ItemComposition msg) { }
        public virtual void Recv(Recv_Msg_C_ItemExtraction msg) { }
        public virtual void Recv(Recv_Msg_C_ItemRevive msg) { }
        public virtual void Recv(Recv_Msg_C_ItemTouch msg) { }
        public virtual void Recv(Recv_Msg_C_LeaveChatChannel msg) { }
        public virtual void Recv(Recv_Msg_C_LegendDungeonResult msg) { }
        public virtual void Recv(Recv_Msg_C_Login msg) { }
        public virtual void Recv(Recv_Msg_C_LoginForChat msg) { }
        public virtual void Recv(Recv_Msg_C_MainStatRedistribution msg) { }
        public virtual void Recv(Recv_Msg_C_MainStatRedistributionConfirm msg) { }
        public virtual void Recv(Recv_Msg_C_MakeItem msg) { }
        public virtual void Recv(Recv_Msg_C_MakeMaterial msg) { }
        public virtual void Recv(Recv_Msg_C_MiniGame msg) { }
        public virtual void Recv(Recv_Msg_C_NormalDungeonResult msg) { }
        public virtual void Recv(Recv_Msg_C_OpenChest msg) { }
        public virtual void Recv(Recv_Msg_C_PlayBossMode msg) { }
        public virtual void Recv(Recv_Msg_C_PlayHuntMode msg) { }
        public virtual void Recv(Recv_Msg_C_PlayIceDungeon msg) { }
        public virtual void Recv(Recv_Msg_C_PlayLegendMode msg) { }
        public virtual void Recv(Recv_Msg_C_PlayRandomDungeon msg) { }
        public virtual void Recv(Recv_Msg_C_PlayRankDungeon msg) { }
        public virtual void Recv(Recv_Msg_C_PurchaseByMaterial msg) { }
        public virtual void Recv(Recv_Msg_C_PurchaseGem msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_EnterZone msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_FireAction msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_GetPlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_Login msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_SetPlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_SpawnObject msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_UpdateHostPlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_UpdateObjectInfo msg) { }
        public virtual void Recv(Recv_Msg_C_Raid_UpdatePlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_RandomBuff msg) { }
        public virtual void Recv(Recv_Msg_C_RandomDungeonResult msg) { }
        public virtual void Recv(Recv_Msg_C_RankDungeonResult msg) { }
        public virtual void Recv(Recv_Msg_C_ResetPassive msg) { }
        public virtual void Recv(Recv_Msg_C_RestoreSession msg) { }
        public virtual void Recv(Recv_Msg_C_Revive msg) { }
        public virtual void Recv(Recv_Msg_C_SelectPassive msg) { }
        public virtual void Recv(Recv_Msg_C_SellItems msg) { }
        public virtual void Recv(Recv_Msg_C_SetCharacteristic msg) { }
        public virtual void Recv(Recv_Msg_C_SetCollectionItem msg) { }
        public virtual void Recv(Recv_Msg_C_SetEquip msg) { }
        public virtual void Recv(Recv_Msg_C_SetLock msg) { }
        public virtual void Recv(Recv_Msg_C_SetNew msg) { }
        public virtual void Recv(Recv_Msg_C_SetTransferAccount msg) { }
        public virtual void Recv(Recv_Msg_C_SpecialStatRedistribution msg) { }
        public virtual void Recv(Recv_Msg_C_SpecialStatRedistributionConfirm msg) { }
        public virtual void Recv(Recv_Msg_C_TrophyCnt msg) { }
        public virtual void Recv(Recv_Msg_C_TrophyItems msg) { }
        public virtual void Recv(Recv_Msg_C_UpdateMoney msg) { }
        public virtual void Recv(Recv_Msg_C_UpdatePlayerInfo msg) { }
        public virtual void Recv(Recv_Msg_C_UpgradeCharacteristic msg) { }
        public virtual void Recv(Recv_Msg_C_UpgradeSkill msg) { }
        public virtual void Recv(Recv_Msg_C_UpgradeStats msg) { }
        /// <summary>
        /// The order of these overloads has no effect on dispatch; only the parameter type decides
        /// which one runs.
        /// </summary>
        public virtual void Recv(Recv_Msg_S_EventBuffs msg) { }
        public virtual void Recv(Recv_Msg_S_GiveItems msg) { }
        public virtual void Recv(Recv_Msg_S_ItemNews msg) { }
        public virtual void Recv(Recv_Msg_S_Raid_SetHost msg) { }
        public virtual void Recv(Recv_Msg_S_Raid_UpdateState msg) { }
    }
}
