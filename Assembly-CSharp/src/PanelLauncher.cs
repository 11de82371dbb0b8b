/*
 * Forwards clicks on a labelled entry to the chat panel, using PanelRoot's active state as a
 * highlight flag that is cleared on enable.
 */
using UnityEngine;

public class PanelLauncher : MonoBehaviour
{
    public UILabel Source;

    public UISprite PanelRoot;

    private void OnEnable()
    {
        PanelRoot.gameObject.SetActive(false);
    }

    public void SetHighlight(bool active)
    {
        PanelRoot.gameObject.SetActive(active);
    }

    private void OnClick()
    {
        // While the entry is highlighted, clicks are ignored, so the chat panel is not notified
        // again.
        if (PanelRoot.gameObject.activeSelf) {
            return;
        }
        ChatPanel panel = (ChatPanel)UiPanel.Manager.GetPanel("ChatPanel");
        if (null != panel) {
            panel.OnClickBlockName(this);
        }
    }

    public void OnClickDelBtn()
    {
        ChatPanel panel = (ChatPanel)UiPanel.Manager.GetPanel("ChatPanel");
        if (null != panel) {
            // The block is removed by the label's text, and the highlight is cleared only when the
            // chat panel was found.
            panel.DelBlock(Source.Text);
            SetHighlight(false);
        }
    }
}
