// 公会参数表
public class GuildParam
{
    /// <summary>
    /// Id and MinLevel are ushort. The counts, costs and amounts below are uint and cannot be
    /// negative.
    /// </summary>
    public ushort Id;
    public ushort MinLevel;                         // 公会创建的最低等级限制
    public uint CoinNumber;                         // 摇钱树摇次数
    public uint StoneNumber;                     // 公会创建消耗钻石数
    public uint SignPersonExp;                     // 公会每次签到个人经验值
    public uint SignPersonMerit;                 // 公会每次签到个人功勋(公会资金)
    public uint SignGuildExp;                     // 公会每次签到公会经验值
    public uint SignGuildMoney;                 // 公会每次签到公会资金
    public uint RefreshHour;                     // 重置公会任务99点
    public uint RefreshMoney;                    // 每次重置所消耗的公会资金
    /// <summary>
    /// GuildInsId is a plain uint id with no range checks in this class.
    /// </summary>
    public uint GuildInsId;                        // 公会副本id
}
