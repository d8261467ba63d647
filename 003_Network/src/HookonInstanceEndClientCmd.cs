/// <summary>
/// Its only field is the bool flag is_packages_full.
/// </summary>
public struct HookonInstanceEndClientCmd
{
    public bool is_packages_full;
}
