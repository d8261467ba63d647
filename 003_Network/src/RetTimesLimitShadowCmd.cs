/// <summary>
/// Holds three counts for shadow fights: times left, total times and a stone cost.
/// </summary>
public class RetTimesLimitShadowCmd
{
    public uint left_times;
    public uint total_times;
    public uint cost_stone;
}
