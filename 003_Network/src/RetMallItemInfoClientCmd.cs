using Network;

/// <summary>
/// How many times each limited mall item has been bought.
/// </summary>
public class RetMallItemInfoClientCmd
{
    public struct Record
    {
        public uint id;
        public uint times;
    }

    public uint num;
    [VaryArrayLength("num")]
    public Record[] record;
}
