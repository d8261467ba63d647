/// <summary>
/// Payload that carries a single uint value, the count kill_player_num.
/// </summary>
public struct AncientFieldResultClientCmd
{
    public uint kill_player_num;
}
