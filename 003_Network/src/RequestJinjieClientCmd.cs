/// <summary>
/// Raises an item's quality, using stuff_num other items as material.
/// </summary>
public class RequestJinjieClientCmd
{
    public uint item_thisid;
    public uint stuff_num;
    public uint[] stuff_this_id;
}
