/*
 * Reads a ushort count, then that many TeamPlayerInfo entries, each filled in order by
 * Message.ReadClass.
 */
using Network;

/// <summary>
/// A count, then each member.
/// </summary>
public class AddMemberListTeamClientCmd
{
    public ushort num;
    /// <summary>
    /// Starts as an empty array, so it is not null before ReadMessage replaces it.
    /// </summary>
    public TeamPlayerInfo[] info = new TeamPlayerInfo[0];

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt16();
        info = new TeamPlayerInfo[num];
        for (int i = 0; i < num; ++i)
        {
            info[i] = new TeamPlayerInfo();
            msg.ReadClass(info[i]);
        }
    }
}
