/// <summary>
/// Carries pk_credit as a ushort, capped at 65535.
/// </summary>
public struct UpdatePlayerPkCreditClientCmd
{
	public ushort pk_credit;
}
