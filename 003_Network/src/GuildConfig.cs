// 公会等级表
public class GuildConfig
{
    /// <summary>
    /// Id is a ushort key and is separate from the uint Level field, so the two values are
    /// independent.
    /// </summary>
    public ushort Id;
    public uint Level;                            // 公会等级
    /// <summary>
    /// Costs, counts and limits are all unsigned, so none of them can hold a negative value.
    /// </summary>
    public uint UpgrdeExp;                        // 公会升级将要花费的经验值
    public uint UpgrdeMoney;                    // 公会升级将要消耗的资金
    public uint Subleader;                        // 副会长上限
    public uint Officer;                        // 官员上限
    public uint SignLimit;                        // 公会签到人数上限
    public uint MemberMax;                        // 公会成员上限
    public uint GuildQuestMax;                    // 公会任务可接数量上限
    public uint GuildQuestExp;                    // 公会任务刷新宠数量上限
    /// <summary>
    /// Tips starts as an empty string, not null.
    /// </summary>
    public string Tips = "";                            // 公会等级较高提示
    public uint MoneyForPrestige;                // 公会所兑换的公会声望
    public uint GuildSkill;                        // 公会可镶嵌傲技数量上限
    public uint SponsorMax;                        // 公会可镶嵌赞助技数量上限
    public uint MoneyBindreal;                    // 绑定元宝兑换金额比率
}
