/*
 * Maps ItemData fields to attribute ids and back through one fixed table, s_Attributes, which
 * pairs each field name with its attribute id and width. Reading walks the table in order, fetches
 * each named field of the given ItemData by reflection, turns it into a uint and keeps it only
 * when it is not zero. Writing walks the same table and stores each value present in the map back
 * into its field at the table's width. Both directions and GetAttributeIdx share the table and
 * hold no other state, so every name in it must match a public field of ItemData.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Which attribute id each field of ItemData travels under in a serialised item, and in what
/// width. Only fields that are not zero are sent.
/// </summary>
public static class item_attribute
{
    /// <summary>
    /// Each attribute id appears once here, so Add in the reading pass never meets a duplicate key;
    /// a new row needs its own id and a field name that ItemData declares.
    /// </summary>
    static readonly ITEM_ATTRIBUTE[] s_Attributes = new ITEM_ATTRIBUTE[]
    {
        new ITEM_ATTRIBUTE("HpMax", enumItemAttribute.Item_Attribute_1, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("Attack", enumItemAttribute.Item_Attribute_2, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("HpMaxPer", enumItemAttribute.Item_Attribute_3, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("AttackPer", enumItemAttribute.Item_Attribute_4, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("DragonSoulPer", enumItemAttribute.Item_Attribute_5, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("DragonSoulAttPer", enumItemAttribute.Item_Attribute_6, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("DragonSoulHpMaxPer", enumItemAttribute.Item_Attribute_7, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("CritPer", enumItemAttribute.Item_Attribute_8, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("ResistPer", enumItemAttribute.Item_Attribute_9, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("VampirePer", enumItemAttribute.Item_Attribute_10, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("AntiPer", enumItemAttribute.Item_Attribute_11, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("Reserve1", enumItemAttribute.Item_Attribute_12, ITEM_ATTRIBUTE.node_index.node8_0),
        new ITEM_ATTRIBUTE("LimitStamp", enumItemAttribute.Item_Attribute_13, ITEM_ATTRIBUTE.node_index.node8_0),
        new ITEM_ATTRIBUTE("Invalid", enumItemAttribute.Item_Attribute_14, ITEM_ATTRIBUTE.node_index.node8_0),
        new ITEM_ATTRIBUTE("Reserve2", enumItemAttribute.Item_Attribute_15, ITEM_ATTRIBUTE.node_index.node8_0),
        new ITEM_ATTRIBUTE("MaxNum", enumItemAttribute.Item_Attribute_16, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("FirstUseTime", enumItemAttribute.Item_Attribute_17, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("LimitTime", enumItemAttribute.Item_Attribute_18, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("StrengLevel", enumItemAttribute.Item_Attribute_19, ITEM_ATTRIBUTE.node_index.node16_0),
        new ITEM_ATTRIBUTE("StrengSegment", enumItemAttribute.Item_Attribute_20, ITEM_ATTRIBUTE.node_index.node16_0),
        new ITEM_ATTRIBUTE("Power", enumItemAttribute.Item_Attribute_21, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("SellPrice", enumItemAttribute.Item_Attribute_22, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("HpDamo", enumItemAttribute.Item_Attribute_23, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("AttackDamo", enumItemAttribute.Item_Attribute_24, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("QualityExp", enumItemAttribute.Item_Attribute_25, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("Level", enumItemAttribute.Item_Attribute_26, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("Exp", enumItemAttribute.Item_Attribute_27, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("QualityLevel", enumItemAttribute.Item_Attribute_28, ITEM_ATTRIBUTE.node_index.node32),
        new ITEM_ATTRIBUTE("DamoLuck", enumItemAttribute.Item_Attribute_29, ITEM_ATTRIBUTE.node_index.node32),
    };

    /// <summary>
    /// The id an ItemData field travels under; Item_Attribute_Max for a name that is none.
    /// </summary>
    public static enumItemAttribute GetAttributeIdx(string name)
    {
        // Linear scan in table order with an ordinal, case-sensitive compare; a null name matches
        // no row.
        foreach (ITEM_ATTRIBUTE a in s_Attributes)
        {
            if (a.name == name)
            {
                return a.att;
            }
        }
        // Only whole names match: "Hp" finds no row and yields Item_Attribute_Max.
        return enumItemAttribute.Item_Attribute_Max;
    }

    public static Dictionary<enumItemAttribute, ItemAttValueNode> GetItemAttributeMapFromItemData(ItemData data)
    {
        Dictionary<enumItemAttribute, ItemAttValueNode> map = new Dictionary<enumItemAttribute, ItemAttValueNode>();
        foreach (ITEM_ATTRIBUTE a in s_Attributes)
        {
            // Convert.ToUInt32 turns the boxed field value into a uint whatever its width, so
            // every row is tested and stored the same way.
            uint value = Convert.ToUInt32(typeof(ItemData).GetField(a.name).GetValue(data));
            // A zero field adds no entry, so an all-zero ItemData gives an empty map.
            if (0 != value)
            {
                ItemAttValueNode node = new ItemAttValueNode();
                // The value sits in node32 for every width; the write pass narrows it again.
                node.node32 = value;
                map.Add(a.att, node);
            }
        }
        return map;
    }

    /// <summary>
    /// Writes each value to its field, cut to the field's width.
    /// </summary>
    public static void PutItemAttributeMapToItemData(ItemData data, Dictionary<enumItemAttribute, ItemAttValueNode> values)
    {
        foreach (ITEM_ATTRIBUTE a in s_Attributes)
        {
            ItemAttValueNode node;
            // Ids missing from the map leave their fields as they were, so a partial map updates
            // only what it names; map entries whose id is not in the table are ignored.
            if (!values.TryGetValue(a.att, out node))
            {
                continue;
            }
            FieldInfo field = typeof(ItemData).GetField(a.name);
            switch (a.node)
            {
                // The byte cast keeps the low 8 bits: 300 (0x12C) written to a node8_0 field such
                // as LimitStamp becomes 44.
                case ITEM_ATTRIBUTE.node_index.node8_0:
                    field.SetValue(data, (byte)node.node32);
                    break;
                // The ushort cast keeps the low 16 bits: 70000 becomes 4464.
                case ITEM_ATTRIBUTE.node_index.node16_0:
                    field.SetValue(data, (ushort)node.node32);
                    break;
                // node32 rows, and any other width, take the uint unchanged.
                default:
                    field.SetValue(data, node.node32);
                    break;
            }
        }
    }
}
