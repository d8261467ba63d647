/*
 * Holds the guild's pending join requests and shows them as rows sorted by level.
 * OnRetGuildRequestListClient replaces the stored list from a server reply, and WantToShowPanel
 * opens the panel only after an officer-level power check. ResetApplyData rebuilds the rows by
 * destroying the old ones, sorting, cloning one template row per request and repositioning. Each
 * row keeps the requester's pid in its user data. The Ok and Cancel handlers use that pid to find
 * the request, send a response command, then remove both the row and the list entry before
 * refreshing the apply counters.
 */
using Network;
using System.Collections.Generic;
using UnityEngine;

public class GuildSubPanel_GuildApply : SubPanelBase
{
    /// <summary>
    /// True while at least one request is stored. Null entries are skipped when filling the list,
    /// so the count matches real requests.
    /// </summary>
    public bool HaveApply
    {
        get
        {
            return m_GuildApplyInfoList.Count > 0;
        }
    }

    /// <summary>
    /// Filled only from the server reply and shrunk one entry at a time by the Ok and Cancel
    /// handlers. Rows on screen mirror it only after ResetApplyData.
    /// </summary>
    private List<GuildRequestPlayer> m_GuildApplyInfoList = new List<GuildRequestPlayer>();

    private UnityEngine.GameObject m_GuildApplyParentObj;
    private UnityEngine.GameObject m_GuildApplyGridObj;
    private UnityEngine.GameObject m_GuildApplyPanelObj;

    public override void Awake()
    {
        base.Awake();
        // MemberParent is the container the rows go under, and GuildApplyGrid is the template
        // cloned once per request.
        m_GuildApplyParentObj = CoreUtility.findGameObject(base.gameObject, "MemberParent");
        m_GuildApplyGridObj = CoreUtility.findGameObject(base.gameObject, "GuildApplyGrid");
        m_GuildApplyPanelObj = CoreUtility.findGameObject(base.gameObject, "GuildApplyManagePanel");
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // The HUD may not exist when this panel is disabled, so the icon flag is updated only when
        // it does.
        if (null != HUDPanel.Me)
        {
            HUDPanel.Me.EnableFunctionIconFlag("GuildPanel", HaveApply);
        }
    }

    //显示入会申请面板蒙版
    public void WantToShowPanel()
    {

        // 权限判断
        if (!GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_Officer, "Guild_PowerTips_4"))
        {
            // Leaves the panel hidden when the officer-level check fails.
            return;
        }

        base.gameObject.SetActive(true);
        OnShowGuildApplyPanel();
    }

    public void OnCloseGuildApplyPanel(UnityEngine.GameObject obj)
    {
        m_GuildApplyPanelObj.SetActive(false);
        base.gameObject.SetActive(false);
        // Only the rows are destroyed; the request list is kept, so reopening rebuilds the same
        // entries.
        CoreUtility.DestroyAllChildrenImmediate(m_GuildApplyParentObj);
    }

    public void OnShowGuildApplyPanel()
    {
        m_GuildApplyPanelObj.SetActive(true);
        ResetApplyData();
    }

    public void SortGuildApplyInfo()
    {
        m_GuildApplyInfoList.Sort(CompareApplyInfo);
    }

    private int CompareApplyInfo(GuildRequestPlayer left, GuildRequestPlayer right)
    {
        if (null == left || null == right)
        {
            return 0;
        }
        // Ascending by level, so a level 10 request is placed above a level 25 one. Null entries
        // compare as equal.
        return left.level.CompareTo(right.level);
    }

    public void CreateGuildApplyGrid()
    {
        foreach (GuildRequestPlayer info in m_GuildApplyInfoList)
        {
            if (null != info)
            {
                // Clones the template under the parent; each clone is activated explicitly before
                // it is filled.
                UnityEngine.GameObject obj = NGUITools.AddChild(m_GuildApplyParentObj, m_GuildApplyGridObj);
                if (null != obj)
                {
                    obj.SetActive(true);
                    SetApplyGridData(obj, info);
                    // 用户数据设置
                    NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
                    if (null != data)
                    {
                        // The pid is stored as a long so the button handlers can match the row
                        // back to its request.
                        data.LongValue = (long)info.pid;
                    }
                }
            }
        }
    }

    void SetApplyGridData(UnityEngine.GameObject obj, GuildRequestPlayer info)
    {
        if (null == obj || null == info)
        {
            return;
        }

        // 设置HeadIcon以及等级
        GuildPanel.SetIconAndLevel(obj, info.role, info.level);
        UIControlUtil.SetLabelText(obj, "Name", info.name_str);
        UIControlUtil.SetLabelText(obj, "Power", info.power.ToString());
        UIControlUtil.SetLabelText(obj, "Id", info.pid.ToString());
    }

    public void OnRetGuildRequestListClient(GuildRequestPlayer[] infoArr, uint num)
    {
        // The list is cleared even when num is 0, so an empty reply removes every pending request.
        // A nonzero num lets the whole array be copied, not just num items.
        m_GuildApplyInfoList.Clear();
        if (num > 0)
        {
            foreach (GuildRequestPlayer info in infoArr)
            {
                if (null != info)
                {
                    m_GuildApplyInfoList.Add(info);
                }
            }
        }

        // 是否存在入会申请
        GuildPanel.Me.ResetApplyNum();
    }

    private void ResetApplyData()
    {
        // Old rows are destroyed first so that repeated opens don't stack duplicate rows.
        CoreUtility.DestroyAllChildrenImmediate(m_GuildApplyParentObj);
        // 所有玩家信息,按玩家level从小到大排序
        SortGuildApplyInfo();
        // 创建玩家列表
        CreateGuildApplyGrid();
        GuildPanel.ResetPosition(m_GuildApplyParentObj);
    }

    public void OnGuildApplyGridOk(UnityEngine.GameObject obj)
    {
        // 获取用户数据
        UnityEngine.GameObject parentObj = obj.transform.parent.gameObject;
        // The clicked button's parent is the row that holds the pid user data.
        if (null == parentObj)
        {
            return;
        }

        NGUIX_UIUserData data = parentObj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
        {
            return;
        }

        // Matches on pid. It yields null when no request matches, for example when the row was
        // already handled.
        GuildRequestPlayer info = m_GuildApplyInfoList.Find(
            (GuildRequestPlayer findInfo) =>
            { return data.LongValue == (long)findInfo.pid; }
        );

        if (null == info)
        {
            return;
        }

        ClientResGuildClientCmd msg = new ClientResGuildClientCmd();
        // Flag 2 with ok 0 is sent from this Ok handler, while the Cancel handler sends ok 2.
        msg.flag = 2;
        msg.ok = 0;
        msg.guild_id = TSingleton<GuildManager>.Me.m_MyGuildInfo.gid;
        msg.player_id = info.pid;
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CLINET_RES_GUILD_CLIENTCMD_C, msg);

        // 处理链表数据
        NGUITools.Destroy(parentObj);
        // Destroying the row and removing the entry together keeps the grid and the list in step.
        m_GuildApplyInfoList.Remove(info);

        GuildPanel.ResetPosition(m_GuildApplyParentObj);
        // 重置入会申请数量显示
        GuildPanel.Me.ResetApplyNum();
        // Of the two handlers, only this Ok path also refreshes the HUD function flag.
        GuildPanel.Me.ResetHudFunctionFlag();
    }

    public void OnGuildApplyGridCancel(UnityEngine.GameObject obj)
    {
        // 获取用户数据
        UnityEngine.GameObject parentObj = obj.transform.parent.gameObject;
        if (null == parentObj)
        {
            return;
        }

        NGUIX_UIUserData data = parentObj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
        {
            return;
        }

        GuildRequestPlayer info = m_GuildApplyInfoList.Find(
            (GuildRequestPlayer findInfo) =>
            { return data.LongValue == (long)findInfo.pid; }
        );

        if (null == info)
        {
            return;
        }

        ClientResGuildClientCmd msg = new ClientResGuildClientCmd();
        msg.flag = 2;
        // Same command as the Ok handler, but with ok set to 2.
        msg.ok = 2;
        msg.guild_id = TSingleton<GuildManager>.Me.m_MyGuildInfo.gid;
        msg.player_id = info.pid;
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CLINET_RES_GUILD_CLIENTCMD_C, msg);

        // 处理链表数据
        NGUITools.Destroy(parentObj);
        m_GuildApplyInfoList.Remove(info);

        GuildPanel.ResetPosition(m_GuildApplyParentObj);
        // 重置入会申请数量显示
        GuildPanel.Me.ResetApplyNum();
    }

}
