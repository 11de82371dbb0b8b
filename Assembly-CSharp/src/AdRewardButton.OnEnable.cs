/*
 * On enable, greys the icon and label and stops the icon's color tween, then calls UpdateState.
 */
using UnityEngine;

public partial class AdRewardButton : MonoBehaviour
{
    private void OnEnable()
    {
        rewardIcon.color = Color.gray;
        rewardIcon.GetComponent<TweenColor>().enabled = false;
        DayLabel.color = Color.gray;
        UpdateState();
    }
}
