/// <summary>
/// One item out of an opened gift: its instance id (0 until the client gives it one), base id and
/// count.
/// </summary>
public struct OpenGiftResultItem
{
    public uint item_this_id;
    public uint item_base_id;
    public uint item_num;
}
