/// <summary>
/// Holds two 32-bit flag words, achievement_flag and got_flag.
/// </summary>
public class RetAchievementInfoShadowCmd
{
    public uint achievement_flag;
    public uint got_flag;
}
