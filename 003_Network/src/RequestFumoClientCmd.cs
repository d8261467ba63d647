/// <summary>
/// Enchants an item, keeping the lock_num attributes listed in lock_key.
/// </summary>
public class RequestFumoClientCmd
{
    public uint item_thisid;
    public uint lock_num;
    public uint[] lock_key;
}
