/*
 * Holds the main player's invite events in memory, sorted newest first, and notifies the UI
 * through three static callbacks. A full list replaces the contents. A single event either appends
 * or refreshes the time of a matching entry. Deletion removes the entry locally and sends a delete
 * command to the server. The static helpers look up the component on the player entity and return
 * 0 or null when it is absent, and the list is emptied on shutdown and whenever the login handler
 * is entered.
 */
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

// 玩家主界面邀请事件存储
public class MainPlayerInviteComponent : EntityComponent
{
    public List<InvitaEvent> m_AllInviteEvent = new List<InvitaEvent>();
    /// <summary>
    /// 添加新邀请事件回调
    /// </summary>
    public static OnAddInvite On_AddInvite;
    /// <summary>
    /// 更新邀请事件回调
    /// </summary>
    public static OnUpdateInvite On_UpdateInvite;
    /// <summary>
    /// 邀请列表更新回调
    /// </summary>
    public static OnInviteList On_InviteList;
    /// <summary>
    /// 邀请事件个数
    /// </summary>
    public int EventNum
    {
        get { return m_AllInviteEvent.Count; }
    }
    #region 接口
    public override void OnInit()
    {
        Awake();
        UtilGlobalEvent._RegisterEvent(GlobalEvent.LoginHandler_Enter, new UtilEventHandler(PlayerRelogin));
    }
    public override void OnShutDown()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.LoginHandler_Enter, new UtilEventHandler(PlayerRelogin));//监听玩家下线缓存清空
        m_AllInviteEvent.Clear();
    }

    /// <summary>
    /// //监听玩家下线缓存清空
    /// </summary>
    /// <param name="arg"></param>
    public void PlayerRelogin(object  arg)
    {
        m_AllInviteEvent.Clear();
    }
    /// <summary>
    /// 邀请列表更新
    /// </summary>
    /// <param name="eventArr"></param>
    public void OnInviteEventList(InvitaEvent[] eventArr)
    {
        // Null or empty input leaves the current list unchanged and fires no callback.
        if (eventArr == null || eventArr.Length == 0)
            return;
        Clear();
        foreach(InvitaEvent inviteEvent in eventArr)
            _AddNewInviteData(inviteEvent);
        //邀请列表排序
        SortInviteData();
        //触发邀请列表更新回调
        if (On_InviteList != null)
            On_InviteList();
    }
    /// <summary>
    /// 添加邀请事件事件
    /// </summary>
    /// <param name="data"></param>
    public void AddNewInviteData(InvitaEvent data)
    {
        // Events match on type, param1 and param2; param3 is not compared. A match only takes the
        // new time and raises On_UpdateInvite.
        InvitaEvent inviteData = m_AllInviteEvent.Find((et) => data.type == et.type && data.param1 == et.param1 && data.param2 == et.param2);
        if (null == inviteData)
        {
            _AddNewInviteData(data);
            if (On_AddInvite != null)
                On_AddInvite(data);
        }
        else
        {
            inviteData.time = data.time;
            if (On_UpdateInvite != null)
                On_UpdateInvite(inviteData);
        }
        //邀请列表排序
        SortInviteData();
    }
    /// <summary>
    /// 邀请列表添加数据
    /// </summary>
    /// <param name="data"></param>
    private void _AddNewInviteData(InvitaEvent data)
    {
        // Null events are dropped without notice.
        if (data == null)
            return;
        m_AllInviteEvent.Add(data);
    }
    /// <summary>
    /// 邀请事件数量
    /// </summary>
    public static int InviteCount
    {
        get
        {
            MainPlayerInviteComponent invite_list = EntityManager.Me.GetPlayerComponent<MainPlayerInviteComponent>();
            if (null == invite_list)
                return 0;
            return invite_list.m_AllInviteEvent.Count;
        }
    }
    /// <summary>
    /// 根据索引获取邀请数据
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static InvitaEvent GetEventAtIndex(int index)
    {
        MainPlayerInviteComponent invite_list = EntityManager.Me.GetPlayerComponent<MainPlayerInviteComponent>();
        if (null == invite_list)
            return null;
        // Out-of-range indexes return null rather than throwing.
        if (index < 0 || index >= invite_list.m_AllInviteEvent.Count)
            return null;
        return invite_list.m_AllInviteEvent[index];
    }
    /// <summary>
    /// 删除邀请
    /// </summary>
    /// <param name="data"></param>
    public static void DeleteInvite(InvitaEvent data)
    {
        MainPlayerInviteComponent invite_list = EntityManager.Me.GetPlayerComponent<MainPlayerInviteComponent>();
        if (null == invite_list)
            return;
        invite_list._DeleteInvite(data);
    }

    private void _DeleteInvite(InvitaEvent data)
    {
        // The local entry is removed before the command is built; the command is sent whether or
        // not the event was in the list.
        m_AllInviteEvent.Remove(data);
        _SendDeleteInvite(data);
    }

    private void _SendDeleteInvite(InvitaEvent data)
    {
        DeleteInvitaEventClientCmd cmd;
        cmd = new DeleteInvitaEventClientCmd();
        // The server command carries all four identifying fields, including param3.
        cmd.type = data.type;
        cmd.param1 = data.param1;
        cmd.param2 = data.param2;
        cmd.param3 = data.param3;
                    
        Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.DELETE_INVITA_EVENT_CLIENTCMD_C, cmd);
    }
    /// <summary>
    /// 删除类型邀请
    /// </summary>
    /// <param name="type"></param>
    public void ClearInviteByType(InvitationType type)
    {
        // Walks from the end; entries of the given type are removed with no server command and no
        // callback.
        for (int i = m_AllInviteEvent.Count - 1; i >= 0; i--)
        {
            InvitaEvent data = m_AllInviteEvent[i];
            if (data.type == (byte)type)
                m_AllInviteEvent.Remove(data);
        }
    }
    /// <summary>
    /// 邀请列表排序
    /// </summary>
    public void SortInviteData()
    {
        m_AllInviteEvent.Sort((left, right)=>InviteEventCompare(left, right));
    }
    /// <summary>
    /// 邀请事件比较器
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static int InviteEventCompare(InvitaEvent left, InvitaEvent right)
    {
        // Negating CompareTo sorts by descending time, so times 10, 30, 20 become 30, 20, 10. A
        // null on either side compares as equal.
        if (left == null || right == null)
            return 0;
        //邀请按照时间倒序排序 
        return -left.time.CompareTo(right.time);
    }
    /// <summary>
    /// 清除所有邀请
    /// </summary>
    public void Clear()
    {
        m_AllInviteEvent.Clear();
    }
    #endregion
}
