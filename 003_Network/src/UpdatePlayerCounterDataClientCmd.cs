/// <summary>
/// Holds a count and counter records whose length the attribute ties to num.
/// </summary>
public class UpdatePlayerCounterDataClientCmd
{
	public uint num;

	[Network.VaryArrayLength("num")]
	public PlayerCounterData[] data;
}
