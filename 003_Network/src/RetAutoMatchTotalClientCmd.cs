using Network;

/// <summary>
/// What the player is matching for: 1v1, 3v3 (1 while matching) and the team instances.
/// </summary>
public class RetAutoMatchTotalClientCmd
{
    public uint match_1v1;
    public uint match_3v3;
    public uint match_team_instance_num;
    [VaryArrayLength("match_team_instance_num")]
    public uint[] match_team_instance_fb_id;
}
