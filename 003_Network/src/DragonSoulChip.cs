/// <summary>
/// Holds one dragon soul chip recipe: cost item and count plus three item fields.
/// </summary>
public class DragonSoulChip
{
    public uint id;
    public uint CostItem;
    public uint CostNum;
    public uint ItemOne;
    public uint ItemTwo;
    public uint ItemThree;
}
