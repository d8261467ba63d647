/// <summary>
/// Holds the callback type of the timers UtilGlobalTimer runs.
/// </summary>
public class UtilTimer
{
    public delegate void OnTimerCallback();
}
