/// <summary>
/// Asks for new goods in the dragon fragment shop.
/// </summary>
public class FreshDragonFragment
{
}
