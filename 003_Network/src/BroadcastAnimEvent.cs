/// <summary>
/// Max is the number of event-layer slots a PlayerActionBroadcast carries.
/// </summary>
public enum BroadcastAnimEvent
{
    Max = 4,
}
