/*
 * Throttles repeated press polling to one accepted check per 0.2 seconds and returns a count that
 * grows with how long the press has lasted; Reset starts a new press, and Run fires the stored
 * callback.
 */
using UnityEngine;
public class PressCounter
{
    float levelClickTime = 0.0F;
    float lastTimeInputCheck = 0.0F;
    int multiPress = 3;
    public PressCounter(int multiPress = 3)
    {
        this.multiPress = multiPress;
    }
    public int GetPressCnt()
    {
        if (Time.time - lastTimeInputCheck >= 0.2F)
        {
            lastTimeInputCheck = Time.time;
            if (levelClickTime == 0)
            {
                levelClickTime = Time.time;
            }
            // The seconds are truncated before scaling, so the count rises in steps: held 2.5 s
            // with multiPress 3 gives 1 + 2*3 = 7.
            return 1 + (int)(Time.time - levelClickTime) * multiPress;
        }
        return 0;
    }
    public void Reset()
    {
        levelClickTime = 0.0F;
        lastTimeInputCheck = 0.0F;
        // Reset also drops any registered callback, so it must be set again afterwards.
        OnPressed = null;
    }
    public delegate void PressCallback();
    public PressCallback OnPressed;
    public void Run()
    {
        if (OnPressed != null)
            OnPressed();
    }
}
