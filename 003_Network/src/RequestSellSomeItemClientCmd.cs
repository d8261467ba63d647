/// <summary>
/// Holds a one-byte count and an array of item_thisid values.
/// </summary>
public class RequestSellSomeItemClientCmd
{
	public byte num;

	public uint[] item_thisid;
}
