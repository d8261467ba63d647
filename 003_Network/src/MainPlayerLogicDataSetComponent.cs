/*
 * Stores main-player data lists filled from outside: role title ids and per-level timestamps.
 * FillRoleTitleList rebuilds the title list without zero ids, FillLevelUpTime replaces the
 * level-up list, and getLevelUpTime reads it by 1-based level. OnInit subscribes to Level and
 * sends one player-data upgrade command right away, then another on each level change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainPlayerLogicDataSetComponent : EntityComponent
{
    private List<UInt32> m_RoleTitle = new List<uint>();
    private List<UInt32> m_LevelUpTime = new List<uint>();

    public List<UInt32> RoleTitle
    {
        get { return m_RoleTitle; }
    }

    public List<UInt32> LevelUpTime
    {
        get { return m_LevelUpTime; }
    }

    public UInt32 getLevelUpTime(uint lev)
    {
        // Only levels 1 to Count are looked up. With 3 entries, lev 4 returns 0, as lev 0 does.
        if (lev <= 0 || lev > m_LevelUpTime.Count)
        {
            return 0;
        }
        return m_LevelUpTime[(int)lev - 1];
    }
    /// <summary>
    /// 主角称号刷新
    /// </summary>
    /// <param name="datas"></param>
    public void FillRoleTitleList(UInt16 []datas)
    {
        // Cleared before the null check, so a null array leaves an empty list rather than the old
        // titles.
        m_RoleTitle.Clear();
        if (datas == null)
            return;
        foreach( UInt16 id in datas)
        {
            if (id != 0)
                m_RoleTitle.Add(id);
        }
    }
    public void FillLevelUpTime(UInt32[] times)
    {
        // Replaces the list object instead of refilling it, so a list obtained earlier from
        // LevelUpTime no longer sees updates; a null array throws ArgumentNullException.
        m_LevelUpTime = new List<UInt32>(times);
    }

    public override void OnInit()
    {
        base.OnInit();
        ConnectProperty(EntityPropertyID.Level, OnLevelChanged);
        // Called once by hand so the command also goes out at init, not only after the first level
        // change.
        OnLevelChanged(EntityPropertyID.Level,0,0);
    }

    private void OnLevelChanged(string property, object oldVal, object newVal)
    {
        Network.Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPGRADE_PLAYER_DATA_CLIENTCMD_C, null);
    }
}
