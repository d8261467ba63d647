/*
 * Reads two teams of three players from one message, all of team one before team two, each slot
 * filled field by field through ReadClass.
 */
using Network;

/// <summary>
/// The two 3v3 teams, three slots each; an empty slot has id 0.
/// </summary>
public class Sync3V3PlayerClientCmd
{
    public class Player
    {
        public uint id;
        public byte[] name = new byte[type_define.MAX_NAMESIZE];
        public byte role;
        public uint level;

        public string name_str
        {
            get { return Utf8Util.String(name); }
        }
    }

    public Player[] players1 = new Player[3];
    public Player[] players2 = new Player[3];

    /// <summary>
    /// Always reads six players; the array lengths set the count, not a number in the message.
    /// </summary>
    public void ReadMessage(Message msg)
    {
        for (int i = 0; i < players1.Length; ++i)
        {
            // The arrays start with null entries, so each slot gets a new Player before it is
            // read.
            players1[i] = new Player();
            msg.ReadClass(players1[i]);
        }
        for (int i = 0; i < players2.Length; ++i)
        {
            players2[i] = new Player();
            msg.ReadClass(players2[i]);
        }
    }
}
