/// <summary>
/// A byte type followed by three generic uint parameters, param1 to param3.
/// </summary>
public struct DeleteInvitaEventClientCmd
{
	public byte type;
	public uint param1;
	public uint param2;
	public uint param3;
}
