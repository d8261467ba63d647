/*
 * Item stats that are reset by reflection and converted to and from an ItemSerialize list of
 * (attribute id, 32-bit value) pairs through the item_attribute mapping helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
public class ItemData
{
    //成长属性
    public uint HpMax;                  //HP最大值
    public uint Attack;                 //攻击力
    public uint HpMaxPer;               //增加HP最大值的万分比
    public uint AttackPer;              //增加攻击力的万分比
    public uint DragonSoulPer;          //战魂属性增加属性的万分比
    public uint DragonSoulAttPer;       //战魂属性增加攻击力的万分比
    public uint DragonSoulHpMaxPer;     //战魂属性增加HP最大值的万分比
    public uint CritPer;                //暴击万分比
    public uint ResistPer;              //伤害转化万分比
    public uint VampirePer;             //吸血万分比
    public uint AntiPer;                //攻击反弹万分比
    public byte Reserve1;            //保留值（VIP类型）
    public byte LimitStamp;          //是否带有限时效果，1装备
    public byte Invalid;             //1装备过期无效，0和INT32_MAX时效效果生效
    public byte Reserve2;            //保留值（SaveType：道具存储状态）
    public uint MaxNum;                 //最大叠加数量，为0时为不可叠加，消息类型和DB中不能为负，UINT32_MAX为不可摧毁
    public uint FirstUseTime;           //如果道具有使用资格，则该时间在第一次使用的时候开始计算
    public uint LimitTime;              //时效时间，无时效为INT32_MAX，也有可能为0，这时生效应不启用验证
    public ushort StrengLevel;           //强化级别，1装备
    public ushort StrengSegment;         //强化段位，1装备
    public uint Power;                  //装备战斗力，1装备
    public uint SellPrice;              //出售价格，1装备
    public uint HpDamo;                 //HP最大加成。装备属性时，HpMax用的是此值
    public uint AttackDamo;             //攻击力加成。装备属性时，Attack用的是此值
    public uint QualityExp;             //品质开出的一条属性
    public uint Level;
    public uint Exp;
    public uint QualityLevel;
    public uint DamoLuck;               //幸运加成

    /// <summary>
    /// Passes every public field returned by GetFields, including item_base, to RecordCSV.SetField
    /// with an empty string, and then calls item_base.init().
    /// </summary>
    public void _init()
    {
        FieldInfo[] field_list = typeof(ItemData).GetFields();
        foreach (FieldInfo bfi in field_list)
        {
            if (!bfi.IsPublic || ((bfi.MemberType & MemberTypes.Custom) > 0)) continue;
            
            RecordCSV.SetField(this, bfi, "");
        }

        this.item_base.init();
    }

    public ItemBase item_base;

    public void Serialize(ItemSerialize out_data)
    {
        if (null == out_data) return;

        out_data.base_data = this.item_base;

        // Each attribute becomes a pair of its enum value and the node32 word, and num records how
        // many pairs were written.
        Dictionary<enumItemAttribute, ItemAttValueNode> maps = item_attribute.GetItemAttributeMapFromItemData(this);
        out_data.data = new std_pair<uint, uint>[maps.Count];
        int index = 0;

        foreach (var i in maps)
        {
            out_data.data[index] = new std_pair<uint, uint>((uint)i.Key, i.Value.node32);
            ++index;
        }

        out_data.num = (ushort)maps.Count;
    }

    /// <summary>
    /// When num is 0, only item_base is copied and the attribute fields keep their values. Ids at
    /// or above Item_Attribute_Max are skipped, and a repeated id makes Dictionary.Add throw.
    /// </summary>
    public void unSerialize(ItemSerialize in_data)
    {
        if (null == in_data) return;

        this.item_base = in_data.base_data;
        if (0 == in_data.num) return;

        Dictionary<enumItemAttribute, ItemAttValueNode> values = new Dictionary<enumItemAttribute, ItemAttValueNode>();

        ItemAttValueNode _node = null;
        foreach (std_pair<uint, uint> i in in_data.data)
        {
            if (i.first >= (uint)enumItemAttribute.Item_Attribute_Max)
            {
                continue;
            }

            _node = new ItemAttValueNode();
            _node.node32 = i.second;

            values.Add((enumItemAttribute)i.first, _node);
        }

        item_attribute.PutItemAttributeMapToItemData(this, values);
    }

    /// <summary>
    /// The base value is the total minus the part that ItemUtil.SplitDaMoValue attributes to the
    /// Damo bonus.
    /// </summary>
    public uint GetBaseAttack() { return Attack - ItemUtil.SplitDaMoValue(Attack, AttackDamo); }
    public uint GetBaseHpMax() { return HpMax - ItemUtil.SplitDaMoValue(HpMax, HpDamo); }
};
