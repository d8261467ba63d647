using Network;

/// <summary>
/// The end of a team instance: result and win flag, the three members' damage, then the award
/// items to choose from.
/// </summary>
public class SyncTeamInstanceAwardClientCmd
{
    public struct Dps
    {
        public uint pid;
        public uint all_dps;
        public byte[] name;

        public string name_Str
        {
            get { return Utf8Util.String(name); }
        }
    }

    public uint result;
    public bool is_win;
    public Dps[] dps = new Dps[3];
    public uint item_num;
    public AwardItem[] items;

    public void ReadMessage(Message msg)
    {
        result = msg.Reader.ReadUInt32();
        is_win = msg.Reader.ReadBoolean();
        for (int i = 0; i < dps.Length; ++i)
        {
            dps[i].pid = msg.Reader.ReadUInt32();
            dps[i].all_dps = msg.Reader.ReadUInt32();
            dps[i].name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
        }
        item_num = msg.Reader.ReadUInt32();
        items = new AwardItem[item_num];
        for (int i = 0; i < item_num; ++i)
        {
            items[i] = new AwardItem();
            msg.ReadClass(items[i]);
        }
    }
}
