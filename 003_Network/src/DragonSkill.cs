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
    /// <summary>
    /// The skill id this dragon skill casts for a soul of group 1 to 4.
    /// </summary>
    public ushort SkillId1;
    public ushort SkillId2;
    public ushort SkillId3;
    public ushort SkillId4;

    /// <summary>
    /// The skill id for the soul's group; 0 for any other group.
    /// </summary>
    public ushort this[ushort group]
    {
        get
        {
            switch (group)
            {
                case 1: return SkillId1;
                case 2: return SkillId2;
                case 3: return SkillId3;
                case 4: return SkillId4;
            }
            return 0;
        }
    }
}
