using Network;

/// <summary>
/// The end of a 3v3 fight: the winning side (1 or 2), then both teams, three players each.
/// </summary>
public class Sync3V3ResultClientCmd
{
    public class Player
    {
        public byte[] name = new byte[type_define.MAX_NAMESIZE];
        public uint level;
        public uint power;
        public uint honor;

        public string name_str
        {
            get { return Utf8Util.String(name); }
        }
    }

    public uint winer;
    public Player[] players1 = new Player[3];
    public Player[] players2 = new Player[3];

    public void ReadMessage(Message msg)
    {
        winer = msg.Reader.ReadUInt32();
        for (int i = 0; i < players1.Length; ++i)
        {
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
