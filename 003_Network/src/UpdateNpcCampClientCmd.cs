/// <summary>
/// Holds a byte camp paired with a uint npc_id, with npc_id where UpdateCampClientCmd has pid.
/// </summary>
public struct UpdateNpcCampClientCmd
{
	public byte camp;

	public uint npc_id;
}
