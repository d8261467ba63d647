/// <summary>
/// Holds a move type, a Unity world position and an outTime float.
/// </summary>
public struct DelayMovingInfo
{
	public MoveNetType type;
	public UnityEngine.Vector3 pos;
	public float outTime;
}
