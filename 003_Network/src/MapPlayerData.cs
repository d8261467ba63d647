/// <summary>
/// Appearance data of a map player (MapPlayer.data): country, race, role, sex, equipment and dragon
/// soul values.
/// </summary>
public struct MapPlayerData
{
    public byte country;
    public byte race;
    public byte role;
    public byte sex;
    public SelectPlayerEquip equip;
    public ushort dragon_soul_id;
    public ushort hold_dragon_soul_base_id;
    public ushort hold_dragon_soul_quality;
}
