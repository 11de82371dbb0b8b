/// <summary>
/// Displays a text message on a background panel that is sized to fit the text, optionally
/// following a target object. Both Set overloads lead into ApplyMessage. It either shows the panel
/// and destroys the bubble after the given duration, or hides the panel and restarts CoMsg, which
/// reveals it at end of frame and clears it after the duration.
/// </summary>
public class SpeechBubble : TagPrefabDestroyer {
    public UnityEngine.UI.Text MessageText;
    public UnityEngine.UI.Image Background;
    private TargetLabelFollower follower;
    private void DestroyBubble() {
        base.Destroy();
    }
    private System.Collections.IEnumerator CoMsgDestroy(float duration) {
        yield return new UnityEngine.WaitForSeconds(duration);
        DestroyBubble();
    }
    private System.Collections.IEnumerator CoMsg(float duration) {
        yield return new UnityEngine.WaitForEndOfFrame();
        ((UnityEngine.Component)Background).gameObject.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(duration);
        MessageText.text = string.Empty;
        ((UnityEngine.Component)Background).gameObject.SetActive(false);
    }
    public void Set(string a, float b) {
        ApplyMessage(a, b, false);
    }
    public void Set(UnityEngine.GameObject a, string b, float c, bool e = false) {
        follower = base.GetComponent<TargetLabelFollower>();
        follower.TargetObject = a;
        // A target with y scale 1 gives an offset of 1.6 + 0.8 = 2.4.
        follower.HeightOffset = 1.6f + a.transform.localScale.y * 0.8f;
        ApplyMessage(b, c, e);
    }
    public void ApplyMessage(string a, float b, bool c) {
        MessageText.text = a;
        ((UnityEngine.UI.Graphic)Background).rectTransform.sizeDelta = new UnityEngine.Vector2(300f < MessageText.preferredWidth ? 330f : MessageText.preferredWidth + 30f, MessageText.preferredHeight + 41f);
        if (c) {
            ((UnityEngine.Component)Background).gameObject.SetActive(true);
            base.StartCoroutine("CoMsgDestroy", (object)b);
        } else {
            ((UnityEngine.Component)Background).gameObject.SetActive(false);
            // A duration of zero or less leaves the panel hidden, and stopping CoMsg first keeps
            // only one timer running.
            if (0f < b && base.gameObject.activeSelf) {
                base.StopCoroutine("CoMsg");
                base.StartCoroutine("CoMsg", (object)b);
            }
        }
    }
    public override void OnDisable() {
        base.OnDisable();
        base.StopCoroutine("CoMsg");
    }
}
