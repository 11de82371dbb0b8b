public partial class FloatingText : TagPrefabDestroyer {
    /// <summary>
    /// These Text references stay null until something assigns them.
    /// </summary>
    public UnityEngine.UI.Text MainText;

    public UnityEngine.UI.Text ShadowText;

    public UnityEngine.UI.Text OutlineText;

    public UnityEngine.UI.Text GlowText;

    public UnityEngine.UI.Text CopyTextD;

    /// <summary>
    /// False unless set.
    /// </summary>
    public bool ActivateOnShow;
}
