/*
 * Holds a level gift row: the required level, a description, and item list strings for Warrior and
 * Rabbi.
 */
using UnityEngine;
using MiniJSON;

public class LevelGift
{
    public ushort id;
    public uint Level;
    public string Desc = "";
    public string ItemListWarrior = "";
    public string ItemListRabbi = "";
}
