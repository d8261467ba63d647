/// <summary>
/// Debug move request holding a byte type, a uint tempid and a Coordinate3D position.
/// </summary>
public struct DebugMoveClientCmd
{
	public byte type;
	public uint tempid;
	public Coordinate3D pos;
}
