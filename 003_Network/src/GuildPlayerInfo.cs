using Network;

/// <summary>
/// One guild member: id, name, role, level, guild job, merit, power and online state.
/// </summary>
public class GuildPlayerInfo
{
    public uint pid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte role;
    public ushort level;
    public uint job;
    public uint merit;
    public uint power;
    public byte is_online;
    public uint last_offline_time;

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }
}
