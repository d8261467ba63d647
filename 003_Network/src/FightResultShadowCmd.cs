/// <summary>
/// Fight outcome holding the result, the old and new rank, and got_money.
/// </summary>
public struct FightResultShadowCmd
{
	public uint result;
	public uint old_rank;
	public uint new_rank;
	public uint got_money;
}
