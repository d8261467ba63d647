/*
 * Holds one instance row and builds typed values from its text columns each time they are read.
 * MapIdList and SelectBuff return a new list on every call, so adding to or removing from one does
 * not change the row. TexColor falls back to white when the colour text is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 副本表 InstanceEntry.csv: one instance, keyed by Id. Lists are '|'-separated texts; MapId holds
/// the maps of the instance in order, SelectBuff the buff skills as "id=level|id=level".
/// </summary>
public class InstanceEntry
{
    public ushort Id;
    public string Name = "";
    public byte Type;
    public byte LogicType;
    /// <summary>
    /// 0 means no previous instance. InstanceAreaInfo counts this instance as reached once Previous
    /// has a score.
    /// </summary>
    public ushort Previous;
    public byte IsHide;
    public string MapId = "";
    public string TreeInstance = "";
    public string InstanceNpc = "";
    public uint DelayFreshNpc;
    public uint EndTimes;
    public string FinishCondition = "";
    public byte CanBeClientInstance;
    public int BeginOpera;
    public int EndOpera;
    public uint NeedStrength;
    public uint FightNum;
    public byte ShowHp;
    public uint AwardExp;
    public uint AwardMoney;
    public string AwardItem = "";
    public string ItemLost = "";
    public string RabbiFirstAward = "";
    public string WarFirstAward = "";
    public string ExplainImage = "";
    public byte FlipTexture;
    public string TextureColor = "";
    public byte IsCanOnHook;
    public uint OnHookNeedTime;
    public uint OnHookAwardExp;
    public uint OnHookAwardMoney;
    public string SelectBuffs = "";

    public List<uint> MapIdList
    {
        get { return new List<uint>(CoreStringTools.StringToUInts(MapId, '|')); }
    }

    public List<HashKey> SelectBuff
    {
        get
        {
            List<HashKey> list = new List<HashKey>();
            foreach (string s in SelectBuffs.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                uint[] pair = CoreStringTools.StringToUInts(s, '=');
                // Pieces that give fewer than two numbers are skipped.
                if (pair.Length >= 2)
                {
                    // Both numbers are cast to ushort, so a value above 65535 keeps only its low
                    // 16 bits: 65537 becomes 1.
                    list.Add(new HashKey((ushort)pair[0], (ushort)pair[1]));
                }
            }
            return list;
        }
    }

    /// <summary>
    /// TextureColor as hex "RRGGBB" or "RRGGBBAA"; white when empty.
    /// </summary>
    public Color TexColor
    {
        get { return string.IsNullOrEmpty(TextureColor) ? Color.white : CoreStringTools.StringToEngineColor(TextureColor); }
    }
}
