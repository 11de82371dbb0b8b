/*
 * A coroutine that every 0.1 seconds refreshes PrimaryLabel from the owner's buff state and
 * deactivates this object when a buff has expired. It waits while owner is null. Once
 * owner.isReceiveMyPlayerInfo is true, some buff ids get a minute countdown computed from
 * GameContext.Options values against the current timestamp, and others get a blank label. Every
 * other case falls through to the duration that owner.mdBuff reports.
 */
using System.Collections;
using UnityEngine;

public partial class BuffStatusView : MonoBehaviour
{
    IEnumerator CoUpdate()
    {
        // The loop has no exit of its own, so it runs until Unity stops the coroutine, which
        // includes when the GameObject is deactivated.
        while (true)
        {
            if (null == owner)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            } // if

            if (true == owner.isReceiveMyPlayerInfo)
            {
                long gt = GameContext.UniversalTimeToUnixTimeStamp();

                long d = 0;
                bool u = false;
                switch (buffId) // 버프ID
                {
                    case 8:
                        u = true;
                        d = (GameContext.Options.WeeklyCount + 3600 - gt);
                        break;
                    case 9:
                        u = true;
                        d = (GameContext.Options.LastUpdateTime + 3600 - gt);
                        break;
                    case 19:
                        u = true;
                        d = (GameContext.Options.RuneCount + 3600 - gt);
                        break;
                    case 20: // 탈 것 경험치 증가 버프
                        u = true;
                        d = (GameContext.Options.GemCount + 3600 - gt);
                        // Keeps the later of two deadlines, e.g. 500 left on the GemCount span and
                        // 2000 on the DailyCount span gives d = 2000.
                        if( d < (GameContext.Options.DailyCount + 7200 - gt) ) d = (GameContext.Options.DailyCount + 7200 - gt);
                        break;
                    case 28:
                        if (GameContext.Options.RewardStage < 300)
                        {
                            PrimaryLabel.text = string.Empty;
                        } // if
                        else
                        {
                            IsActive = false;
                            gameObject.SetActive(false);
                        } // else
                        yield return new WaitForSeconds(0.1f);
                        // The continue skips the generic duration path below for these ids.
                        continue;
                    case 29:
                    case 30:
                        PrimaryLabel.text = string.Empty;
                        yield return new WaitForSeconds(0.1f);
                        continue;
                } // switch

                if (u == true)
                {
                    if (0 < d)
                    {
                        // Integer division truncates, so d = 150 shows "2m" and d = 45 still shows
                        // "1m" rather than "0m".
                        if (60 <= d)
                        {
                            PrimaryLabel.text = (d / 60).ToString("#0") + "m";
                        }
                        else
                        {
                            PrimaryLabel.text = "1m";
                        }
                    } // if
                    else
                    {
                        IsActive = false;
                        gameObject.SetActive(false);
                    } // else
                    yield return new WaitForSeconds(0.1f);
                    continue;
                } // if
            } // if

            // Reached for ids the switch leaves alone, or before player info arrives. A timer
            // above 99 shows the stack text or nothing, a timer of 0 hides the view, and a value
            // such as 42 shows "42s".
            timer = owner.mdBuff.GetBuffDuration(BuffLevel, buffId);
            if (99 < timer)
            {
                if (BuffManager2.IsStackBuff(buffId) == true)
                {
                    PrimaryLabel.text = owner.mdBuff.GetBuffString(BuffLevel, buffId);
                } // if
                else
                {
                    PrimaryLabel.text = string.Empty;
                } // else
            } // if
            else if (timer == 0)
            {
                IsActive = false;
                gameObject.SetActive(false);
            }
            else if (BuffManager2.IsBonusDebuff(buffId) == true)
            {
                PrimaryLabel.text = string.Empty;
            }
            else
            {
                PrimaryLabel.text = owner.mdBuff.GetBuffDuration(BuffLevel, buffId).ToString("#0s");
            } // else
            yield return new WaitForSeconds(0.1f);
        } // while
    } // CoUpdate
}
