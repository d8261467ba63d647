/// <summary>
/// Holds one row of initial attributes: Race, Level and Profession fields, plus unsigned experience
/// caps, combat stats and two score fields.
/// </summary>
public class InitAttributeEntry
{
    public uint Race;
    public uint Level;
	public uint Profession;
    public uint ExpMax;
    public uint MaxHp;
    public uint MaxRage;
    public uint Attack;
    public uint AttSpeed;
    public uint Speed;
    public uint MaxStrength;
    public uint ExpAccumulateMax;
    public uint Crit;
    public uint Resist;
    public uint Vampire;
    public uint Anti;
    public uint MaxHPScore;
    public uint AttackScore;
}
