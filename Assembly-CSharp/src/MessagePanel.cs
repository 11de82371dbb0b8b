/*
 * Sets this panel's icon sprite and text label from OnParam, picking one of two layouts by a kind
 * code; the close button hides the panel.
 */
using UnityEngine;

public class MessagePanel : UiPanel
{
    public UILabel Dispatcher;
    public UISprite Label;

    public override void OnParam(object kindParam, object firstParam, object secondParam)
    {
        // The unboxing cast needs kindParam to be a boxed int. Any value other than 1 or 2 leaves
        // the sprite and text unchanged.
        int kind = (int)kindParam;
        if (kind == 1)
        {
            Label.SpriteName = "guidebook";
            Label.Width = 32;
            Label.Height = 32;
            ResourceData resource = (ResourceData)firstParam;
            // Builds the title as a bracketed, colour-tagged first line closed by [-], followed by
            // the body.
            Dispatcher.Text = "[ffb400][";
            Dispatcher.Text += GameContext.GetLocalizeString(resource.Key);
            Dispatcher.Text += "][-]\n";
            Dispatcher.Text += GameContext.GetLocalizeString(resource.Category);
        }

        else if (kind == 2)
        {
            Label.SpriteName = "log_button";
            Label.Width = 40;
            Label.Height = 40;
            string title = (string)firstParam;
            string message = (string)secondParam;
            Dispatcher.Text = "[ffb400][";
            Dispatcher.Text += title;
            Dispatcher.Text += "][-]\n";
            Dispatcher.Text += message;
        }

    }

    public void OnClickCloseBtn()
    {
        this.Hide();
    }
}
