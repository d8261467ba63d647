/// <summary>
/// Kinds of guild battle report.
/// </summary>
public enum GuildPvpBattleStatType
{
    GPVPBS_ATTACKWON = 1,
    GPVPBS_ATTACKLOST = 2,
    GPVPBS_OCUPPATION = 3,
}
