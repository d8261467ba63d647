using Network;

/// <summary>
/// Starts or stops auto matching: 1v1, 3v3 (1 to match) and the team instances to match for.
/// </summary>
public class AutoMatchTotalClientCmd
{
    public uint match_1v1;
    public uint match_3v3;
    public uint match_team_instance_num;
    [VaryArrayLength("match_team_instance_num")]
    public uint[] match_team_instance_fb_id;
}
