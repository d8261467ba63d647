using Network;

/// <summary>
/// The full record of one shadow: its character id, then its battle info.
/// </summary>
public class RetShadowDetailInfoShadowCmd
{
    public uint char_id;
    public ShadowBattleInfo battle_info = new ShadowBattleInfo();

    public void ReadMessage(Message msg)
    {
        char_id = msg.Reader.ReadUInt32();
        battle_info.ReadFromMessage(msg);
    }
}
