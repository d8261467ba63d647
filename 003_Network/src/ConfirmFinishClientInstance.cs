/// <summary>
/// Sends an instance id with its result held as a plain uint rather than an enum.
/// </summary>
public struct ConfirmFinishClientInstance
{
	public uint instance_id;
	public uint result;
}
