/// <summary>
/// Holds a fixed array of 200 unsigned time values.
/// </summary>
public class RetLevelUpTimeClientCmd
{
	public uint[] time = new uint[200];
}
