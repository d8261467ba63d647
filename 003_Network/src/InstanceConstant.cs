/// <summary>
/// Results of a team instance award.
/// </summary>
public static class InstanceConstant
{
    public const byte PUNISH_KICK_OUT_ALL = 2;
}
