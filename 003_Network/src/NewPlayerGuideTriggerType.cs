/// <summary>
/// What starts a new-player guide (the guide table's TriggerType).
/// </summary>
public enum NewPlayerGuideTriggerType : byte
{
	Auto = 0,
	Level = 1,
	FetchItem = 2,
	NearPlayer = 3,
	FetchMail = 4,
	TFetchInstruction = 5,
}
