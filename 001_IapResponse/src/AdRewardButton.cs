using UnityEngine;

public partial class AdRewardButton : MonoBehaviour
{
    public IconView rewardIcon;
    public IconView ItemIcon;
    public TextLabel descriptionLabel;
    public IconView LockOverlay;
    public TextLabel DayLabel;
    public BoxCollider2D touchArea;

    /// <summary>
    /// Starts with no reward and not available until something sets these.
    /// </summary>
    private RewardData currentReward = null;
    private bool isAvailable = false;
}
