/*
 * Holds a score gift row: a price plus item list strings for Warrior and Rabbi.
 */
using UnityEngine;
using MiniJSON;

public class ScoreGift
{
    public ushort id;
    public uint Price;
    public string ItemListWarrior = "";
    public string ItemListRabbi = "";
}
