/// <summary>
/// Guild instance reward holding result, hurt, money and merit, all uint.
/// </summary>
public struct GuildInstancePriseCmd
{
	public uint result;
	public uint hurt;
	public uint money;
	public uint merit;
}
