/*
 * Describes one skill status row. Its string fields are decoded lazily into typed forms:
 * ';'-separated "id=space=value" elements, a bit mask built from '='-separated bool-status
 * numbers, and a ';'-separated mutex id list. Each decoded form is cached in a private field, but
 * the element list and the mask use empty or zero as "not parsed", so input that decodes to
 * nothing is parsed again on each read.
 */
using System;
using System.Collections.Generic;

public class SkillStatusEntry
{
    public ushort id;
    public string Name = "";
    public ushort Level;
    public string BoolStatus = "";
    public string Elements = "";
    public uint Targets;
    public string Explain = "";
    public int Percent;
    public bool Icon;
    public int IconID;
    public ushort IconSite;
    public int DisplayID;
    public int BuffType;
    public int Time;
    public string Mutex = "";
    public string ClearSkill = "";
    public int OverlayMaxNum;
    public int OverlayType;
    public string BuffDesName = "";
    public uint BuffSubType;
    public ushort FuncType;
    public int DotValue;
    public int DotPercent;
    public int HotValue;
    public int HotPercent;
    public uint ClearType;
    public int UpdateTime;
    public int ShapeshiftEffect;
    public int HurtAttenuationMax;
    public int HpSuckMax;
    public ushort CounterDispelPercent;
    public int RideId;
    public bool canRemove;
    public int ThreatRatio;
    public int HugeThreat;

    /// <summary>
    /// Each ';' entry must hold three '='-separated numbers, as in "1=2=3;4=5=6", which gives two
    /// elements. Any exception is swallowed, so elements added before a bad entry stay in the list.
    /// </summary>
    static public void ParseStatusElements(string elements, List<StatusElement> list)
    {
        try
        {
            var items = elements.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (items == null || items.Length <= 0)
            {
                return;
            }
            foreach (var item in items)
            {
                var eles = CoreStringTools.StringToUInts(item, '=');
                list.Add(new StatusElement()
                {
                    id = (ushort)eles[0],
                    space = eles[1],
                    value = eles[2],
                });
            }
        }
        catch (Exception)
        {
        }
    }

    List<StatusElement> m_StatusElementsHolder = new List<StatusElement>();
    public List<StatusElement> StatusElements
    {
        get
        {
            // An Elements string that yields no elements is parsed again on every read.
            if (m_StatusElementsHolder.Count <= 0 && !string.IsNullOrEmpty(Elements))
            {
                ParseStatusElements(Elements, m_StatusElementsHolder);
            }
            return m_StatusElementsHolder;
        }
    }

    private uint _BoolStatus;

    public uint BoolStatusUInt
    {
        get
        {
            if (0 == _BoolStatus && !string.IsNullOrEmpty(BoolStatus))
            {
                // Each number is folded into the mask through CoreUtility.MaskSet. A result of 0
                // is indistinguishable from "not parsed" and is recomputed on every read.
                uint[] status = CoreStringTools.StringToUInts(BoolStatus, '=');
                foreach (uint state in status)
                {
                    _BoolStatus = CoreUtility.MaskSet(_BoolStatus, (int)state);
                }
            }
            return _BoolStatus;
        }
    }

    private List<int> _MutexList;

    public List<int> MutexList
    {
        get
        {
            // Built once from Mutex. Later edits to the string are not picked up.
            if (null == _MutexList)
            {
                _MutexList = new List<int>();
                _MutexList.AddRange(CoreStringTools.StringToInts(Mutex, ';'));
            }
            return _MutexList;
        }
    }

}
