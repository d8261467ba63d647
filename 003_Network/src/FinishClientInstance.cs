using System.Collections.Generic;
using Network;

/// <summary>
/// The client-run instance has ended (instance command 90): its id, the result and the events it
/// recorded.
/// </summary>
public class FinishClientInstance
{
    public ushort instance_id;
    public uint result;
    public ushort event_num;
    [VaryArrayLength("event_num")]
    public ClientInstanceEvent[] event_list = new ClientInstanceEvent[0];

    public void setEventList(List<ClientInstanceEvent> events)
    {
        event_list = events.ToArray();
        event_num = (ushort)event_list.Length;
    }
}
