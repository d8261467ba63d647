/// <summary>
/// An item lying on the map (dropped loot), as the map-screen data carries it.
/// </summary>
public class MapLost
{
    public MapEntryBase map_entry_base;
    public uint host;
    public uint owner_id;
    public byte owner_type;
    public byte quality;
}
