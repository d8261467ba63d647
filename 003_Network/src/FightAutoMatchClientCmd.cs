/// <summary>
/// Holds one match id per mode (1v1, 3v3, team) plus fight.
/// </summary>
public struct FightAutoMatchClientCmd
{
    public uint match_id_1v1;
    public uint match_id_3v3;
    public uint match_id_team;
    public uint fight;
}
