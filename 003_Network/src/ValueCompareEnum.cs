/// <summary>
/// A comparison a WindowBox filter applies to a value.
/// </summary>
public enum ValueCompareEnum
{
	Compare_EQ,
	Compare_NEQ,
	Compare_LT,
	Compare_LTEQ,
	Compare_GT,
	Compare_GTEQ,
}
