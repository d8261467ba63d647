/// <summary>
/// Holds an index, an item_id and a stone_num, all as uints.
/// </summary>
public struct TeamInstanceAwardLotteryClientCmd
{
	public uint index;

	public uint item_id;

	public uint stone_num;
}
