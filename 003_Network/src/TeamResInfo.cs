/// <summary>
/// Result codes run from TeamOk at 0 to TeamNum at 13.
/// </summary>
public enum TeamResInfo
{
	TeamOk,
	DesExistTeam,
	IsExistTeam,
	TeamNotExist,
	NoRightOperate,
	NotOnLine,
	TeamIsFull,
	RefuseInvite,
	RefuseRequest,
	TeamNoMember,
	SelfHasGroup,
	DesHasGroup,
	TeamDiffCountry,
	TeamNum,
}
