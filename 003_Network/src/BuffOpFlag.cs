/// <summary>
/// What happens to a buff on an entity (EntityStatusChangeInfo.flag).
/// </summary>
public enum BuffOpFlag
{
	None = 0,
	Add = 1,
	Remove = 2,
	Refresh = 3,
	AddNew_OverLayed = 4,
	AddNew_OverLayed_TipEffect = 5,
}
