/// <summary>
/// Hot is 1 and Dot is 2 here, the reverse of their order in StatusBuffType.
/// </summary>
public enum StatusHurtType
{
	StatusHurtType_None,
	StatusHurtType_Hot,
	StatusHurtType_Dot,
}
