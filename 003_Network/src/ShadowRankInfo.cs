using Network;

/// <summary>
/// One shadow (robot) opponent on the arena ranking.
/// </summary>
public class ShadowRankInfo
{
    public uint m_rank;
    public byte[] m_name = new byte[type_define.MAX_NAMESIZE];
    public uint m_icon;
    public uint m_level;
    public uint m_power;

    public string name_str
    {
        get { return Utf8Util.String(m_name); }
    }
}
