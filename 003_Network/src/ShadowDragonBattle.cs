/// <summary>
/// One dragon soul of a shadow (robot) player.
/// </summary>
public class ShadowDragonBattle
{
    public uint m_dragon_soul_id;
    public uint m_dragon_quality;
    public uint m_dragon_speed;
    public uint m_dragon_time;
    public SkillKey m_dragon_translate_skill = new SkillKey();
    public SkillKey m_dragon_end_translate_skill = new SkillKey();
    public SkillKey m_dragon_big_skill = new SkillKey();
}
