/*
 * Coroutines for the controller: ConnectingProgress posts a connecting message, waits one second,
 * then calls ConnectionManager.Connect and shows a yes/no popup if it returns false.
 */
using System.Collections;
using UnityEngine;

public partial class ConnectionController : MonoBehaviour
{
    private IEnumerator WaitOneFrame()
    {
        // Yielding null resumes the coroutine on the next frame.
        yield return null;
    }

    private IEnumerator ConnectingProgress()
    {
        EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", (object)"#LOGINPROGRESS_CONNECTING");
        yield return new WaitForSeconds(1f);
        if (!ConnectionManager.Connect())
        {
            MessagePopup.SimpleYesNoMsg("#MSG_CONNECT_TIMEOUT", new MessagePopup.ChoiceCallback(this.OnAskDisconnect));
        }
        yield break;
    }
}
