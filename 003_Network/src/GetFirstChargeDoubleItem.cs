
/// <summary>
/// Carries the uint id of one first-charge double item.
/// </summary>
public struct GetFirstChargeDoubleItem
{
    public uint id;
};
