/// <summary>
/// Places a ushort dragon soul id at a byte slot index.
/// </summary>
public struct EquipDragonSoulInfoClientCmd
{
	public byte index;
	public ushort id;
}
