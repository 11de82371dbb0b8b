/*
 * Shows one buff on a player character. Init stores the owner, level and id, looks up the buff's
 * data, uses its title as the icon sprite and fills the description only when an Info label
 * exists. SetTarget changes only the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BuffStatusView : MonoBehaviour
{
    private string descriptionText = string.Empty;

    public void Init(PlayerCharacter owner, int level, int buffId)
    {
        this.owner = owner;
        this.buffId = buffId;
        BuffLevel = level;
        buffInfo = GameDataTables.Instance.GetBuffInfo(buffId);
        BuffIcon.spriteName = buffInfo.Title;
        if (Info != null)
        {
            // SetText writes Info.text without checking it, so it is only called when the label
            // exists.
            SetText();
        }
        IsActive = true;
    }

    public void SetTarget(PlayerCharacter target)
    {
        owner = target;
    }

    private void SetText()
    {
        if (buffInfo == null)
        {
            return;
        }

        string suffix = string.Empty;
        // Ids 21 to 24 get the localized event-shop tag in parentheses; other ids get no suffix.
        switch (buffId)
        {
            case 21:
            case 22:
            case 23:
            case 24:
                suffix = " (" + GameContext.GetLocalizeString("#GUIDEPANEL_EVENTSHOP") + ")";
                break;
        }

        // Clearing first leaves the label blank when Body is empty, and the suffix is never shown
        // alone.
        Info.text = string.Empty;
        if (buffInfo.Body.CompareTo(string.Empty) != 0)
        {
            Info.text = GameContext.GetLocalizeString(buffInfo.Body);
            if (suffix.CompareTo(string.Empty) != 0)
            {
                Info.text += suffix;
            }
        }
    }
}
