/// <summary>
/// Guild invite or application: flag, then the target guild and player.
/// </summary>
public struct InviteOrRequestGuildClientCmd
{
    public uint flag;
    public uint des_guild_id;
    public uint des_player_id;
}
