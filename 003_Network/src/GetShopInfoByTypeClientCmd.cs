/// <summary>
/// Requests shop info for one uint shop type.
/// </summary>
public struct GetShopInfoByTypeClientCmd
{
	public uint type;
}
