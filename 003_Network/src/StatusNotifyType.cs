/// <summary>
/// Single-bit notify flags from 1 to 8; StatusNotifyType_None is 1, not zero.
/// </summary>
public enum StatusNotifyType
{
	StatusNotifyType_None = 1,
	StatusNotifyType_Attribute = 2,
	StatusNotifyType_PkAttribute = 4,
	StatusNotifyType_MoveSpeed = 8,
}
