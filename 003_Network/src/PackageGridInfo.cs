/// <summary>
/// The bag's opened grids and the most it can open.
/// </summary>
public struct PackageGridInfo
{
    public ushort OpenedGridNum;
    public ushort MaxPackageNum;
}
