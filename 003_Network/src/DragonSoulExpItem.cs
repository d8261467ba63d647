/// <summary>
/// 孵化丹 DragonSoulExpItem.csv, keyed by the item id: the experience it gives a dragon soul.
/// </summary>
public class DragonSoulExpItem
{
    public uint id;
    public uint AddExp;
}
