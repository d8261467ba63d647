/// <summary>
/// Buys the goods in a slot of the dragon fragment shop (slots numbered from 1).
/// </summary>
public class BuyDragonFragment
{
    public uint index;
}
