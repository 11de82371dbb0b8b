using Protocol;
using UnityEngine;
using MessageDef;

public partial class SkillProjectile : TagPrefabDestroyer
{
    public enum OwnerKind
    {
        player = 0, enemy = 1, boss = 2, raidBoss = 3, Map = 4, None = 5,
        // Puppet is the monsters' side (their prefabs carry the tag "Puppet"): their shots spare other puppets.
        PLAYER = player, MainCharacter = player, Puppet = enemy, Enemy = enemy, EnemyMinion = enemy, EnemyBoss = boss,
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
