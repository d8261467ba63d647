/// <summary>
/// The main player's arena standing (RepondArenaInfoClientCmd).
/// </summary>
public struct ArenaInfo
{
    public uint score;
    public uint level;
    public uint power;
    public byte dan;
    public byte used_times;
    public byte can_got_prise_times;
}
