using Network;

/// <summary>
/// Another player as the map screen sends it. A robot (shadow) player is built on the client and
/// keeps its battle_info; neither LogicType nor battle_info is on the wire.
/// </summary>
public class MapPlayer
{
    public MapEntryBase map_entry_base;
    public uint sceneid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public ushort dir;
    public ushort speed;
    public uint level;
    public uint power;
    public MapPlayerData data;
    public byte state;
    public byte move_flag;
    public uint hp_max;
    public uint hp;
    public bool isVIP;
    public byte[] guild_name = new byte[type_define.MAX_NAMESIZE];
    public ushort title;
    public ushort status_num;
    [VaryArrayLength("status_num")]
    public uint[] status;

    public ClientPlayerLogicType LogicType { get; set; }
    public ShadowBattleInfo battle_info { get; set; }

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }

    public string guild_name_str
    {
        get { return Utf8Util.String(guild_name); }
    }

    public void ReadFromMessage(Message msg)
    {
        msg.ReadClass(this);
    }
}
