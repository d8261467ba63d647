/// <summary>
/// One instance opened or scored anew: its id and score (a Score value).
/// </summary>
public struct InstanceOpenNewClientCmd
{
    public struct Data
    {
        public uint id;
        public byte score;
    }

    public Data data;
}
