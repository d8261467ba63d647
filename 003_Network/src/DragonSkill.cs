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
}
