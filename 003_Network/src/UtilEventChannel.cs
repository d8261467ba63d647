/// <summary>
/// An event channel keyed by integer ids (GlobalEvent, EntityEvent).
/// </summary>
public interface UtilEventChannel
{
    void RegisterEvent(int eventID, UtilEventHandler handler);

    void UnregisterEvent(int eventID, UtilEventHandler handler);

    void TriggerEvent(int eventID, object arg);
}
