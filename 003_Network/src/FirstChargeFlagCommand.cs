
/// <summary>
/// Six uint values of first-charge state, several of them named as flags or bits.
/// </summary>
public struct FirstChargeFlagCommand
{
    public uint had_first_charge;
    public uint first_charge_dragon_soul_id;
    public uint had_first_charge_98;
    public uint first_charge_double_bits;
    public uint first_charge_double_item_flag;
    public uint first_charge_double_item_got_flag;
};
