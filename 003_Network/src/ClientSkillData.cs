/*
 * Wraps one skill's id and level for the client, lazily fetching its SkillEntry row through RCD
 * and tracking cooldown from the last use time. LastUseTime is -1 until SetLastUseTime is called,
 * and every cooldown query treats a negative value as never used, so ClearLastUseTime ends a
 * running cooldown. Init sets the id and level and drops the cached row, so the next SkillEntry
 * read looks up the new pair.
 */
using UnityEngine;
using Network;
using Protocols;

// 客户端技能的用户数据
public class ClientSkillData
{
    public const uint SKILL_SHORTCUTKEY_NUM = 4;

    public static SkillEntry SkillEntryEmpty = new SkillEntry();

    //skillid
    private ushort m_SkillId;
    public ushort SkillId
    {
        get { return m_SkillId; }
    }

    //skilllevel
    private ushort m_SkillLevel;
    public ushort SkillLevel
    {
        get { return m_SkillLevel; }
    }

    private float m_LastUseTime = -1f;
    public float LastUseTime
    {
        get { return m_LastUseTime; }
    }

    private SkillEntry m_entry;
    public SkillEntry SkillEntry
    {
        get
        {
            // The lookup runs once per Init; after a miss the shared SkillEntryEmpty instance is
            // cached, so later reads do not retry RCD.
            if (m_entry == null)
            {
                m_entry = RCD.SkillEntry(m_SkillId, m_SkillLevel);
                
                // 如果不存在，那么使用一个空表格SkillEntryEmpty
                if (m_entry == null)
                {
                    m_entry = SkillEntryEmpty;
                }
            }
            return m_entry;
        }
    }

    public uint SkillHashKey
    {
        get { return UnionTools.merge(m_SkillId, m_SkillLevel); }
    }

    public uint m_SkillCdTime = 0;
    public void SetLastUseTime(float now)
    {
        m_LastUseTime = now;
    }

    public void ClearLastUseTime()
    {
        m_LastUseTime = -1;
    }

    public bool IsInCD(float now)
    {
        if (m_LastUseTime < 0)
        {
            return false;
        }

        // 冷却时间是Ms单位，需要转化成Sec
        float coldtime = (float)SkillEntry.ColdTime / 1000f;
        return (now - m_LastUseTime) < coldtime;
    }

    public float GetColdTimePercent(float now)
    {
        if (m_LastUseTime < 0)
        {
            return 0;
        }

        // 冷却时间是Ms单位，需要转化成Sec
        float coldtime = (float)SkillEntry.ColdTime / 1000f;
        // Fraction of cooldown still remaining, from 1 right after use down to 0; with a 3 s
        // cooldown and 1.5 s elapsed this is 0.5.
        return 1 - Mathf.Clamp01((now - m_LastUseTime) / coldtime);
    }

    public float GetColdTimeLeft(float now)
    {
        if (m_LastUseTime < 0)
        {
            return 0;
        }

        // 冷却时间是Ms单位，需要转化成Sec
        float coldtime = (float)SkillEntry.ColdTime / 1000f;
        // Not clamped: once the cooldown has passed the result becomes negative.
        return (coldtime - (now - m_LastUseTime));
    }

    public bool Init(ushort skillId, ushort skillLevel)
    {
        m_SkillId = skillId;
        m_SkillLevel = skillLevel;
        m_entry = null;
        // The fields are set even when the row is missing; the false result only reports the miss.
        return null != RCD.SkillEntry(m_SkillId, m_SkillLevel);
    }

    public IconSource IconData
    {
        get
        {
            return RCD.SkillIconSouce(m_SkillId);
        }
    }

    public SkillEntry NextSkillEntry
    {
        get
        {
            int nextLv = m_SkillLevel + 1;
            // Falls back to the current level's entry when no row exists for the next level.
            SkillEntry entry = RCD.SkillEntry(m_SkillId, (ushort)nextLv);
            if (entry != null)
            {
                return entry;
            }
            else
            {
                return SkillEntry;
            }
        }
    }
}
