/// <summary>
/// Whether a guild command invites a player or applies to a guild.
/// </summary>
public enum InviteOrRequestFlag
{
    InviteOrRequestFlag_Invite = 1,
    InviteOrRequestFlag_Apply = 2,
}
