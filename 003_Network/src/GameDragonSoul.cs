/// <summary>
/// Holds one dragon soul record together with its table entry, looked up through RCD by base_id,
/// plus per-battle state: current HP, a cooldown start time and a used flag. Attack, max HP and
/// speed are read straight from the record, and cooldown length comes from the entry. The
/// constructor calls reinit, so a new instance starts unused with HP 0 and cooldown start 0. If
/// data is null the constructor returns before setting anything, so every field keeps its default.
/// getLeftColdTime gives ColdTime minus the time since the cooldown start, floored at 0: with
/// ColdTime 10 and start 3, now 8 gives 5, and now 15 gives 0.
/// </summary>
public class GameDragonSoul
{
    ushort m_this_id;
    float m_begin_cold_time;

    ShadowBattleValue m_BattleValue;
    public DragonSoulEntry m_Entry;
    public DragonSoulData m_Data;

    int m_battleHp;

    bool m_Used = false;
    public GameDragonSoul(DragonSoulData data, ShadowBattleValue battleData)
    {
        if (null == data)
        {
            return;
        }
        m_Used = false;
        m_this_id = data.this_id;
        m_Data = data;
        m_BattleValue = battleData;

        m_Entry = RCD.DragonSoulEntry(m_Data.base_id);

        reinit();
    }

    public bool Used
    {
        get { return m_Used; }
        set { m_Used = value; }
    }

    public ShadowBattleValue BattleValue
    {
        get { return m_BattleValue; }
        set { m_BattleValue = value; }
    }

    public ushort getThisId()
    {
        return m_this_id;
    }
    public uint Attack
    {
        get { return m_Data.attack; }
    }

    public uint HpMax
    {
        get { return m_Data.life; }
    }

    public ushort getBaseid()
    {
        return (ushort)m_Entry.id;
    }

    public float ColdTime
    {
        get
        {
            return m_Entry.ColdTime;
        }
    }
    public float getBeginColdTime()
    {
        return m_begin_cold_time;
    }

    public void setBeginColdTime(float time)
    {
        m_begin_cold_time = time;
    }

    public float getLeftColdTime(float now)
    {
        float used_time = now - m_begin_cold_time;
        if (used_time > m_Entry.ColdTime)
        {
            return 0;
        }
        return m_Entry.ColdTime - used_time;
    }

    public int getCurHp()
    {
        return m_battleHp;
    }
    public void setCurHp(int hp)
    {
        m_battleHp = hp;
    }

    public void reinit()
    {
        m_Entry = RCD.DragonSoulEntry(m_Data.base_id);
        m_Used = false;
        m_battleHp = 0;
        m_begin_cold_time = 0;
    }

    public uint getSpeed()
    {
        return m_Data.speed;
    }

}
