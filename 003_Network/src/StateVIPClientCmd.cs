/// <summary>
/// Carries a one-byte isVIP value alongside a uint player_thisid.
/// </summary>
public struct StateVIPClientCmd
{
	public byte isVIP;

	public uint player_thisid;
}
