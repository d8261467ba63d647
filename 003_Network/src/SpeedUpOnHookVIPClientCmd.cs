/// <summary>
/// Carries one ushort real_money amount, so values range from 0 to 65535.
/// </summary>
public struct SpeedUpOnHookVIPClientCmd
{
	public ushort real_money;
}
