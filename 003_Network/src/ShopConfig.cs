/*
 * Holds a shop configuration row: the item and its count, refresh stone cost, and money and
 * refresh hours strings.
 */
using UnityEngine;
using MiniJSON;

public class ShopConfig
{
    public uint Id;
    public ushort Type;
    public uint ItemId;
    public uint ItemNum;
    public uint FreshStone;
    public string Money = "";
    public string FreshHours = "";
}
