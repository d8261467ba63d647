using System.Collections.Generic;

/// <summary>
/// The end of a fight against a shadow: the result, then every event the client instance
/// recorded.
/// </summary>
public class FinishFightShadowCmd
{
    public uint result;
    public uint num;
    public ClientInstanceEvent[] events;

    public void setEventList(List<ClientInstanceEvent> list)
    {
        events = list.ToArray();
        num = (uint)events.Length;
    }
}
