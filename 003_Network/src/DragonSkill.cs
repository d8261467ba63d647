/// <summary>
/// 龙魂技能 DragonSkill.csv, keyed by (id, Level).
/// </summary>
public class DragonSkill
{
    public ushort id;
    public ushort Level;
    public ushort Type;
    public string Image = "";
    public uint CostSkillPoint;
    public string Skills = "";

    /// <summary>
    /// The skill id this dragon skill casts for a soul group: Skills holds ';'-separated ids, group 1
    /// first. 0 when the group has none.
    /// </summary>
    public ushort this[ushort group]
    {
        get
        {
            uint[] ids = CoreStringTools.StringToUInts(Skills, ';');
            return group >= 1 && group <= ids.Length ? (ushort)ids[group - 1] : (ushort)0;
        }
    }
}
