/*
 * Holds one VIP level's privileges and derives guild creation cost, mall limits, inspire costs and
 * relive times from packed strings. Guild values are parsed on each read, while the mall limit map
 * and the two cost lists are built on first read and cached.
 */
using System.Collections.Generic;

public class VIP
{
    public uint Id;
    public string GuildRealMoney = "";
    public uint UpgradeRmb;
    public uint GuildAmerit;
    public uint GuildMoney;
    public uint GuildFBAmerit;
    public ushort BuyStrengthTimes;
    public ushort FreeBuyHpTimes;
    public ushort GankTimes;
    public string ReliveTime = "";
    public ushort PvpHonorBuyItemLimit;
    public ushort SkillPoints;
    public uint InspireNum;
    public string InspireMoney = "";
    public ushort DragonTowerTimes;
    public ushort FreshQuestTimes;
    public uint DragonSoulStone;
    public string MallLimit = "";
    public bool CanFastForge;
    public bool CanOpenVipShop;
    public ushort PackNum;
    public ushort PolishTimes;
    public ushort EnchantingTimes;
    public ushort EliteTimes;
    public uint VipGift;
    public uint VipDailyGift;
    public string RightsDes = "";

    /// <summary>
    /// 是否可以通过钻石创建公会
    /// </summary>
    public bool CanCreateGuildByStone
    {
        get
        {
            // Only checks that GuildRealMoney is non-empty, not that it parses into the two
            // numbers the next two properties need.
            return !string.IsNullOrEmpty(GuildRealMoney);
        }
    }
    /// <summary>
    /// 创建公会需要多少钻石
    /// </summary>
    public uint GuildCreateStoneNum
    {
        get
        {
            // GuildRealMoney reads "stone=level": "300=20" gives 300 stones here and level 20 in
            // GuildCreateLevel, and fewer than two numbers gives 0 for both.
            uint[] tmpValue = CoreStringTools.StringToUInts(GuildRealMoney, '=');
            if (tmpValue.Length >= 2)
            {
                return tmpValue[0];
            }
            return 0;
        }
    }
    /// <summary>
    /// 创建公会需要角色必须满足的等级
    /// </summary>
    public uint GuildCreateLevel
    {
        get
        {
            uint[] tmpValue = CoreStringTools.StringToUInts(GuildRealMoney, '=');
            if (tmpValue.Length >= 2)
            {
                return tmpValue[1];
            }
            return 0;
        }
    }
    /// <summary>
    /// Item id to purchase limit from MallLimit; filled on first read, and filled again on each
    /// read while it stays empty.
    /// </summary>
    private Dictionary<uint, uint> m_MallLimits = new Dictionary<uint, uint>();
    public Dictionary<uint, uint> mallLimits
    {
        get
        {
            if (m_MallLimits.Count <= 0)
            {
                // Split keeps empty segments; an entry with fewer than two numbers is skipped.
                string[] datas = MallLimit.Split(';');
                for (int idx = 0, max = datas.Length; idx < max; ++idx)
                {
                    uint[] tmpValue = CoreStringTools.StringToUInts(datas[idx], '=');
                    if (tmpValue.Length >= 2)
                    {
                        // A repeated item id does not throw here: the later value overwrites, so
                        // "5=1;5=3" leaves limit 3.
                        if (m_MallLimits.ContainsKey(tmpValue[0]))
                        {
                            m_MallLimits[tmpValue[0]] = tmpValue[1];
                        }
                        else
                        {
                            m_MallLimits.Add(tmpValue[0], tmpValue[1]);
                        }
                    }
                }
            }
            return m_MallLimits;
        }
    }
    private List<uint> inspireCosts;
    public List<uint> InspireCosts
    {
        get
        {
            // Cached on first read: the '='-separated InspireMoney becomes one cost per inspire
            // step, for example "10=20=40".
            if (inspireCosts == null)
            {
                inspireCosts = new List<uint>();
                uint[] costs = CoreStringTools.StringToUInts(InspireMoney, '=');
                inspireCosts.AddRange(costs);
            }
            // Returns the cached list itself, so changes made by callers stay in it.
            return inspireCosts;
        }
    }
    private List<uint> reliveTimes;
    /// <summary>
    /// 复活等待时间
    /// </summary>
    public List<uint> ReliveTimes
    {
        get
        {
            if (reliveTimes == null)
            {
                // Parsed once like InspireCosts; later changes to ReliveTime are not seen.
                reliveTimes = new List<uint>();
                uint[] reliveTime = CoreStringTools.StringToUInts(ReliveTime, '=');
                reliveTimes.AddRange(reliveTime);
            }
            return reliveTimes;
        }
    }
}
