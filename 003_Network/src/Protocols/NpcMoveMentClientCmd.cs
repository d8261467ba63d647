using Network;

namespace Protocols
{
    /// <summary>
    /// One NPC move: the NPC, the move flag and its path.
    /// </summary>
    public class NpcMoveMentClientCmd
    {
        public uint npc_id;
        public uint flag;
        public NpcMoveInfo kNpcMoveInfo = new NpcMoveInfo();

        public void ReadFromMessage(Message msg)
        {
            npc_id = msg.Reader.ReadUInt32();
            flag = msg.Reader.ReadUInt32();
            kNpcMoveInfo.ReadFromMessage(msg);
        }
    }
}
