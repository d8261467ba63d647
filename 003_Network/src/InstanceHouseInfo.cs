using Network;

/// <summary>
/// A room of a multiplayer instance: its id, instance, leader and up to three members.
/// </summary>
public class InstanceHouseInfo
{
    public uint id;
    public ushort fb_id;
    public uint LeaderId;
    public uint[] player_id = new uint[3];
    public byte[] job = new byte[3];
    public ushort[] level = new ushort[3];
    public uint[] power = new uint[3];
    public byte[] leader_name = new byte[type_define.MAX_NAMESIZE];
    public byte[] second_name = new byte[type_define.MAX_NAMESIZE];
    public byte[] three_name = new byte[type_define.MAX_NAMESIZE];
}
