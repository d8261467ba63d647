/// <summary>
/// Eight battle values of a shadow, which ShadowBattleInfo reads whole as a struct.
/// </summary>
public struct ShadowBattleValue
{
    public uint m_hp;
    public uint m_attack;
    public uint m_crit;
    public uint m_resist;
    public uint m_vampire;
    public uint m_anti;
    public uint m_hp_per;
    public uint m_attack_per;
}
