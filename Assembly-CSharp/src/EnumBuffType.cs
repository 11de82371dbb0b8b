namespace LocalizationJson
{
    // Event buffs (server push Recv_Msg_S_EventBuffs); the values are their ids in GameDataTables.LoadBuffInfoInfo.
    public enum EnumBuffType
    {
        ExpUp = 21,
        GoldUp = 22,
        KeyUp = 23,
        SpeedUp = 24
    }
}
