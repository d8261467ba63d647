/// <summary>
/// Holds one quest award row: level, texts, exp, money, stone, an item string and an instance id.
/// </summary>
public class QuestAward
{
    public int id;//int类型，数值唯一
    public int Level;
    public string Name = "";
    public string Icon = "";
    public string Goal = "";
    public uint Exp;
    public uint Money;
    public uint Stone;
    public string Item = "";
    public uint InstanceId;
}
