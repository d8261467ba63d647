/// <summary>
/// Holds one daily quest row. Target is read as '='-separated unsigned numbers on every access: the
/// first number becomes TargetType and the second TargetNum. For example, "3=10" gives type 3 and
/// count 10. When fewer values are present, the properties fall back to QuestTargetType_Max and 0.
/// </summary>
public class QuestDaily
{
    public int id;//int类型，数值唯一
    public string NeedLevel = "";//依赖等级
    public int TaskRewardEnergy;//奖励的活力
    public int TaskRewardMoney;
    public int TaskRewardDiamond;
    public int TaskRewardExp;
    public string Name = "";
    public string Icon = "";
    public string Goal = "";
    public string RewardText = "";
    public string TaskRewardItem = "";
    public string Target = "";
    public QuestTargetType TargetType
    {
        get
        {
            uint[] _Value = CoreStringTools.StringToUInts(Target, '=');
            if (_Value.Length > 0)
                return (QuestTargetType)_Value[0];
            else
                return QuestTargetType.QuestTargetType_Max;
        }
    }
    public uint TargetNum
    {
        get
        {
            uint[] _Value = CoreStringTools.StringToUInts(Target, '=');
            if (_Value.Length > 1)
                return _Value[1];
            else
                return 0;
        }
    }
}
