/// <summary>
/// Its hp and mp fields are private, so only code inside the struct can reach them.
/// </summary>
public struct UpdateHpMpDataClientCmd
{
	private uint hp;

	private uint mp;
}
