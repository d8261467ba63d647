/// <summary>
/// The random attribute lines an equipment can carry (1 to Count).
/// </summary>
public enum ItemAttributeType
{
    ItemAttributeType_Count = 4,
}
