
/// <summary>
/// Three uint indices: charge sum, consume sum and charge sum 1.
/// </summary>
public struct GetChargeSumActivityItem
{
    public uint charge_sum_index;
    public uint consume_sum_index;
    public uint charge_sum_1_index;
};
