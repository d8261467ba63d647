using Network;

/// <summary>
/// The server accepts a fight against a shadow and sends the opponent.
/// </summary>
public class RetRequestFightShadowCmd
{
    public ShadowBattleInfo battle_info = new ShadowBattleInfo();

    public void ReadMessage(Message msg)
    {
        battle_info.ReadFromMessage(msg);
    }
}
