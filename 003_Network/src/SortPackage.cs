/// <summary>
/// The type of a package sort request.
/// </summary>
public enum SortPackage
{
    SortPackage_Self = 1,
}
