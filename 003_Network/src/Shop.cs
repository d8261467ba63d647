/*
 * Holds one shop goods row: goods and item ids, subtype, money type and amount, a rule id and
 * value, and a description.
 */
using UnityEngine;
using MiniJSON;

public class Shop
{
    public ushort id;
    public ushort GoodsID;
    public string SubTypeName = "";
    public byte SubType;
    public byte UseMoneyType;
    public uint Item;
    public ushort RuleID;
    public ushort RuleValue;
    public uint NeedMoney;
    public string Desc = "";
}
