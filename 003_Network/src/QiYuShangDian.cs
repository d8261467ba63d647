/*
 * Holds a shop row with its name, appear level, hold time and disappear level.
 */
using UnityEngine;
using MiniJSON;

public class QiYuShangDian
{
    public int id;
    public string ShopName = "";
    public uint AppearLevel;
    public uint HoldTime;
    public uint DisapperLevel;
}
