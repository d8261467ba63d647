/// <summary>
/// Entity kinds shared with the server.
/// </summary>
public class EntityDefine
{
    /// <summary>
    /// Kinds of dragon skill.
    /// </summary>
    public enum DragonSkillType
    {
        DragonSkillType_Big = 1,
        DragonSkillType_End = 2,
        DragonSkillType_Weapen = 3,
    }
}
