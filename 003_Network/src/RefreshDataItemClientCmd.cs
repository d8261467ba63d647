/// <summary>
/// New data for an item the client already holds.
/// </summary>
public class RefreshDataItemClientCmd
{
    public uint item_thisid;
    public ItemSerialize data = new ItemSerialize();
}
