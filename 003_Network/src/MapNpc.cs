using Network;

/// <summary>
/// An NPC as the map screen sends it. Fields are in wire order; status holds status_num entries.
/// </summary>
public class MapNpc
{
    public MapEntryBase map_entry_base;
    public ushort table_id;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public ushort dir;
    public ushort speed;
    public uint level;
    public byte camp;
    public uint hp_max;
    public uint hp;
    public uint master;
    public uint state;
    public ushort status_num;
    [VaryArrayLength("status_num")]
    public uint[] status;

    public void ReadFromMessage(Message msg)
    {
        msg.ReadClass(this);
    }

    /// <summary>
    /// status_num is set from the status array so the two agree on the wire.
    /// </summary>
    public void WriteToMessage(Message msg)
    {
        status_num = (ushort)(status == null ? 0 : status.Length);
        msg.WriteClass(this);
    }
}
