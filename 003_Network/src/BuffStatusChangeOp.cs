/// <summary>
/// How a buff changes one status element (EntityClientBuffStatusContainer keys its values by
/// element and op). Value is 0: the plain value that getValueByType(type) reads.
/// </summary>
public enum BuffStatusChangeOp : uint
{
    Value = 0,
    AddValue = 1,
    SubValue = 2,
    AddPercent = 3,
    SubPercent = 4,
}
