/// <summary>
/// Carries one ushort this_id naming the dragon stone to dismiss.
/// </summary>
public struct DismissDragonStoneClientCmd
{
	public ushort this_id;
}
