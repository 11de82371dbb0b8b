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

    // The drop code's names: grade weights, item weights and their total.
    public float[] Probability { get { return JumpHeights; } }
    public float[] dp_rate_value { get { return TurnRates; } }
    public float[] Weights { get { return TurnRates; } }
    public float TotalWeight { get { return RunSpeed; } }
};
