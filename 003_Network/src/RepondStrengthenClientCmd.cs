/// <summary>
/// Holds an item's instance id and a single boolean result flag.
/// </summary>
public struct RepondStrengthenClientCmd
{
    public uint item_thisid;
    public bool result;
}
