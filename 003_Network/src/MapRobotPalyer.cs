/// <summary>
/// A robot player's rage, its maximum rage and the quality level of its main weapon.
/// </summary>
public class MapRobotPalyer
{
    public uint rage_max;
    public uint rage;
    public uint MainWeaponQualityLevel;
}
