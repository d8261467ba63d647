using Network;

/// <summary>
/// One shadow (robot) opponent on the arena ranking.
/// </summary>
public class ShadowRankInfo
{
    public uint m_rank;
    // A real player's char id, or 0 for a robot of the shadow table, whose row is m_table_id.
    public uint m_char_id;
    public uint m_table_id;
    public byte[] m_name = new byte[type_define.MAX_NAMESIZE];
    public uint m_icon;
    public uint m_level;
    public uint m_power;

    public string name_str
    {
        get { return Utf8Util.String(m_name); }
    }
}
