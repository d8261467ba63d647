/*
 * Reads a ushort count, then that many NPC move commands, each parsing its own fields from the
 * message, and appends them to Data in order.
 */
using System.Collections.Generic;
using Network;
using Protocols;

/// <summary>
/// A count, then each NPC move.
/// </summary>
public class BatchNpcMoveClientCmd
{
    public List<NpcMoveMentClientCmd> Data = new List<NpcMoveMentClientCmd>();

    public void ReadFromMessage(Message msg)
    {
        ushort num = msg.Reader.ReadUInt16();
        for (int i = 0; i < num; ++i)
        {
            NpcMoveMentClientCmd e = new NpcMoveMentClientCmd();
            e.ReadFromMessage(msg);
            Data.Add(e);
        }
    }
}
