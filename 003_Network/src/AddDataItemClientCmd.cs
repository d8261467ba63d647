/// <summary>
/// One item added to a package.
/// </summary>
public class AddDataItemClientCmd
{
    public ItemSerialize data = new ItemSerialize();
}
