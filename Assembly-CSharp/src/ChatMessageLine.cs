/*
 * Holds one chat message (sender data, extra values and an optional linked item), stamps it with
 * the local time when it is set, and renders it into Display through UpdateState. SetInfo runs the
 * text through the word filter when that option is on and formats it with
 * ChatPanel.MakeChatMessage, while SetInfoOld shows the text as given after the timestamp. SetMode
 * resizes HitBox for compact or wide layouts. Clicks either block the sender or open the linked
 * item's details.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class ChatMessageLine : MonoBehaviour
{
    public UILabel Display;
    public BoxCollider2D HitBox;
    int senderLevel;
    int senderGrade;
    int senderId;
    int messageType;
    string senderName = string.Empty;
    List<int> extraValues = new List<int>();
    string message = string.Empty;
    ItemInventory.Item linkedItem;
    bool isPlainMessage = false;
    string timeString = string.Empty;

    /// <summary>
    /// In each layout the offset x is half the width (150 of 300, 460 of 920), so both boxes start
    /// at the line's left edge.
    /// </summary>
    static Vector2 narrowOffset = new Vector2(150, 0);
    static Vector2 narrowSize = new Vector2(300, 32);
    static Vector2 wideOffset = new Vector2(460, 0);
    static Vector2 wideSize = new Vector2(920, 32);

    string GetCurTimeString()
    {
        // With "0#" both fields are padded to two digits, giving for example "(09:05) "; the
        // trailing space separates the time from the text.
        var zz = new StringBuilder();
        zz.Append("(");
        zz.Append(GameContext.GetLocalTime().Hour.ToString("0#"));
        zz.Append(":");
        zz.Append(GameContext.GetLocalTime().Minute.ToString("0#"));
        zz.Append(") ");
        return zz.ToString();
    }

    void OnClick()
    {
        // Blocking wins over item details while the block panel is open; an empty sender name or
        // one equal to GameContext.Options.PlayerName is never blocked.
        var chatPanel = (UiPanel.Manager.GetPanel("ChatPanel") as ChatPanel);

        if (null != chatPanel
            && true == chatPanel.BlockPanelRoot.activeSelf
            && senderName.CompareTo(string.Empty) != 0
            && senderName.CompareTo(GameContext.Options.PlayerName) != 0)
        {
            chatPanel.AddBlock(senderName);
            return;
        }

        // When blocking did not apply, a line with no linked item ignores the click.
        if (linkedItem == null) { return; }

        // Stops the detail panel from being shown a second time while it is already open.
        if (false == UiPanel.IsShow("ChatItemDetail"))
        {
            UiPanel.Show("ChatItemDetail", linkedItem, null, null);
        }
    }

    public void SetInfoOld(string name, int level, int grade, int userId, int type, string text, ItemInventory.Item item)
    {
        senderName = name;
        senderLevel = level;
        senderGrade = grade;
        senderId = userId;
        messageType = type;
        message = text;
        linkedItem = item;
        // UpdateState then skips the level prefix and MakeChatMessage, so extraValues keep
        // whatever an earlier SetInfo left.
        isPlainMessage = true;
        timeString = GetCurTimeString();
        UpdateState();
    }

    public void SetInfo(string name, int level, int grade, int userId, int type, string text, ItemInventory.Item item, List<int> values)
    {
        senderName = name;
        senderLevel = level;
        senderGrade = grade;
        senderId = userId;
        messageType = type;
        // Copied element by element, so later changes to the caller's list don't reach this line;
        // values must not be null.
        extraValues.Clear();
        for (int i = 0; i < values.Count; i++)
        {
            extraValues.Add(values[i]);
        }

        linkedItem = item;

        if (GameContext.Options.FilterChatWords)
        {
            // Filtering happens only here, so the stored text stays as it was if the option
            // changes before the next SetInfo.
            message = GameDataTables.Instance.GetCleanWord(text);
        }
        else
        {
            message = text;
        }

        isPlainMessage = false;
        timeString = GetCurTimeString();
        UpdateState();
    }

    public void SetMode(ChatPanel.ChatMode mode)
    {
        if (ChatPanel.ChatMode.Compact == mode)
        {
            // Each layout has its own x offset, so checking x alone is enough to skip reassigning
            // a layout that is already applied.
            if (HitBox.offset.x != narrowOffset.x)
            {
                HitBox.offset = narrowOffset;
                HitBox.size = narrowSize;
            }
        }
        else if (HitBox.offset.x != wideOffset.x)
        {
            HitBox.offset = wideOffset;
            HitBox.size = wideSize;
        }
    }

    public void UpdateState()
    {
        // Starts again from the saved timestamp, so repeated calls don't stack prefixes.
        Display.text = timeString;
        if (false == isPlainMessage)
        {
            // The level prefix appears only for type 0 while ShowChatLevel is on.
            if (messageType == 0 && GameContext.ShowChatLevel)
            {
                Display.text += "[Lv.";
                Display.text += senderLevel;
                Display.text += "]";
            }
            Display.text += ChatPanel.MakeChatMessage(senderName, senderLevel, senderGrade, messageType, message, extraValues, false);
        }
        else
            Display.text += message;
    }
}
