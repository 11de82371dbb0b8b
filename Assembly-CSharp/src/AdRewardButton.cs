/*
 * Stores inspector-assigned sprites, labels, lock overlay and touch collider for one reward
 * button, plus its reward state.
 */
using UnityEngine;

public partial class AdRewardButton : MonoBehaviour
{
    public UISprite rewardIcon;
    public UISprite ItemIcon;
    public UILabel descriptionLabel;
    public UISprite LockOverlay;
    public UILabel DayLabel;
    public BoxCollider2D touchArea;

    /// <summary>
    /// Begins with no reward and marked unavailable.
    /// </summary>
    private RewardData currentReward = null;
    private bool isAvailable = false;
}
