/// <summary>
/// Entity state indexes (EntityStateIndex range, above its last index) of an entity being driven
/// by its entry exhibit or by an animation-event trigger.
/// </summary>
public enum OPERATOR_STATE
{
    OS_ENTRY = 20,
    OS_EVENT_TRIGGER = 21,
}
