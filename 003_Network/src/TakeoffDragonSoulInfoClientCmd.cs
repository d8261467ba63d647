/// <summary>
/// Selects by a byte index, so only values 0 to 255 fit.
/// </summary>
public struct TakeoffDragonSoulInfoClientCmd
{
	public byte index;
}
