/// <summary>
/// A dragon soul as the server sends it. translate_time is in milliseconds; the stone slots hold
/// the this ids of the stones set in them (0 for none).
/// </summary>
public class DragonSoulInfo
{
    public ushort this_id;
    public int base_id;
    public ushort level;
    public uint quality;
    public uint cur_exp;
    public uint cur_quality_exp;
    public uint cur_stone;
    public uint translate_time;
    public uint attack;
    public uint hp;
    public uint speed;
    public uint power;
    public uint attack_bean_num;
    public uint hp_bean_num;
    public uint speed_bean_num;
    public SkillKey translate_skill = new SkillKey();
    public SkillKey end_translate_skill = new SkillKey();
    public SkillKey big_skill = new SkillKey();
    public uint[] m_equip_dragon_stone_this_id = new uint[DragonSoulData.DRAGON_SOUL_STONE_COUNT];

    public DragonSoulEntry Entry { get { return RCD.DragonSoulEntry(base_id); } }

    public string QualityColor { get { return null != Entry ? Entry.QualityColor : ColorStringUtil.White; } }

    /// <summary>
    /// Stars are the beans fed to attack, HP and speed.
    /// </summary>
    public uint StarNum { get { return attack_bean_num + hp_bean_num + speed_bean_num; } }
}
