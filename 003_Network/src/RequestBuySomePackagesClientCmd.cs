/// <summary>
/// Asks the server to open more bag grids; it carries no fields, the server answers with
/// RepondBuySomePackagesClientCmd.
/// </summary>
public struct RequestBuySomePackagesClientCmd
{
}
