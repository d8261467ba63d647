/// <summary>
/// Defines only None at 0 and two bounds: _1Max at 50 and _Max at 51.
/// </summary>
public enum StatusDebuffSubType
{
	StatusDebuffSubType_None,
	StatusDebuffSubType_1Max = 50,
	StatusDebuffSubType_Max = 51,
}
