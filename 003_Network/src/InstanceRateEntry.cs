/// <summary>
/// 副本其他信息 InstanceRateEntry.csv: read through its single row with id 0.
/// </summary>
public class InstanceRateEntry
{
    public byte id;
}
