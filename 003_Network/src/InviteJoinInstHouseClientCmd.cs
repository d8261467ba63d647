/// <summary>
/// Instance room invitation naming the invited player only by player_id.
/// </summary>
public struct InviteJoinInstHouseClientCmd
{
    public uint player_id;
}
