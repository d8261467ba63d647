/// <summary>
/// Names a dragon soul, a stone's this id and a slot index.
/// </summary>
public struct DragonStoneEquipClientCmd
{
    public ushort dragon_soul_id;
    public uint stone_this_id;
    public int SlotIndex;
}
