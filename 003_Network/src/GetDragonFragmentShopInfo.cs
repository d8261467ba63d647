/// <summary>
/// Asks for the dragon fragment shop's goods.
/// </summary>
public class GetDragonFragmentShopInfo
{
}
