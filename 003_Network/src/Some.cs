/*
 * Holds global settings and answers cost questions from packed strings. OpenCost, DamoCostNum and
 * FomoCostNum give the cost for a row, a quality, or a quality plus lock count. ResetMustNum gives
 * the list of reset costs. OpenCost and FomoCostNum cache their parsed tables in instance fields
 * the first time they are called, while the other two parse on each call.
 */
using System;
using System.Collections.Generic;

public class Some
{
    public ushort id;
    public string DragonTowerResetStone = "";
    public string DamoCostNumMap = "";
    public string FumoCostNum = "";
    public string FumoLockCostNumMap = "";
    public uint DamoCostItem;
    public uint FumoCostItem;
    public uint FumoLockCostStone;
    public uint ArenaShopRefreshCost;
    public uint Rage;
    public uint BuyStrengthStone;
    public uint SingleOpenLevel;
    public uint AcientOpenLevel;
    public uint MulOpenLevel;
    public uint DragonOpenLevel;
    public uint AwardTaskOpenLevel;
    public uint AutoFightTime;
    public uint AutoFightLevel;
    public uint ArenaThreeTime;
    public string DragonPositionOpenLevel = "";
    public uint MinQualityLevel;
    public uint DamoOpenLevel;
    public string BuyGridCost = "";
    public uint ArenaThreeOpenLevel;
    public string AncientOpenTime = "";
    public uint BuyHpPercent;
    public string ArenaThreeOpenTime = "";
    public uint AncientReviveTime;
    public uint AncientLeaveTime;
    public uint LineupLockTime;
    public uint WashDragonSkillCost;
    public string BlackMarketOpenTimeRange = "";

    /// <summary>
    /// Row to cost from BuyGridCost; filled on first OpenCost call, and filled again on each call
    /// while it stays empty.
    /// </summary>
    Dictionary<uint, uint> packageOpenCost = new Dictionary<uint, uint>();
    public uint OpenCost(uint row)
    {
        if (packageOpenCost.Count <= 0)
        {
            string[] opens = BuyGridCost.Split(';');
            for (int idx = 0, max = opens.Length; idx < max; idx++)
            {
                uint[] tmp = CoreStringTools.StringToUInts(opens[idx], '=');
                if(tmp.Length >= 2)
                {
                    // Entries are "row=cost"; Add throws if a row number appears twice.
                    packageOpenCost.Add(tmp[0], tmp[1]);
                }
            }
        }

        uint cost = 0;

        // An unknown row gives 0.
        packageOpenCost.TryGetValue(row, out cost);
        return cost;
    }

    /// <summary>
    /// 获取下次重洗必须花费的次数
    /// </summary>
    public List<uint> ResetMustNum
    {
        get
        {
            List<uint> resetMustNums = new List<uint>();
            foreach (string s in DragonTowerResetStone.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                uint[] mustNum = CoreStringTools.StringToUInts(s, '=');
                if (mustNum.Length >= 2)
                {
                    // Only the second number of each "a=b" entry is kept, in string order.
                    resetMustNums.Add(mustNum[1]);
                }
            }
            return resetMustNums;
        }
    }

    public uint DamoCostNum(uint quality)
    {
        // Entries are read in string order and the first whose key is greater than quality wins,
        // so the string must be sorted by key for tier lookup.
        foreach (string s in DamoCostNumMap.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            uint[] qualityNum = CoreStringTools.StringToUInts(s, '=');
            // With "2=10;4=30", quality 1 gives 10, quality 3 gives 30, and quality 4 or more
            // gives 0.
            if (qualityNum.Length >= 2 && qualityNum[0] > quality)
            {
                return qualityNum[1];
            }
        }
        return 0;
    }

    /// <summary>
    /// Quality to cost list: index 0 is the base cost and index n is the cost with n locks; built
    /// on first FomoCostNum call.
    /// </summary>
    private Dictionary<UInt32, List<UInt32>> fomoCosts = new Dictionary<UInt32, List<UInt32>>();
    /// <summary>
    /// 根据根据品质和当前锁定的数量计算本次能够锁定的消耗
    /// </summary>
    public uint FomoCostNum(UInt32 quality, UInt32 lockNum)
    {
        if (fomoCosts.Count == 0)
        {
            string[] costs = FumoCostNum.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0, max = costs.Length; i < max; ++i)
            {
                UInt32[] cost = CoreStringTools.StringToUInts(costs[i], '=');
                // For a quality repeated in FumoCostNum only the first entry is kept.
                if (cost.Length >= 2 && !fomoCosts.ContainsKey(cost[0]))
                {
                    List<UInt32> cs = new List<UInt32>();
                    cs.Add(cost[1]);
                    fomoCosts.Add(cost[0], cs);
                }
            }

            const char split1 = ';';
            const char split2 = '=';
            const char split3 = '-';
            // FumoLockCostNumMap entries read "quality=a-b-c"; qualities not already in the table
            // from FumoCostNum are ignored.
            foreach (string sec in FumoLockCostNumMap.Split(new char[] { split1 }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] lq = sec.Split(new char[] { split2 }, StringSplitOptions.RemoveEmptyEntries);
                if (lq.Length >= 2)
                {
                    UInt32 qual = 0;
                    if (UInt32.TryParse(lq[0], out qual))
                    {
                        UInt32[] lockBaseData = CoreStringTools.StringToUInts(lq[1], split3);
                        List<UInt32> qualCosts = null;
                        if (fomoCosts.TryGetValue(qual, out qualCosts))
                        {
                            for (int i = 0, max = lockBaseData.Length; i < max; ++i)
                            {
                                // Each extra cost is added to the base, so base "3=10" with lock
                                // map "3=5-15" gives the list [10, 15, 25].
                                qualCosts.Add(qualCosts[0] + lockBaseData[i]);
                            }
                        }
                    }
                }
            }
        }

        List<UInt32> data = null;
        if (!fomoCosts.TryGetValue(quality, out data))
        {
            return 0;
        }
        // With the list above, lockNum 0 to 2 give 10, 15 and 25; lockNum 3 or more gives 0, as
        // does an unknown quality.
        if (lockNum >= data.Count)
        {
            return 0;
        }
        return data[(int)lockNum];
    }
}
