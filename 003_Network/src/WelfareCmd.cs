/// <summary>
/// Payload classes for activeness and wishing-well replies. Two of them read themselves as a uint
/// count followed by that many array elements, and leave the array null when the count is 0.
/// RetWellActivityInfo instead tags data with VaryArrayLength naming num.
/// </summary>
public class RetActivenessInfoClientCmd
{
    public uint m_activeness_value;      //活跃度值
    public uint m_activeness_gift_flag;  //奖励标记
    public uint m_login_times;
    public uint m_last_login_day;
    public uint m_login_gift_flag;   
    public uint m_sign_index;
    public uint m_last_sign_day;
    public uint m_sign_flag; 
    public uint m_total_sign_times;
    public uint m_total_sign_gift_flag;
    public uint m_online_seconds;
    public uint m_online_gift_flag;
    public uint m_level_gift_flag;
}

public class RetActivenessValueInfoClientCmd
{
    public uint num;
    public ActivenessRecord[] records;

    public void ReadMessage(Network.Message msg)
    {
        num = msg.Reader.ReadUInt32();
        if (num > 0)
        {
            records = new ActivenessRecord[num];
            // ReadArray fills the array allocated just above, so num decides how many records are
            // read.
            Network.Message.ReadArray(msg.Reader, records);
        }
    }
}

public class RetWellClientCmd
{
    public uint id;     //水井购买物品ID
    public uint num;
    public uint[] items;

    public void ReadMessage(Network.Message msg)
    { 
        id = msg.Reader.ReadUInt32();  
        num = msg.Reader.ReadUInt32();
        // For num = 4, four uint values are read after the id and the count.
        if (num > 0)
        {
            items = new uint[num];
            Network.Message.ReadArray(msg.Reader, items);
        }
    }
}

public class RetWellActivityInfo
{
    public struct ItemInfo
    {
        public uint item_id;                 //物品ID
        public uint once_need_num;          //购买一次需要的材料数量
        public uint current_num;            //当前已经放入材料的数量
        public uint got_num;                //玩家已经抽取到的物品数量
    }

    public uint num;
    [Network.VaryArrayLength("num")]
    public ItemInfo[] data;
}
