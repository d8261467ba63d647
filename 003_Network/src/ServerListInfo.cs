/// <summary>
/// One game server in the server list: its game and zone ids, name and a sign (1 marks a busy
/// server).
/// </summary>
public class ServerListInfo
{
    public ushort game_id;
    public ushort zone_id;
    public string ServerName = string.Empty;
    public int sign;
}
