/// <summary>
/// Holds one mall item; ItemId and ItemMode read the first and second numbers of the "id=mode" item
/// string, parsing it again on each read.
/// </summary>
public class MallItem
{
    public uint id;
    public string name = "";
    public string BgFlag = "";
    public string item = "";
    public uint prise;
    public uint stone;
    public string Discount = "";
    public byte LimitType;
    public byte IsValide;

    public uint ItemId
    {
        get
        {
            uint[] newUini = CoreStringTools.StringToUInts(item, '=');
            // For item "2001=3" this returns 2001, and ItemMode returns 3.
            return newUini[0];
        }
    }

    public uint ItemMode
    {
        get
        {
            uint[] newUini = CoreStringTools.StringToUInts(item, '=');
            return newUini[1];
        }
    }
}
