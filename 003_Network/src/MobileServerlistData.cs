/// <summary>
/// Holds one server list entry: id, address, port, zone, version and name.
/// </summary>
public class MobileServerlistData
{
    public uint gameid;
    public ushort port;
    public ushort Zone;
    public int Version_value;
    public string name = "";
    public string ip_value = "";
}
