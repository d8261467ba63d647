/// <summary>
/// Flag of a guild invitation sent from another player's guild info.
/// </summary>
public enum GuildInvitFlag
{
    GUILD_INVIT_INVITE = 0,
    GUILD_INVIT_REQUEST = 1,
}
