/*
 * A server-list row that shows one server's label, coloured by saved selection and maintenance
 * state. Clicking a row broadcasts its id so every enabled row toggles its own selection marker,
 * then asks the player to confirm. A yes answer stores the server in the shared context and the
 * saved options and fires a selection event. Init must run before clicks or events arrive, since
 * every handler reads itemData.
 */
using UnityEngine;

public class ServerListItem : MonoBehaviour 
{
    public UILabel      ServerLabel;
    public UISprite       SelectionMarker;
    private SettingsRecord itemData;

	private void OnAskResult(int a) 
	{
        // Only result 1 commits; any other answer leaves the saved server unchanged.
        if (a == 1)
        {
            GameContext.SelectedServer = itemData;
            GameContext.Options.ServerId = itemData.Id;
            GameContext.Options.Save();

            EventDispatcher.Instance.FireEvent(true, "EVENT_SelectedServer");
        }
        
	}

    public void OnClick()
	{
        if (itemData.IsUnderMaintenance)
        {
            MessagePopup.SimpleMsg("#MSG_UNDERMAINTENANCE", true);
        }
        else
        {
            // This fires before the confirmation popup, so markers move even if the player then
            // declines.
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateServerList", itemData.Id);
            MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASKSERVER"), ServerLabel.text), OnAskResult);
        }
	}

	private void OnNotifyUpdateServerList(object a)
	{
        // This assumes the payload is a boxed int, the id sent in OnClick.
        if (itemData.Id == (int)a)
        {
            SelectionMarker.gameObject.SetActive(true);
        }
        else
        {
            SelectionMarker.gameObject.SetActive(false);
        }
    }

	void UpdateState()
	{
        if (itemData.Id == GameContext.Options.ServerId)
        {
            ServerLabel.color      = Color.green;
        }
        else
        {
            ServerLabel.color      = Color.white;
        }

        // This overrides the colour set above, so a maintenance server is red even when it is the
        // saved one.
        if (itemData.IsUnderMaintenance)
        {
            ServerLabel.color      = Color.red;
        }
        else
        {
            ServerLabel.color      = itemData.Id == GameContext.Options.ServerId ? Color.green : Color.white;
        }
	}

	void OnEnable()
	{
        EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateServerList", new ValueCallback<object>(OnNotifyUpdateServerList));
	}

	void OnDisable()
	{
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateServerList", new ValueCallback<object>(OnNotifyUpdateServerList));
	}

	public void Init(SettingsRecord inItemData)
    {
        itemData = inItemData;

        ServerLabel.text = itemData.Label;

        if (itemData.IsUnderMaintenance)
        {
            ServerLabel.text += " (Maintenance)";
        }

        // The marker starts hidden; the saved server shows as green text until a click broadcast
        // moves the marker.
        SelectionMarker.gameObject.SetActive(false);

        UpdateState();
    }
}
