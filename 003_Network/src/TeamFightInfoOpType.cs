/// <summary>
/// Operations 0 to 4, where zero is TeamFightInfoOp_None.
/// </summary>
public enum TeamFightInfoOpType
{
	TeamFightInfoOp_None,
	TeamFightInfoOp_Start,
	TeamFightInfoOp_Stop,
	TeamFightInfoOp_Clear,
	TeamFightInfoOp_Save,
}
