/// <summary>
/// Holds a selected entity's type, id, hp, mp and level, plus a byte array whose length the
/// attribute ties to num.
/// </summary>
public class RefreshSelectedInfoDataClientCmd
{
    public byte type;
    public uint tempid;
    public uint hp;
    public uint maxhp;
    public uint mp;
    public uint maxmp;
    public ushort level;
    public uint num;
    [Network.VaryArrayLength("num")]
    public sbyte[] data;
}
