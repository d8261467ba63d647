using System.Collections.Generic;

/// <summary>
/// Holds one guild PvP schedule row: weekdays, daily time window and castle types. The castle map
/// is built from CastleType on first use and then reused; the weekday and time properties parse
/// their strings on each read.
/// </summary>
public class GuildPvp
{
    public uint Id;
    public string Week = "";
    public string Hour = "";
    public string CastleType = "";
    public string Inspire = "";
    public string ReliveTime = "";

    public uint[] WeekDay
    {
        get
        {
            // Week is '|'-separated, for example "1|3|5".
            return CoreStringTools.StringToUInts(Week, '|');
        }
    }

    public uint[] DayTime
    {
        get
        {
            // Hour must give exactly two non-empty parts around '-', otherwise null is returned,
            // so callers must check for null.
            string[] times = Hour.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (times == null || times.Length != 2)
            {
                return null;
            }
            List<uint> timesInt = new List<uint>();
            // Both ends' ':'-separated numbers are concatenated, so "20:00-21:30" gives [20, 0,
            // 21, 30].
            timesInt.AddRange(CoreStringTools.StringToUInts(times[0], ':'));
            timesInt.AddRange(CoreStringTools.StringToUInts(times[1], ':'));

            return timesInt.ToArray();
        }
    }

    /// <summary>
    /// Castle id to castle type; null until _InitCastleData runs.
    /// </summary>
    Dictionary<uint, uint> m_CastleType;
    public uint GetCastleType(uint id)
    {
        uint uResult = 0;

        if (m_CastleType == null)
        {
            _InitCastleData();
        }

        // An unknown id leaves uResult at 0.
        m_CastleType.TryGetValue(id, out uResult);

        return uResult;

    }

    public List<uint> CastleIds
    {
        get
        {
            if (m_CastleType == null)
            {
                _InitCastleData();
            }
            List<uint> ucids = new List<uint>();
            // The keys are copied into a new list, so changing the list does not touch the map.
            ucids.AddRange(m_CastleType.Keys);
            return ucids;
        }
    }

    void _InitCastleData()
    {
        m_CastleType = new Dictionary<uint, uint>();
        string[] castles = CastleType.Split('|');
        for (int i = 0, max = castles.Length; i < max; i++)
        {
            uint[] items = CoreStringTools.StringToUInts(castles[i], '=');
            if (items != null && items.Length >= 2)
            {
                // Entries are "id=type" separated by '|'; Add throws if a castle id appears twice.
                m_CastleType.Add(items[0], items[1]);
            }
        }
    }
}
