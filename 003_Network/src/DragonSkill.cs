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
    public ushort Skill1;
    public ushort Skill2;
    public ushort Skill3;

    /// <summary>
    /// The skill id this row gives for index 1 to 3 (a dragon soul's group or a skill slot); 0 for
    /// any other index.
    /// </summary>
    public ushort this[ushort index]
    {
        get
        {
            switch (index)
            {
                case 1: return Skill1;
                case 2: return Skill2;
                case 3: return Skill3;
            }
            return 0;
        }
    }
}
