/// <summary>
/// Requests guild log entries using a uint time and a uint num.
/// </summary>
public struct GetGuildLogCmd
{
	public uint time;
	public uint num;
}
