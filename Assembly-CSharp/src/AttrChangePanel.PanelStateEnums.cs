public partial class AttrChangePanel : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Starts at 1, so Loop is 2 and Outro 3; the default value 0 names no member.
    /// </summary>
    private enum PanelSubState : int
    {
        Intro = 1,
        Loop,
        Outro
    }

    /// <summary>
    /// Idle is 0, the default value; the rest count up to Closing at 5.
    /// </summary>
    private enum PanelState : int
    {
        Idle = 0,
        Ready,
        Finished,
        Rolling,
        Locked,
        Closing
    }
}
