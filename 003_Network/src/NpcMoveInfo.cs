using Network;

/// <summary>
/// A path: the start, then path_num way points.
/// </summary>
public class NpcMoveInfo
{
    public Coordinate3D pos_src;
    public ushort path_num;
    public Coordinate3D[] path_des = new Coordinate3D[0];

    public void ReadFromMessage(Message msg)
    {
        msg.ReadStruct(ref pos_src);
        path_num = msg.Reader.ReadUInt16();
        path_des = new Coordinate3D[path_num];
        Message.ReadArray(msg.Reader, path_des);
    }
}
