/// <summary>
/// What starts a new-player guide (the guide table's TriggerType), as NewPlayerGuideManager.CheckGuideDetail
/// tests them: 3 unread mail, 4 another player in view.
/// </summary>
public enum NewPlayerGuideTriggerType : byte
{
	Auto = 0,
	Level = 1,
	FetchItem = 2,
	FetchMail = 3,
	NearPlayer = 4,
	TFetchInstruction = 5,
}
