/*
 * Asks the login connection for details on each town player, one request per pause, and holds two
 * data shapes: mode settings and a per-player record. The request loop runs as a coroutine, so it
 * spreads across frames instead of blocking. Depth and Sharpness read and write their values
 * through the wrapper fields beneath them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;

public partial class StageController : MonoBehaviour {
    private IEnumerator RequestTownPlayerInfos() {
        // Waits until the current frame has finished rendering before the first send.
        yield return new WaitForEndOfFrame();
        Send_Msg_C_GetOtherPlayerInfo departOtherPlayerInfo = new Send_Msg_C_GetOtherPlayerInfo();
        for (int i = 0; i < townPlayers.Count; i++) {
            departOtherPlayerInfo.id = townPlayers[i].PlayerId;
            GameContext.LoginNetwork.Send(departOtherPlayerInfo);
            // Paces the sends, so five town players take about half a second.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public partial class ModeData {
        public int Direction = 1;
        public ProtectedInt Accumulator = new ProtectedInt(31);
        public List<int> PendingIds = new List<int>();
        public List<int> PendingKeys = new List<int>();
        public List<int> PendingTags = new List<int>();
        public int Active = 1;
        public List<int> PendingCodes = new List<int>();
        public SecureFloat Curve = new SecureFloat(0.4f);

        /// <summary>
        /// Starts at 31, the value given to Accumulator.
        /// </summary>
        public int Depth {
            get {
                return Accumulator.Value;
            }
            set {
                Accumulator.Value = value;
            }
        }

        /// <summary>
        /// Starts at 0.4, the value given to Curve.
        /// </summary>
        public float Sharpness {
            get {
                return Curve.Value;
            }
            set {
                Curve.Value = value;
            }
        }
    }

    private class PlayerRecord {
        public long PlayerId;
        public int Level;
        public string Nickname = string.Empty;

        public List<int> FriendIds = new List<int>();
    }
}
