/// <summary>
/// Gift states 0 to 2; the zero default is VipGiftState_NotReach.
/// </summary>
public enum VipGiftState
{
	VipGiftState_NotReach,
	VipGiftState_CanGet,
	VipGiftState_GetAlread,
}
