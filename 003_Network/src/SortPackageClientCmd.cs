/// <summary>
/// A package sort request; type holds a SortPackage value such as SortPackage_Self.
/// </summary>
public class SortPackageClientCmd
{
    public byte type;
}
