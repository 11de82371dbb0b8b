/*
 * Coroutine that shows the center element, replays its scale tween from the start, then hides it
 * after the given delay in seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MessageDef;

public partial class CountdownSequence : UiPanel {
    IEnumerator PlayCenterRoutine(float delay)
    {
        CenterRoot.SetActive(true);
        // Resetting before playing restarts the scale animation from its first frame each time.
        CenterRoot.GetComponent<TweenScale>().ResetToBeginning();
        CenterRoot.GetComponent<TweenScale>().PlayForward();
        yield return new WaitForSeconds(delay);
        // Hiding does not wait for the tween to finish, so a delay shorter than the tween cuts the
        // animation off.
        CenterRoot.SetActive(false);
    }
}
