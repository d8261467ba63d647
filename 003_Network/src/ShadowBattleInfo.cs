using Network;

/// <summary>
/// What the server sends about a shadow (robot) opponent: name, role, level, equipment, title,
/// its skills (an empty slot has id 0), battle values and its three dragon souls.
/// </summary>
public class ShadowBattleInfo
{
    public byte[] m_name = new byte[type_define.MAX_NAMESIZE];
    public byte m_role;
    public uint m_level;
    public uint m_title;
    public uint[] m_equip_id = new uint[6];
    public uint[] m_equip_quality = new uint[6];
    public SkillKey[] m_skills = new SkillKey[] { new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey(), new SkillKey() };
    public ShadowBattleValue m_battle_value_normal;
    public ShadowBattleValue[] m_battle_value_dragon_soul = new ShadowBattleValue[3];
    public ShadowDragonBattle[] m_dragon_battle = new ShadowDragonBattle[] { new ShadowDragonBattle(), new ShadowDragonBattle(), new ShadowDragonBattle() };

    public void ReadFromMessage(Message msg)
    {
        msg.Reader.Read(m_name, 0, m_name.Length);
        m_role = msg.Reader.ReadByte();
        m_level = msg.Reader.ReadUInt32();
        m_title = msg.Reader.ReadUInt32();
        Message.ReadArray(msg.Reader, m_equip_id);
        Message.ReadArray(msg.Reader, m_equip_quality);
        for (int i = 0; i < m_skills.Length; ++i)
            msg.ReadClass(m_skills[i]);
        msg.ReadStruct(ref m_battle_value_normal);
        Message.ReadArray(msg.Reader, m_battle_value_dragon_soul);
        for (int i = 0; i < m_dragon_battle.Length; ++i)
            msg.ReadClass(m_dragon_battle[i]);
    }
}
