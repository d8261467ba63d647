/*
 * Defines data rows for items, equipment, equipment strengthening costs, drop lists and polishing
 * results, plus small lookups over them. Most members are public fields filled from table data.
 * The computed members either choose a field by key (a quality enum, or a field name built for
 * reflection) or read other rows through RCD. StarNum goes from the item to a chip and then to a
 * dragon soul entry. The DaMoResult statics turn a growth value into a row key and read the last
 * parsed element of that row's Result string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using MiniJSON;

/// <summary>
/// 道具Excel表格类
/// </summary>
public class ItemDataEntry
{
    public uint id;                          //id,索引项
    public byte Quality;                    //品质1.白:N1 2.绿:N2 3.蓝:N3 4.紫:N4 5.橙:N5 6.红:N6 7.金:N7
    public ushort Level;                    //等级
    public ushort ItemLevel;                //道具等级
    public byte Race;                       //种族（位与）
    public byte Material;                   //材质（位与）
    public byte Profession;                 //职业
    public byte Sex;                        //性别
    public ushort Type;                     //类型
    public byte WeaponGenusType;            //武器类型.1.匕:dagger 2.弓:bow 3.铲: shovel 4.剑:sword 5.枪:gun  6杖 7爪 8棍
    public ushort Durable;                  //耐久
    public bool IfSole;                     //唯一
    public uint CdTime;                     //cd时间（毫秒）
    public uint MaxNumber;                  //叠加最大数量
    public bool Overlap;                    //捡起时是否堆叠
    public ushort BagNum;                   //占背包格子数
    public ushort UseTarget;                //使用对象
    public uint EquipPosition;              //穿戴位置
    public byte Binding;                    //绑定
    public string Name = "道具名字";        //名称
    public string ShortName = "";           //短名称
    public string VirtualPoint = "";        //现实道具名
    public string Explain = "";             //说明
    public string Use = "";                 //用途
    public string Tag = "";                 //标签
    public int Skill;                       //使用时触发的技能
    public int IconId;                      //icon
    public int MaleDisplay;                 //男外观，不是0表示有外观。对应外观模型id
    public int FemaleDisplay;               //女外观，不是0表示有外观。对应外观模型Id
    public uint BagType;                    //包裹子类型
    public int BuyPrice;                    //游戏币价格（如果出售价格为0，则无法使用游戏币购买）
    public int SellPrice;                   //回收价格：卖出价格
    public int RepairPrice;                 //修理价格
    public int InlayHole0;                  //镶嵌孔
    public int InlayHole1;                  //镶嵌孔
    public int InlayHole2;                  //镶嵌孔
    public int InlayHole3;                  //镶嵌孔
    public uint RideId;                     //坐骑id
    public uint Vip;                        //VIP等级限制
    public byte Reclaim;                    //能否回收
    public byte TimeLimitType;              //时限类型 0非限时类型 1离线存活时间限时 2在线存活时间限时 3系统奖励时效性道具
    public uint LiveTimeLimit;              //存活时间限制
    public string WeaponStrengEffect = "";   //称号（注释：武器强化加)
    public ushort MeltingLevel;             //熔炼等级限制
    public ushort ImbuedLevel;              //灌注等级限制
    public byte LostType;                    //掉落类型
    public byte IsOneKeySold;               //是否允许一键卖出
    /// <summary>
    /// 根据物品Subtype获取龙魂星级
    /// </summary>
    public uint StarNum
    {
        // Only the two dragon soul subtypes can give a non-zero result. Any other Type, or any
        // lookup that finds nothing, leaves num at 0.
        get
        {
            uint num = 0;
            switch((ItemSubType)Type)
            {
                case ItemSubType.ItemSubType_DragonSoulPiece:
                    {
                        // A piece is resolved through its chip row. This item's id is the chip's
                        // cost id, and the chip's ItemOne is then used as the active id of the
                        // dragon soul entry.
                        DragonSoulChip chip = RCD.GetDragonSoulChipByCostId(this.id);
                        if(null != chip)
                        {
                            DragonSoulEntry entry = RCD.DragonSoulEntryByActiveID((int)chip.ItemOne);
                            if(null != entry)
                            {
                                num = entry.MaxStarNum;
                            }
                        }
                    }
                    break;
                case ItemSubType.ItemSubType_DragonBall:
                    {
                        // A dragon ball's own id serves as the active id, so no chip lookup is
                        // needed here.
                        DragonSoulEntry entry = RCD.DragonSoulEntryByActiveID((int)this.id);
                        if(null != entry)
                        {
                            num = entry.MaxStarNum;
                        }
                    }
                    break;
            }
            return num;
        }
    }
}

/// <summary>
/// 装备数据
/// </summary>
public class EquipDataEntry
{
    public uint id;//ID
    public string Name = "";//名称
    public uint HpMax;//hp上限
    public uint Attack;//攻击
    public uint AddHpMax;//刷新的生命
    public uint AddHpMaxSegment;//刷新的生命段
    public uint AddAttackSegment;//刷新的攻击段
    public uint AddAttack;//刷新的攻击
    public string HpMaxPer = "";//自身血量上限百分比
    public string AttackPer = "";//自身攻击上限百分比
    public string DragonSoulPer = "";//伙伴自身百分比
    public string DragonSoulAttPer = "";//伙伴攻击上限百分比
    public string DragonSoulHpMaxPer = "";//伙伴血量上限百分比
    public string CritPer = "";//英雄暴击
    public string ResistPer = "";//英雄抗暴
    public string VampirePer = "";//英雄吸血
    public string AntiPer = "";//英雄反吸
    public string TupoItem = "";//进阶材料
    public uint TupoId;//进阶装备ID
    public string DamoHpRange = "";//属性浮动数值
    public string DamoAttackRange = "";//属性浮动数值
    public uint QualityAddNeedExp;//品阶所需经验值
    public uint QualityAddEquipId;//装备品阶提升基础装备，该配置为装备品阶提升后的ID
    public uint QualityAddExp;//装备品阶提升增加经验
    public uint QualityLevels;//装备品阶提升后可强化等级
    public uint QualityEffectParam;//装备品阶提升后，特效类型参数

};  
/// <summary>
/// 装备强化
/// </summary>
public class EquipStrengthen
{
    public uint id;         // 消耗id
    public uint S;
    public uint A;
    public uint B;
    public uint C;
    public uint D;
    public int SegmentNum;  // 几个超越阶段之后消耗几倍
    /// <summary>
    /// Maps a quality grade to its cost column, D through S. Any quality outside these five returns
    /// 0, which cannot be told apart from a configured zero cost.
    /// </summary>
    public uint GetCost(ItemQualityType quality)
    {
        switch (quality)
        {
            case ItemQualityType.ItemQualityType_D:
                return this.D;
            case ItemQualityType.ItemQualityType_C:
                return this.C;
            case ItemQualityType.ItemQualityType_B:
                return this.B;
            case ItemQualityType.ItemQualityType_A:
                return this.A;
            case ItemQualityType.ItemQualityType_S:
                return this.S;
            default:
                return 0;
        }
    }
};

/// <summary>
/// 装备掉落表设置，配置说明：ID：品阶＝个数,个数；百分比
/// 装备掉落配置，配置说明；item1=num1,num2;percent1|item2=num1,num2;percent2...
/// </summary>
public class ItemLostListEntry
{
    public int id;                      //怪物ID        
    public string Money = "";            //掉落铜钱
    public int MoneyProb;               //铜钱掉落概率
    public string SelfLostList = "";     //个人掉落概率
    public string WholeLostList1 = "";   //个人1掉落概率
    public string WholeLostList2 = "";   //个人2掉落概率
    public string WholeLostList3 = "";   //个人3掉落概率
    public string WholeLostList4 = "";   //个人4掉落概率
    public string WholeLostList5 = "";   //个人5掉落概率
    public string WholeLostList6 = "";   //个人6掉落概率
    public string WholeLostList7 = "";   //个人7掉落概率
    public string WholeLostList8 = "";   //个人8掉落概率
    public string WholeLostList9 = "";   //个人9掉落概率
    public string WholeLostList10 = "";  //个人10掉落概率
    public string WholeLostList11 = "";  //个人11掉落概率
    public string WholeLostList12 = "";  //个人12掉落概率
    public string WholeLostList13 = "";  //个人13掉落概率
    public string WholeLostList14 = "";  //个人14掉落概率
    public string WholeLostList15 = "";  //个人15掉落概率
    public string WholeLostList16 = "";  //个人16掉落概率
    public string WholeLostList17 = "";  //个人17掉落概率
    public string WholeLostList18 = "";  //个人18掉落概率
    public string WholeLostList19 = "";  //个人19掉落概率
    public string WholeLostList20 = "";  //个人20掉落概率

/// <summary>
/// 根据档位获取档位对应的掉落id
/// </summary>
/// <param name="i">档位</param>
/// <returns></returns>
    public string getWholeLostList(int i)
    {
        // The field is found by name, so i must be 1 to 20 to match WholeLostList1 to
        // WholeLostList20. For example, i = 3 reads WholeLostList3. A value of 0, a negative, or
        // 21 and above finds no field and returns an empty string.
        FieldInfo f = this.GetType().GetField("WholeLostList" + i.ToString());
        if (f == null)
        {
            return "";
        }
        return f.GetValue(this) as string;
    }
};

/// <summary>
/// 打磨配置文件
/// </summary>
public class DaMoResult
{
    public uint id;                      //成长值       
    public string Result = "";        //打磨属性
    /// <summary>
    /// 打磨属性结果列表
    /// </summary>
    public List<ConfigIntElement> ResultElement { get { return ConfigIntElement.Parse(Result, ';', '='); } }
    /// <summary>
    /// 取得上次打磨成功的打磨几率
    /// </summary>
    public static uint GetLastSucceedPercent(uint damoVal)
    {
        // The row key is (damoVal + 5) / 5 in integer division. Growth 0 to 4 reads row 1, 5 to 9
        // reads row 2, and 12 reads row 3.
        DaMoResult noLastDamo = RCD.SelectDic<uint, DaMoResult>((damoVal + 5) / 5);
        if (noLastDamo == null)
        {
            // A missing row yields 0, the same result as a row whose Result parses to nothing.
            return 0;
        }

        // ResultElement parses Result again on every read, so it is taken into a local once.
        List<ConfigIntElement> ResultElement = noLastDamo.ResultElement;
        if (ResultElement.Count <= 0)
        {
            return 0;
        }

        // Only the last parsed element counts, and its param3 is returned.
        return (uint)ResultElement[ResultElement.Count - 1].param3;
    }
    /// <summary>
    /// 取得上次打磨成功的打磨属性
    /// </summary>
    public static uint GetLastSucceedValue(uint damoVal)
    {
        // Uses the same row key as GetLastSucceedPercent, so both read the same row for a given
        // damoVal.
        DaMoResult noLastDamo = RCD.SelectDic<uint, DaMoResult>((damoVal + 5) / 5);
        if (noLastDamo == null)
        {
            return 0;
        }

        List<ConfigIntElement> ResultElement = noLastDamo.ResultElement;
        if (ResultElement.Count <= 0)
        {
            return 0;
        }

        // Reads the same row and last element as the percent lookup, but returns param2 instead of
        // param3.
        return (uint)ResultElement[ResultElement.Count - 1].param2;
    }
};
