/// <summary>
/// Result of a skill cast sent back to the caster.
/// </summary>
public enum AttackResultType
{
	AttackResultType_Success = 0,
}
