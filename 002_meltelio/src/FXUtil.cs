/// <summary>
/// Effect events that go to the whole game rather than to one entity.
/// </summary>
public static class FXUtil
{
    public static void TriggerGlobalEvent(int event_id, object arg)
    {
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(event_id, arg);
    }
}
