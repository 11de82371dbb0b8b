using Protocol;
using UnityEngine;
using MessageDef;

public partial class SkillProjectile : TagPrefabDestroyer
{
    public enum OwnerKind
    {
        Idle,
        Running,
        Starting,
        Ending,
        Done,
    }

    public partial class NetState
    {
        public UnityEngine.Vector3 Position = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 Velocity = UnityEngine.Vector3.zero;
        /// <summary>
        /// Every NetState starts at zero position and velocity with its own update message rather
        /// than null.
        /// </summary>
        public MessageDef.Send_Msg_C_Raid_UpdateObjectInfo UpdateInfo = new MessageDef.Send_Msg_C_Raid_UpdateObjectInfo();
    }
}
