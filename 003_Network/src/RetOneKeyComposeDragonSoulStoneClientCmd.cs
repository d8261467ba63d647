/// <summary>
/// A class with no fields; an instance carries no data.
/// </summary>
public class RetOneKeyComposeDragonSoulStoneClientCmd
{
}
