/// <summary>
/// A dragon soul the player holds, as DragonSoulManager keeps it from the server's DragonSoulInfo,
/// with what the screens work out of it. Stone slot i opens at quality i + 1.
/// </summary>
public class DragonSoulData
{
    public const int DRAGON_SOUL_STONE_COUNT = 4;

    public ushort this_id;
    public ushort base_id;
    public bool is_active;
    public float translate_time;
    public ushort level;
    public uint quality;
    public uint cur_exp;
    public uint need_exp;
    public uint cur_quality_exp;
    public uint cur_stone;
    public uint need_stone;
    public uint attack;
    public int attack_add;
    public uint life;
    public int life_add;
    public uint speed;
    public uint power;
    public uint attack_bean_num;
    public uint hp_bean_num;
    public uint speed_bean_num;
    public SkillKey translate_skill = new SkillKey();
    public SkillKey end_translate_skill = new SkillKey();
    public SkillKey big_skill = new SkillKey();
    public uint[] StoneSlot = new uint[DRAGON_SOUL_STONE_COUNT];

    public DragonSoulEntry Entry { get { return RCD.DragonSoulEntry(base_id); } }

    public string QualityColor { get { return null != Entry ? Entry.QualityColor : ColorStringUtil.White; } }

    public uint StarNum { get { return attack_bean_num + hp_bean_num + speed_bean_num; } }

    public long TotalAttack { get { return attack + (long)attack_add; } }

    public long TotalHp { get { return life + (long)life_add; } }

    /// <summary>
    /// The skills cast for the soul's three skill slots: the skill of the soul's group in the dragon
    /// skill's row, at the dragon skill's level (none without a row).
    /// </summary>
    public HashKey RealTranslateSkill { get { return Real(translate_skill); } }
    public HashKey RealEndTranslateSkill { get { return Real(end_translate_skill); } }
    public HashKey RealBigSkill { get { return Real(big_skill); } }

    HashKey Real(SkillKey key)
    {
        DragonSkill skill = RCD.DragonSkill(key.id, key.level);
        return null == skill || null == Entry ? new HashKey() : new HashKey(skill[Entry.Group], key.level);
    }

    public bool HavePassiveBigSkill { get { return 0 != big_skill.id; } }

    public bool HasSkill { get { return 0 != translate_skill.id || 0 != end_translate_skill.id || 0 != big_skill.id; } }

    public bool HasStone
    {
        get
        {
            foreach (uint stone in StoneSlot)
            {
                if (0 != stone)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsEquiped { get { return TSingleton<DragonSoulManager>.Me.IsDragonSoulEquiped(this_id); } }

    public bool IsStoneSlotLocked(uint slot)
    {
        return slot >= quality;
    }

    /// <summary>
    /// The slot the stone is set in, -1 when it is in none.
    /// </summary>
    public int GetStoneSlotIndex(uint stoneThisId)
    {
        for (int i = 0; i < StoneSlot.Length; ++i)
        {
            if (0 != stoneThisId && StoneSlot[i] == stoneThisId)
            {
                return i;
            }
        }
        return -1;
    }
}
