/// <summary>
/// The player's month card: its id (0 when none), its end and the last daily collection, in
/// seconds since 1970 (UTC).
/// </summary>
public struct MonthCardRecord
{
    public uint month_card_id;
    public uint month_card_end_time;
    public uint month_card_last_got_time;
}
