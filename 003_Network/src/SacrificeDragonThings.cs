/// <summary>
/// Gives up dragon souls (type 1), soul pieces (type 2) and dragon balls (type 3) for soul tokens.
/// </summary>
public class SacrificeDragonThings
{
    public struct Thing
    {
        public uint type;
        public uint id;
    }

    public uint num;
    public Thing[] things;
}
