public class MovementProfile
{
    public float WalkSpeed;
    public string ProfileName = string.Empty;
    public float RunSpeed;
    /// <summary>
    /// JumpHeights has 5 entries and TurnRates 0x12 (18), all 0.
    /// </summary>
    public float[] JumpHeights = new float[5];
    public float[] TurnRates = new float[0x12];
};
