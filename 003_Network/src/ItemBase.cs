/// <summary>
/// The part of a server item every item has: its ids, count and place (x cell, z package).
/// </summary>
public struct ItemBase
{
    public uint thisid;
    public uint baseid;
    public uint num;
    public ItemLocation pos;

    public void init()
    {
        thisid = 0;
        baseid = 0;
        num = 0;
        pos = new ItemLocation();
    }
}
